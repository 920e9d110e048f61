/*
 * Places a shadow under a followed object. It keeps the shadow's starting offset and pushes it
 * further along x and z by shadowOffset, in proportion to how far the object has risen relative to
 * maxAbsTargetOffset.y. Its height stays at its start level, and never goes below 0.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour
{
    [SerializeField] private Transform followTransform;
    [SerializeField] private Vector3 shadowOffset;
    [SerializeField] private Vector3 influenceOnTargetOffsetCalculation;
    [SerializeField] private Vector3 maxAbsTargetOffset;

    private Vector3 _baseOffset;
    private Vector3 _startFollowPosition;
    private Vector3 _startShadowPos;

    private void Start()
    {
        _startShadowPos = transform.localPosition;
        _startFollowPosition = followTransform.localPosition;

        _baseOffset = _startShadowPos - _startFollowPosition;
    }

    private void Update()
    {
        var targetOffset = GetCurrentOffsetOfTarget();
        var normalizedOffset = GetNormalizedOffset(targetOffset);
        var shadowOffsetCalculated = shadowOffset;
        // Only the normalized y displacement scales x and z, so an object at half the max height
        // shifts the shadow by half of shadowOffset.
        shadowOffsetCalculated.x *= normalizedOffset.y;
        shadowOffsetCalculated.z *= normalizedOffset.y;

        var position = followTransform.localPosition + _baseOffset + shadowOffsetCalculated;
        // The shadow keeps its start height, raised to 0 if it started below 0.
        position.y = Mathf.Max(_startShadowPos.y, 0);
        transform.localPosition = position;
    }

    private Vector3 GetNormalizedOffset(Vector3 targetOffset)
    {
        // A zero max leaves that axis un-normalized, so the raw weighted offset passes through.
        if (maxAbsTargetOffset.x != 0)
        {
            targetOffset.x = Mathf.Clamp01(Mathf.Abs(targetOffset.x) / maxAbsTargetOffset.x);
        }

        if (maxAbsTargetOffset.y != 0)
        {
            targetOffset.y = Mathf.Clamp01(Mathf.Abs(targetOffset.y) / maxAbsTargetOffset.y);
        }

        if (maxAbsTargetOffset.z != 0)
        {
            targetOffset.z = Mathf.Clamp01(Mathf.Abs(targetOffset.z) / maxAbsTargetOffset.z);
        }

        return targetOffset;
    }

    private Vector3 GetCurrentOffsetOfTarget()
    {
        // Displacement from the start is weighted per axis; an influence of 0 ignores that axis.
        var targetOffset = followTransform.localPosition - _startFollowPosition;
        targetOffset.x *= influenceOnTargetOffsetCalculation.x;
        targetOffset.y *= influenceOnTargetOffsetCalculation.y;
        targetOffset.z *= influenceOnTargetOffsetCalculation.z;
        return targetOffset;
    }
}
