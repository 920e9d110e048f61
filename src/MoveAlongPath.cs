using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves through a list of points at a fixed speed, from the start index on; at the last point it
/// wraps to the first when looped, else it stops there.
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
        currentTargetPoint = points[currentPathPoint];
    }

    private void Update()
    {
        var d = Vector3.Distance(transform.position, currentTargetPoint);
        // Arrival is treated as within 0.15 units of the target point.
        if (d < smallEnoughNumber && (_isLooped || currentPathPoint < points.Count - 1))
        {
            currentPathPoint = (currentPathPoint + 1) % points.Count;
            currentTargetPoint = points[currentPathPoint];
        }
        transform.position = Vector3.MoveTowards(transform.position, currentTargetPoint, speed * Time.deltaTime);
    }
}
