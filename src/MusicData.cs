using System;
using Core;
using UnityEngine;

[Serializable]
public class MusicData
{
    public MusicTitle musicTitle;
    public AudioClip audioClip;
}
