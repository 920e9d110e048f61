/*
 * Keeps an object with a target. Snapped objects sit at the target plus offset every frame. Others
 * ease toward StartPosition plus the target position at followSpeed. Start sets StartPosition from
 * the object's own position plus offset, and callers may overwrite it.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    [SerializeField] protected float followSpeed = 1f;
    [SerializeField] protected Transform targetTransform;
    [SerializeField] protected Vector3 offset;
    [SerializeField] protected bool isSnaped;
    public Transform TargetTransform
    {
        set => targetTransform = value;
    }

    public bool IsSnap
    {
        get => isSnaped;
        set => isSnaped = value;
    }

    public Vector3 Offset
    {
        get => offset;
        set => offset = value;
    }

    public Vector3 StartPosition { get; set; }

    private void Start()
    {
        StartPosition = transform.position + offset;
    }

    private void Update()
    {
        if (isSnaped)
        {
            Snap();
            return;
        }
        if (targetTransform == null)
            return;
        
        // Lerp with Time.deltaTime * followSpeed covers that fraction of the gap per frame, about
        // 1.7% per frame at speed 1 and 60 fps.
        transform.position = Vector3.Lerp(transform.position, StartPosition + targetTransform.position, Time.deltaTime * followSpeed);
    }

    public void Snap() 
    {
        if (targetTransform == null)
            return;
        transform.position = offset + targetTransform.position;
    }
}
