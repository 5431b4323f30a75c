/*
 * Main menu that hides the continue button and greys its label unless the loaded save says the
 * game can be continued.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenu : Menu
{
    private GameObject m_continueButton;
    private Color m_accessibleColor = new Color(192f, 146f, 79f);
    private Color m_unaccessibleColor = new Color(0.5f, 0.5f, 0.5f);

    private TextMeshProUGUI textMeshPro;

    public override void Start()
    {
        base.Start();
        // The button is found by name, so the scene needs an object called exactly ContinueButton.
        m_continueButton = GameObject.Find("ContinueButton");
        textMeshPro = m_continueButton.GetComponentInChildren<TextMeshProUGUI>();
        // A null save also fails this pattern, so with no save the button stays hidden.
        if (SaveSystem.LoadPlayer() is not { m_canContinue: true })
        {
            m_continueButton.GetComponent<Button>().enabled = false;
            m_continueButton.GetComponent<Image>().enabled = false;
            textMeshPro.color = m_unaccessibleColor;
        }
    }
}
