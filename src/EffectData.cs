using System;
using UnityEngine;

[Serializable]
public class EffectData
{
    public EffectType effectType;
    public GameObject prefab;
}
