/*
 * Plays music clips, looked up by title, on one audio source. It mutes or unmutes that source when
 * the music setting event fires. The title map is built on Awake, and a duplicate title makes it
 * throw.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

public class MusicController: MonoBehaviour
{
    [SerializeField] private AudioSource _audioSource;

    [SerializeField] private List<MusicData> _musicData;

    private readonly Dictionary<MusicTitle, AudioClip> _musicsDictionary = new Dictionary<MusicTitle,AudioClip>();
    private void Awake()
    { 
        GameEventsSystem<SettingEvent,bool>.Instance.Subscribe(SettingEvent.IsMusicEnabledValueChanged, OnMusicEnabledChanged);
        foreach (var music in _musicData)
        {
            _musicsDictionary.Add(music.musicTitle, music.audioClip);
        }
    }

    private void OnDestroy()
    {
        GameEventsSystem<SettingEvent,bool>.Instance.Unsubscribe(SettingEvent.IsMusicEnabledValueChanged, OnMusicEnabledChanged);
    }

    private void OnMusicEnabledChanged(bool isEnabled)
    {
        _audioSource.mute = !isEnabled;
    }

    /// <summary>
    /// An unknown title leaves the current music playing; a known one stops the source first, so
    /// the new clip starts from its beginning.
    /// </summary>
    public void PlayMusic(MusicTitle musicTitle)
    {
        _musicsDictionary.TryGetValue(musicTitle, out var audioClip);
        if (audioClip != null)
        {
            _audioSource.Stop();
            _audioSource.clip = audioClip;
            _audioSource.Play();
        }
    }
}
