/*
 * Runs a modal dialogue on its own canvas as a chain of coroutines, each starting the next.
 * EnableUIDialogue pauses the game, hides the HUD and, unless cinematic, slides both characters
 * in. AppearAndGrow then opens the text box and Display types the lines from DialogueManager. A
 * two-option last line hands off to Chose, which restarts Display with the next id.
 * DisappearAndShrink closes the box and slides the characters out, and DisableUIDialogue finally
 * unpauses the game and drops all callbacks. Coroutine handles are kept in fields so that a new
 * dialogue can stop the old chain.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDialogue : MonoBehaviour
{
    /// <summary>
    /// While this is false, a lyre press does not complete the line being typed.
    /// DelayBetweenTwoSpaces clears it for m_delayBetweenLines seconds (0.3).
    /// </summary>
    private bool m_delayBool = true;
    /// <summary>
    /// Multiplied by 50 and Time.deltaTime, this moves a character 1000 canvas units per second, so
    /// an 800-unit slide takes about 0.8 s.
    /// </summary>
    private float m_fastMoveCharacter = 20f;
    /// <summary>
    /// Scale step added or removed on the text background per tick; growing from 0 to 1 takes about
    /// 20 ticks.
    /// </summary>
    private float m_growthSpeed = 0.05f;
    private float m_appearSpeed = 0.01f;
    private float m_delayBetweenLines = 0.3f;
    private Canvas m_canvas;
    public TextMeshProUGUI m_dialogueText;
    public TextMeshProUGUI m_choice1;
    public TextMeshProUGUI m_choice2;

    private Transform m_fond;
    private Transform m_backgroundText;
    private Transform m_skip;

    private Transform m_firstCharacter;
    private Transform m_secondCharacter;
    public Image m_imageNPC;

    private DialogueManager m_dialogueManager;

    private Coroutine m_moveFirstCharacterToRight;
    private Coroutine m_moveFirstCharacterToLeft;
    private Coroutine m_moveSecondCharacterToLeft;
    private Coroutine m_moveSecondCharacterToRight;
    private Coroutine m_coroutineAppearAndGrow;
    private Coroutine m_coroutineDisplay;
    private Coroutine m_coroutineDelay;
    private Coroutine m_coroutineSkip;
    private Coroutine m_chose;

    private bool m_isCinematic;

    /// <summary>
    /// Subscribers get 0 when the box closes and 1 or 2 after a choice. A non-zero return from the
    /// choice call replaces the option's next dialogue id.
    /// </summary>
    public delegate int OnDialogueEnd(int value);
    public event OnDialogueEnd onCallback;
    
    /// <summary>
    /// Start is called on the first frame
    /// </summary>
    void Start()
    {
        // Find returns null for a missing child path, and the GetComponent calls below would then
        // throw. The canvas stays hidden until EnableUIDialogue is called.
        m_canvas = GetComponent<Canvas>();
        m_canvas.enabled = false;

        // UIDialogue parts
        m_fond = m_canvas.transform.Find("Fond");
        m_fond.GetComponent<Image>().enabled = true;
        m_backgroundText = m_canvas.transform.Find("BackgroundText");
        m_backgroundText.GetComponent<Image>().enabled = false;
        m_skip = m_canvas.transform.Find("BackgroundText/Skip");
        m_skip.GetComponent<Image>().enabled = false;
        m_firstCharacter = m_canvas.transform.Find("FirstCharacter");
        m_firstCharacter.GetComponent<Image>().enabled = true;
        m_secondCharacter = m_canvas.transform.Find("SecondCharacter");
        m_secondCharacter.GetComponent<Image>().enabled = true;

        m_dialogueManager = DialogueManager.Instance;

        m_dialogueText.text = "";
        m_choice1.text = "";
        m_choice2.text = "";
    }

    /// <summary>
    /// Depends on the references cached in Start. It pauses the game and sets the dialogue flag,
    /// then stops the coroutines left from a previous dialogue before starting the new chain.
    /// </summary>
    public void EnableUIDialogue(int dialogueID, bool isCinematic = false)
    {
        GameManager.Instance.m_hud.GetComponent<Canvas>().enabled = false;
        GameManager.Instance.IsGamePaused = true;
        GameManager.Instance.IsDialogPaused = true;
        

        m_canvas.enabled = true;
        
        m_isCinematic = isCinematic;
        m_choice1.text = "";
        m_choice2.text = "";

        if (m_coroutineDisplay != null)
        {
            StopCoroutine(m_coroutineDisplay);
        }
        if (m_coroutineDelay != null)
        {
            StopCoroutine(m_coroutineDelay);
        }
        if (m_coroutineSkip != null )
        {
            StopCoroutine(m_coroutineSkip);
        }
        // The slide-outs are stopped as well because MoveFirstCharacterToLeft ends by calling
        // DisableUIDialogue, which would otherwise close the new dialogue.
        if (m_moveFirstCharacterToLeft != null)
        {
            StopCoroutine(m_moveFirstCharacterToLeft);
        }
        if (m_moveSecondCharacterToRight != null)
        {
            StopCoroutine(m_moveSecondCharacterToRight);
        }
        // A pending choice is stopped with the old dialogue, so it cannot start that dialogue's
        // branch later.
        if (m_chose != null)
        {
            StopCoroutine(m_chose);
        }
        m_chose = null;

        // Cinematic mode skips the slide-in and goes straight to the box animation. Otherwise
        // AppearAndGrow starts only when the first character arrives, while the second character
        // slides in alongside it.
        if(m_isCinematic)
        {
            m_coroutineAppearAndGrow = StartCoroutine(AppearAndGrow(dialogueID));
            CinematicDialogue();
        } else
        {
            CinematicDialogue();
            m_moveFirstCharacterToRight = StartCoroutine(MoveFirstCharacterToRight(dialogueID));
            m_moveSecondCharacterToLeft = StartCoroutine(MoveSecondCharacterToLeft());
        }

        
    }

    /// <summary>
    /// Only MoveFirstCharacterToLeft calls this, at the end of the chain. Because all callbacks are
    /// dropped here, callers must add them again for each dialogue.
    /// </summary>
    private void DisableUIDialogue()
    {
        EmptyCallback();
        m_canvas.enabled = false;
        GameManager.Instance.m_hud.GetComponent<Canvas>().enabled = true;
        GameManager.Instance.IsGamePaused = false;
        GameManager.Instance.IsDialogPaused = false;
    }

    private void CinematicDialogue()
    {
        if(m_isCinematic)
        {
            m_firstCharacter.GetComponent<Image>().enabled= false;
            m_secondCharacter.GetComponent<Image>().enabled= false;
            m_fond.GetComponent<Image>().enabled = true;
        } else

        {
            m_firstCharacter.GetComponent<Image>().enabled = true;
            m_secondCharacter.GetComponent<Image>().enabled = true;
            m_fond.GetComponent<Image>().enabled = true;
        }
        
    }

    /// <summary>
    /// Types one dialogue's lines and then starts DisappearAndShrink. The stop check at the top
    /// sees the previous handle, because StartCoroutine runs the body up to its first yield before
    /// the caller stores the new handle.
    /// </summary>
    private IEnumerator Display(int dialogueID)
    {
        if (m_coroutineDisplay != null)
        {
            StopCoroutine(m_coroutineDisplay);
        }

        Dialogue dial = m_dialogueManager.GetDialogue(dialogueID);
        // Starting the delay clears m_delayBool immediately, so a lyre press still held from the
        // previous step cannot complete the first line at once.
        m_coroutineDelay = StartCoroutine(DelayBetweenTwoSpaces(m_delayBetweenLines));
        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        Vector3 centerBottomCanvasPoint = new Vector3(0, canvasRect.height * 0.07f, 0);
        m_dialogueText.GetComponent<RectTransform>().anchoredPosition = centerBottomCanvasPoint;

        for (int numberLine = 0; numberLine < dial.texts.Length; numberLine++)
        {
            string line = dial.texts[numberLine];
            m_dialogueText.text = "";

            // On the last line of a dialogue that has option 1, the text is raised 90 units to
            // make room for the options; Chose lowers it again.
            if (numberLine == dial.texts.Length - 1 && m_dialogueManager.GetOption(1, dialogueID) != null)
            {
                m_dialogueText.rectTransform.anchoredPosition += new Vector2(0, 90);
            }

            // Typewriter loop that adds one letter every 0.05 s, so an untouched 40-letter line
            // takes about 2 s. A lyre press while m_delayBool is true shows the whole line, waits
            // 0.3 s and moves on.
            foreach (char letter in line.ToCharArray())
            {
                m_dialogueText.text += letter;
                if (m_delayBool && InputManager.GetLyre())
                {
                    m_dialogueText.text = line;
                    yield return new WaitForSeconds(0.3f);
                    break;
                }
                
                else
                {
                    yield return new WaitForSeconds(0.05f);
                }
            }


            // With two options, Chose runs while this loop waits. Chose then stops this coroutine
            // and starts Display for the next id, so the code after the wait runs here only with
            // one option or none.
            if (numberLine == dial.texts.Length - 1 && m_dialogueManager.GetOption(1, dialogueID) != null)
            {
                m_choice1.text = m_dialogueManager.GetOption(1, dialogueID).text;

                if (m_dialogueManager.GetOption(2, dialogueID) != null)
                {
                    m_choice2.text = m_dialogueManager.GetOption(2, dialogueID).text;
                    m_chose = StartCoroutine(Chose(dialogueID));
                }

                while (m_chose != null)
                {
                    yield return null;
                }
                
            }

            // The skip icon blinks until the lyre is pressed. SkipSignal never ends on its own, so
            // it is stopped and its icon hidden right after the press.
            m_coroutineSkip = StartCoroutine(SkipSignal(0.5f));
            m_coroutineDelay = StartCoroutine(DelayBetweenTwoSpaces(m_delayBetweenLines));
            yield return new WaitUntil(() =>
            {
                return InputManager.GetLyre();
            });
            StopCoroutine(m_coroutineSkip);
            m_skip.GetComponent<Image>().enabled = false;
            m_coroutineDelay = StartCoroutine(DelayBetweenTwoSpaces(m_delayBetweenLines));
        }
        
        // After the last line, DisappearAndShrink closes the box, which leads to the slide-out and
        // then DisableUIDialogue.
        m_dialogueText.text = "";
        StartCoroutine(DisappearAndShrink());
    }
    
    
    public void SetImage(Sprite sprite)
    {
        m_imageNPC.sprite = sprite;
    }

    public void SetSize(float x, float y)
    {
        m_imageNPC.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y); 
    }

    /// <summary>
    /// Clears m_delayBool for the given time and then sets it again. Each start stops the run still
    /// held in m_coroutineDelay, so only the latest delay sets the flag back to true.
    /// </summary>
    private IEnumerator DelayBetweenTwoSpaces(float delayBetweenLines)
    {
        if (m_coroutineDelay != null)
        {
            StopCoroutine(m_coroutineDelay);
        }

        m_delayBool = false;
        yield return new WaitForSeconds(delayBetweenLines);
        m_delayBool = true;
    }

    private IEnumerator AppearAndGrow(int dialogueID)
    {
        if(m_coroutineAppearAndGrow != null)
        {
            StopCoroutine(m_coroutineAppearAndGrow);
        }
        m_dialogueText.text = "";

        m_backgroundText.GetComponent<Image>().enabled = true;
        Vector3 backgroundPos = m_backgroundText.position;

        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        Vector3 centerBottomCanvasPoint = new Vector3(0, canvasRect.height * 0.17f, 0);

        m_backgroundText.localScale = Vector3.zero;
        Image img = m_backgroundText.transform.GetComponent<Image>();
        Color currentColor = img.color;
        float currentAlpha = 0;

        while (m_backgroundText.localScale.x < 1)
        {

            // The box sits 150 units lower per unit of scale, using the scale from before this
            // tick's growth. At scale 0.5 it is 75 units below the point at 17% of the canvas
            // height.
            m_backgroundText.GetComponent<RectTransform>().anchoredPosition = centerBottomCanvasPoint - (150 * new Vector3(0, m_backgroundText.localScale.y, 0));
            m_backgroundText.localScale += new Vector3(m_growthSpeed, m_growthSpeed, 0);

            
            // Alpha moves 5% of the way to 1 each tick and reaches only about 0.64 after 20 ticks
            // (1 - 0.95^20), so it is forced to 1 after the loop.
            currentAlpha = Mathf.Lerp(currentAlpha, 1, 0.05f);
            currentColor.a = currentAlpha;
            img.color = currentColor;

            yield return new WaitForSeconds(m_appearSpeed);
        }
        currentColor.a = 1f;
        img.color = currentColor;

        m_coroutineDisplay = StartCoroutine(Display(dialogueID));
    }

    /// <summary>
    /// Shrinks and fades the box, starts both slide-outs and calls the callbacks with 0. The
    /// callbacks fire before DisableUIDialogue clears them, because that happens only when the
    /// first character has finished sliding.
    /// </summary>
    private IEnumerator DisappearAndShrink()
    {

        m_dialogueText.text = "";

        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        Vector3 centerBottomCanvasPoint = new Vector3(0, canvasRect.height * 0.17f, 0);

        Image img = m_backgroundText.transform.GetComponent<Image>();
        Color currentColor = img.color;
        float currentAlpha = 1;

        while (m_backgroundText.localScale.x > 0)
        {

            m_backgroundText.GetComponent<RectTransform>().anchoredPosition = centerBottomCanvasPoint - (150 * new Vector3(0, m_backgroundText.localScale.y, 0));
            m_backgroundText.localScale -= new Vector3(m_growthSpeed, m_growthSpeed, 0);


            // Alpha loses 5% per tick, leaving about 0.36 after 20 ticks; the value is then set to
            // 0 below.
            currentAlpha = Mathf.Lerp(currentAlpha, 0, 0.05f);
            currentColor.a = currentAlpha;
            img.color = currentColor;

            yield return new WaitForSeconds(m_appearSpeed);
        }

        
        currentColor.a = 0;
        img.color = currentColor;
        m_moveFirstCharacterToLeft = StartCoroutine(MoveFirstCharacterToLeft());
        m_moveSecondCharacterToRight = StartCoroutine(MoveSecondCharacterToRight());
        m_backgroundText.GetComponent<Image>().enabled = false;
        InvokeCallback(0);
    }

    /// <summary>
    /// Places the first character half-transparent at x = -1200 and slides it right until it passes
    /// -400. It then snaps to -400, becomes opaque and starts AppearAndGrow.
    /// </summary>
    private IEnumerator MoveFirstCharacterToRight(int dialogueID)
    {
        if (m_moveFirstCharacterToRight != null)
        {
            StopCoroutine(m_moveFirstCharacterToRight);
        }

        m_dialogueText.text = "";
        m_backgroundText.GetComponent<Image>().enabled = false;
        m_skip.GetComponent<Image>().enabled = false;

        m_firstCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector3(-1200, 50, 0);
        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        float limitX = -400;

        Image img = m_firstCharacter.transform.GetComponent<Image>();
        SetTransparency(img, 0.6f);

        // The last step can overshoot by one frame's movement, about 16.7 units at 60 fps, which
        // the snap below removes.
        while (m_firstCharacter.GetComponent<RectTransform>().anchoredPosition.x <= limitX)
        {
            m_firstCharacter.GetComponent<RectTransform>().anchoredPosition += Vector2.right * m_fastMoveCharacter * 50 * Time.deltaTime;
            yield return null;
        }
        m_firstCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector3(-400, 50, 0);
        SetTransparency(img, 1f);

        m_coroutineAppearAndGrow = StartCoroutine(AppearAndGrow(dialogueID));
    }

    /// <summary>
    /// Slides the first character left from its current position until x drops below -1200;
    /// finishing this slide is what closes the dialogue.
    /// </summary>
    private IEnumerator MoveFirstCharacterToLeft()
    {

        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        float limitX = -1200;
        Image img = m_firstCharacter.transform.GetComponent<Image>();
        SetTransparency(img, 0.6f);

        while (m_firstCharacter.GetComponent<RectTransform>().anchoredPosition.x >= limitX)
        {
            m_firstCharacter.GetComponent<RectTransform>().anchoredPosition += Vector2.left * m_fastMoveCharacter * 50 * Time.deltaTime;
            yield return null;
        }
        DisableUIDialogue();
    }

    /// <summary>
    /// Slides the second character from x = 1200 to 400 at the same time as the first; nothing
    /// waits for it to finish.
    /// </summary>
    private IEnumerator MoveSecondCharacterToLeft()
    {
        if (m_moveSecondCharacterToLeft != null)
        {
            StopCoroutine(m_moveSecondCharacterToLeft);
        }
        m_secondCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector3(1200, 50, 0);
        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        float limitX = 400;
        Image img = m_secondCharacter.transform.GetComponent<Image>();
        SetTransparency(img, 0.6f);

        while (m_secondCharacter.GetComponent<RectTransform>().anchoredPosition.x >= limitX)
        {
            m_secondCharacter.GetComponent<RectTransform>().anchoredPosition += Vector2.left * m_fastMoveCharacter * 50 * Time.deltaTime;
            yield return null;
        }
        m_secondCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector3(400, 50, 0);
        SetTransparency(img, 1f);
    }

    private IEnumerator MoveSecondCharacterToRight()
    {
        Rect canvasRect = m_canvas.GetComponent<RectTransform>().rect;
        float limitX = 1200;
        Image img = m_secondCharacter.transform.GetComponent<Image>();
        SetTransparency(img, 0.6f);

        while (m_secondCharacter.GetComponent<RectTransform>().anchoredPosition.x <= limitX)
        {
            m_secondCharacter.GetComponent<RectTransform>().anchoredPosition += Vector2.right * m_fastMoveCharacter * 50 * Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator SkipSignal(float time)
    {
        while(true)
        {
            yield return new WaitForSeconds(time);
            m_skip.GetComponent<Image>().enabled = true;
            yield return new WaitForSeconds(time);
            m_skip.GetComponent<Image>().enabled = false;

        }
    }

    /// <summary>
    /// Option 1 starts selected. Left and right move the selection, shown as alpha 1 against 0.6,
    /// until interact or lyre confirms it.
    /// </summary>
    private IEnumerator Chose(int dialogueID)
    {
        SetTransparency(m_choice1, 1f);
        SetTransparency(m_choice2, 0.6f);
        int choice = 1;
        while (!InputManager.GetInteract() && !InputManager.GetLyre())
        {
            if (InputManager.GetLeftDown())
            {
                SetTransparency(m_choice1, 1f);
                SetTransparency(m_choice2, 0.6f);
                choice = 1;
            }
            if (InputManager.GetRightDown())
            {
                SetTransparency(m_choice2, 1f);
                SetTransparency(m_choice1, 0.6f);
                choice = 2;
            }
            yield return null;
        }

        m_choice1.text = "";
        m_choice2.text = "";

        // Undoes the 90-unit raise that Display applied for the options.
        m_dialogueText.rectTransform.anchoredPosition -= new Vector2(0, 90);
        // A non-zero callback result becomes the next dialogue id. With 0 or no subscriber, the
        // chosen option's nextDialogueId is used; for example, choice 2 with result 0 goes to
        // option 2's next id.
        int id = InvokeCallback(choice);
        if (id == 0)
        {
            id = m_dialogueManager.GetOption(choice, dialogueID).nextDialogueId;
        }
        // Stops the Display that is waiting on m_chose so it cannot go on to close the box, and
        // starts Display for the next id in its place.
        StopCoroutine(m_coroutineDisplay);
        m_coroutineDisplay = StartCoroutine(Display(id));

        m_chose = null;
    }

    private void SetTransparency(TextMeshProUGUI text, float alpha)
    {
        Color currentColor = text.color;
        text.color = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
    }

    private void SetTransparency(Image img, float alpha)
    {
        Color currentColor = img.color;
        img.color = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
    }

    /// <summary>
    /// A subscription lasts until DisableUIDialogue empties the event at the end of the dialogue.
    /// </summary>
    public void AddCallback(OnDialogueEnd callback)
    {
        onCallback += callback;
    }

    public void RemoveCallback(OnDialogueEnd callback)
    {
        onCallback -= callback;
    }

    public void EmptyCallback()
    {
        onCallback = null;
    }

    /// <summary>
    /// With several subscribers, every one runs but only the last one's return value comes back, as
    /// with any C# multicast delegate. A result of 0 means there was no subscriber or no override.
    /// </summary>
    public int InvokeCallback(int value)
    {
        if (onCallback != null)
        {
            return onCallback(value);
        }
        return 0;
    }
}
