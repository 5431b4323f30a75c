/*
 * Runs the intro cinematic. Awake publishes the instance for ImageCinematique and FonduScript,
 * which call PassageProchainTexte. Start waits until the DialogueManager is ready and loads the
 * texts of dialogue 33. indexTexts gives, for each text, the index of its sprite. Moving to a text
 * with a different sprite swaps the image and tells it how many texts it must span. The cinematic
 * ends by loading the next scene in build order, either after the last text or when the player
 * presses a key twice.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UICinematique : MonoBehaviour
{

    public static UICinematique instance;
    public Image fond;
    public ImageCinematique image;
    public TextMeshProUGUI text;
    public TextMeshProUGUI skipText;
    public List<int> indexTexts;
    public GameObject boiteText;
    public List<Sprite> sprites;
    private Animator animatorFond;
    private int indexCinematique;
    private bool passage = false;
    private string[] texts;
    void Start()
    {
        animatorFond = fond.GetComponent<Animator>();
        skipText.enabled = false;

        // This is the same state value ChangementImage sets whenever a new image starts.
        animatorFond.SetInteger("TransitionState", 2);
        StartCoroutine(WaitForDialogue());
    }

    private IEnumerator WaitForDialogue()
    {
        while (!DialogueManager.Instance.isReady)
        {
            yield return null;
        }
        texts = DialogueManager.Instance.GetDialogue(33).texts;
        // The first text is shown only once the dialogue data exists, because texts is null until
        // then.
        SetText();
    }

    private void SetText()
    {
        text.text = texts[indexCinematique];
    }

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // This check runs every frame while the image sits at its end, so the state keeps being
        // set to 1 until the animator moves on.
        if (image.IsEnd())
        {
            Transition();
        }
        if(Input.anyKeyDown)
        {
            if(passage)
            {
                LeftCinematique();
            }
            else
            {
                // The first key press only reveals the skip prompt; a second press leaves the
                // cinematic.
                passage = true;
                skipText.enabled = true;
            }
        }
    }

    private void Transition()
    {
        animatorFond.SetInteger("TransitionState", 1);
    }

    public void PassageProchainTexte()
    {
        Debug.Log("Passage au prochain texte !");
        // After the last index the cinematic ends instead of reading past the end of the text
        // list.
        if(indexCinematique != indexTexts.Count - 1)
        {
            ChangementTexte();
        }
        else
        {
            LeftCinematique();
        }
    }

    private void LeftCinematique()
    {
        // Stops Update, so further key presses do not queue the next scene's load again.
        enabled = false;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);
    }
    private void ChangementTexte()
    {
        indexCinematique++;
        // The image changes only when the new text's sprite index differs from the previous one.
        if(indexTexts[indexCinematique-1] != indexTexts[indexCinematique])
        {
            ChangementImage();
        }
        SetText();
    }

    private void ChangementImage()
    {
        // The image is split into as many parts as there are consecutive texts sharing this
        // sprite.
        image.ChangeSprite(sprites[indexTexts[indexCinematique]], FindNbeText());
        animatorFond.SetInteger("TransitionState", 2);
    }

    /// <summary>
    /// Counts the current text plus the texts after it that share its sprite. For example, with
    /// indexTexts 0,0,1,1,1,2 at index 2, it checks indices 3 and 4, which match, and stops at 5,
    /// so it returns 3.
    /// </summary>
    private int FindNbeText()
    {
        int res = 1;
        for(int i = indexCinematique + 1; i < indexTexts.Count - 1; i++)
        {
            if(indexTexts[i] != indexTexts[indexCinematique])
            {
                break;
            }
            res= res + 1;
        }
        return res;
    }
}
