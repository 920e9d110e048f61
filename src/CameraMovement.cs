/*
 * Moves the camera toward its start position plus an offset that tracks the target's displacement
 * from that start. The offset is scaled per axis and capped at each axis range, and the camera
 * eases there by followSpeed each frame.
 */
using System;
using UnityEngine;

public class CameraMovement : FollowTransform
{
    [SerializeField] private Vector3 _range;
    [SerializeField] private Vector3 _locationMapMultipliers;

    private void Update()
    {
        if(targetTransform == null)
            return;
        var ballPosition = targetTransform.position;
        var offsetPosition = new Vector3(
            UpdateValue(_range.x, ballPosition.x - StartPosition.x, _locationMapMultipliers.x),
            UpdateValue(_range.y, ballPosition.y - StartPosition.y, _locationMapMultipliers.y),
            UpdateValue(_range.z, ballPosition.z - StartPosition.z, _locationMapMultipliers.z));
        
        transform.position = Vector3.Lerp(transform.position, StartPosition + offsetPosition, Time.deltaTime * followSpeed);
    }

    /// <summary>
    /// Returns 0 when the range is zero; otherwise clamps displacement times mult to ±range, so
    /// range 2, displacement 5 and mult 1 give 2.
    /// </summary>
    private static float UpdateValue(float range, float targetPosition, float mult)
    {
        return Math.Abs(range) > Single.Epsilon ? 
            Mathf.Clamp(targetPosition * mult / range,-1,1) * range : 0;
    }
}
