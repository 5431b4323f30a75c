/*
 * Snapshot of the current sound volumes, action speed and key bindings, read from SoundManager,
 * GameManager and InputManager when constructed. Each key binding is stored as the int value of
 * its code so JsonUtility can serialize it.
 */
using System;
using UnityEngine;

[Serializable]
public class OptionData
{

    public float m_gameVolume;
    public float m_musicVolume;

    public float m_animationSpeed;

    public int m_left, m_right, m_up, m_down, m_skip, m_menu, m_lyre, m_interact;

    public OptionData()
    {
        m_gameVolume = SoundManager.Instance.m_gameVolume;
        m_musicVolume = SoundManager.Instance.m_musicVolume;
        m_animationSpeed = GameManager.tempsAction;
        
        m_left = (int) InputManager.GetLeftCode();
        m_right = (int) InputManager.GetRightCode();
        m_up = (int) InputManager.GetUpCode();
        m_down = (int) InputManager.GetDownCode();
        m_skip = (int) InputManager.GetSkipCode();
        m_menu = (int) InputManager.GetMenuCode();
        m_lyre = (int) InputManager.GetLyreCode();
        m_interact = (int) InputManager.GetInteractCode();
    }
}
