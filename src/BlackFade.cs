/*
 * Turns the Image component on this GameObject off or back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackFade : MonoBehaviour
{
    public void Deactivate()
    {
        GetComponent<Image>().enabled = false;
    }

    public void Reactivate()
    {
        GetComponent<Image>().enabled = true;
    }
}
