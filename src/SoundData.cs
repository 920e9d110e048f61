using System;
using UnityEngine;

[Serializable]
public class SoundData
{
    public SoundTitle title;
    public AudioClip audioClip;
}
