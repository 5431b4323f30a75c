/*
 * Lets the player rebind controls. Clicking a button greys out and disables every button, and a
 * coroutine waits until OnGUI sees a key event. It then passes the captured key to the
 * InputManager setter for that index, refreshes that button's label and re-enables the buttons. A
 * button's position in m_buttons must match the control index used by InputManager.GetInputName
 * and by the switch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class ControlMenu : MonoBehaviour
{
    public Button[] m_buttons;
    public Button m_pressKey;

    public Color m_opaque;
    public Color m_transparent;

    Event keyEvent;
    KeyCode newKey;

    void Awake()
    {
        for (int i = 0; i < m_buttons.Length; i++)
        {
            // Labels come from InputManager by index, so button i shows the key bound to control
            // i.
            m_buttons[i].GetComponentInChildren<TextMeshProUGUI>().text = InputManager.GetInputName(i);
        }
    }

    public void ChangeControl(int control)
    {
        DeactivateButtons();
        StartCoroutine(WaitForInput(control));
    }

    IEnumerator WaitForInput(int control)
    {
        // Polls once per frame; keyEvent is written by OnGUI, so the loop ends on the first frame
        // whose current event is a key event.
        while (!keyEvent.isKey)
            yield return null;

        // Indices 0 to 7 map to left, right, up, down, skip, lyre, interact and menu; any other
        // index changes no binding.
        switch (control)
        {
            case 0:
                InputManager.SetLeft(newKey);
                break;
            case 1:
                InputManager.SetRight(newKey);
                break;
            case 2:
                InputManager.SetUp(newKey);
                break;
            case 3:
                InputManager.SetDown(newKey);
                break;
            case 4:
                InputManager.SetSkip(newKey);
                break;
            case 5:
                InputManager.SetLyre(newKey);
                break;
            case 6:
                InputManager.SetInteract(newKey);
                break;
            case 7:
                InputManager.SetMenu(newKey);
                break;
        }

        m_buttons[control].GetComponentInChildren<TextMeshProUGUI>().text = InputManager.GetInputName(control);

        ActivateButtons();

        m_pressKey.gameObject.SetActive(false);
    }

    void OnGUI()
    {
        keyEvent = Event.current;

        // Key events whose code is KeyCode.None are ignored, so they don't overwrite the last
        // captured key.
        if (keyEvent.isKey && keyEvent.keyCode != KeyCode.None)
        {

            newKey = keyEvent.keyCode;

        }
    }

    private void DeactivateButtons()
    {
        foreach (Button button in m_buttons)
        {
            button.image.color = m_transparent;
            button.interactable = false;
        }
    }

    private void ActivateButtons()
    {
        foreach (Button button in m_buttons)
        {
            button.image.color = m_opaque;
            button.interactable = true;
        }
    }
}
