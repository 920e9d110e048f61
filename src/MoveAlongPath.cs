using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a point list, a start index and a distance threshold for moving along a path.
/// </summary>
public class MoveAlongPath : MonoBehaviour
{
    [SerializeField] private List<Vector3> points;
    [SerializeField] private bool _isLooped;
    [SerializeField] private float speed = 1f;
    [SerializeField] private int startPoint;
    private float smallEnoughNumber = .15f;

    private int currentPathPoint;
    private Vector3 currentTargetPoint;

    private void Start()
    {
        currentPathPoint = startPoint;
    }

    private void Update()
    {
        var d = Vector3.Distance(transform.position, currentTargetPoint);
        // Arrival is treated as within 0.15 units of the target point.
        if (d < smallEnoughNumber)
        {
        }
    }
}
