/*
 * Slides the cinematic image along x from positionInitiale toward positionFinale. The path is
 * split into nbeSteps equal parts, and each part crossed tells UICinematique to show its next
 * text. The speed is speed divided by nbeSteps, so every part takes the same time whatever the
 * step count. For example, from 0 toward -900 with decalage 0 and 3 steps, texts change at -300
 * and -600. ChangeSprite restarts the slide for a new image. IsEnd reports when the image has
 * passed positionFinale plus decalage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCinematique : MonoBehaviour
{
    public float positionInitiale;
    public float positionFinale;
    public float speed;
    public int currentState;
    public int nbeSteps;
    public float decalage;
    private UICinematique cinematique;
    void Start()
    {
        InitialisePosition();
        cinematique = UICinematique.instance;
    }

    private void InitialisePosition()
    {
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(positionInitiale, transform.GetComponent<RectTransform>().anchoredPosition.y, 0);
    }


    void Update()
    {
        float animSpeed = speed / nbeSteps * Time.deltaTime;
        Vector3 pos = new Vector3(positionFinale, transform.GetComponent<RectTransform>().anchoredPosition.y, 0);
        transform.GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(transform.GetComponent<RectTransform>().anchoredPosition, pos, animSpeed);
        // The thresholds assume the image moves toward smaller x.
        if (transform.GetComponent<RectTransform>().anchoredPosition.x <= positionInitiale + ((positionFinale + decalage - positionInitiale) / nbeSteps * currentState))
        {
            currentState++;
            // The last threshold is the end itself, and UICinematique handles the end through
            // IsEnd, so no text is advanced there.
            if (!IsEnd())
            {
                cinematique.PassageProchainTexte();
            }
        }
    }

    public void ChangeSprite(Sprite sprite, int nbeSteps)
    {
        GetComponent<Image>().sprite = sprite;
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(positionInitiale, transform.GetComponent<RectTransform>().anchoredPosition.y); 
        this.nbeSteps = nbeSteps;
        // Starting at 1 makes the first threshold the end of the first part, not the starting
        // position.
        this.currentState = 1;
    }

    public bool IsEnd()
    {
        return transform.GetComponent<RectTransform>().anchoredPosition.x <= positionFinale + decalage;
    }
}
