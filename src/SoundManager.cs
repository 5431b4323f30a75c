/*
 * Persistent singleton holding inspector-assigned AudioSources: note sounds picked by direction
 * and music tracks picked by level index. Two separate volumes are pushed to their lists at Start
 * and whenever they are set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public List<AudioSource> m_notes;
    public List<AudioSource> m_musics;
    public float m_gameVolume = 1;
    public float m_musicVolume = 0.1f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start() {
        RefreshGameVolume();
        RefreshMusicVolume();
    }

    /// <summary>
    /// Left, Down, Up and Right map to sources 0 to 3; any other direction falls back to source 0.
    /// </summary>
    public void PlayNote(EDirection note) {            
        int index = 0;
        switch (note) {
            case EDirection.Left:
                index = 0;
                break;
            case EDirection.Down:
                index = 1;
                break;
            case EDirection.Up:
                index = 2;
                break;
            case EDirection.Right:
                index = 3;
                break;
        }
        m_notes[index].Play();
    }

    /// <summary>
    /// Plays only the track whose index equals level and stops the others; a level outside the list
    /// stops every track.
    /// </summary>
    public void PlayMusic(Int32 level) {
        for (int i = 0; i < m_musics.Count; i++)
        {
            if (i == level) m_musics[i].Play();
            else m_musics[i].Stop();
        }
    }

    public void StopAllMusic() {
        for (int i = 0; i < m_musics.Count; i++)
        {
            m_musics[i].Stop();
        }
    }

    /// <summary>
    /// Affects only the note sources; the music keeps its own volume.
    /// </summary>
    public void SetGameVolume(float volume) {
        m_gameVolume = volume;
        RefreshGameVolume();
    }

    public void SetMusicVolume(float volume) {
        m_musicVolume = volume;
        RefreshMusicVolume();
    }

    private void RefreshGameVolume() {
        foreach (AudioSource source in m_notes) {
            source.volume = m_gameVolume;
        }
    }

    /// <summary>
    /// Touches only sources in the list, so a music source added later keeps its own volume until
    /// the next refresh.
    /// </summary>
    private void RefreshMusicVolume() {
        foreach (AudioSource source in m_musics) {
            source.volume = m_musicVolume;
        }
    }
}
