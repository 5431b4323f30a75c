/*
 * Base options menu that copies the SoundManager volumes and the game speed into its sliders on
 * Start, and writes slider changes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public Slider volumeJeuSlider;
    public Slider volumeMusiqueSlider;
    public Slider speedSlider;

    public virtual void Start()
    {
        volumeJeuSlider.value = SoundManager.Instance.m_gameVolume;
        volumeMusiqueSlider.value = SoundManager.Instance.m_musicVolume;
        // The speed slider is the inverse of tempsAction, which equals (1 - value) * 3: value 1
        // gives 0, value 0 gives 3, and a tempsAction of 1.5 shows as 0.5.
        speedSlider.value = 1f - GameManager.tempsAction / 3f;
    }
    
    public void VolumeJeuChange(float value)
    {
        SoundManager.Instance.SetGameVolume(value);
    }

    public void VolumeMusiqueChange(float value)
    {
        SoundManager.Instance.SetMusicVolume(value);
    }

    public void SpeedChange(float value)
    {
        GameManager.tempsAction = (1f - value) * 3f;
    }
}
