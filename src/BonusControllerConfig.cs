using System;
using UnityEngine;

[Serializable]
public class BonusControllerConfig
{
    public float maxSuccessGrabDistance;
    public int minDistanceBetweenBonuses;
    public int maxDistanceBetweenBonuses;
    public AnimationCurve probabilityCurve;
}
