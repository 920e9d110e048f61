/*
 * Spins the object each frame by RotationSpeedVector, in degrees per second around each axis.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    private Vector3 RotationSpeedVector = Vector3.zero;

    private void Update()
    {
        transform.Rotate(RotationSpeedVector * Time.deltaTime);
    }
}
