/*
 * Turns touch drags into a new horizontal position. The drag from the touch start is measured in
 * screen widths, multiplied by inputHorizontalMultiplayer, and eased toward each frame. The result
 * is clamped to ±maxDelta, and changes below minDetectableInput are ignored.
 */
using Core;
using UnityEngine;

public class InputController : MonoBehaviour, IInputController
{
    [SerializeField] private float inputHorizontalMultiplayer = 3f;
    [SerializeField] private float horizontalSpeed = 1f;
    [SerializeField] private Camera touchesTargetCamera;
    [SerializeField] private float maxDelta = 2f;
    [SerializeField] private float minDetectableInput = .02f;
    
    private Vector3 _startTouchPosition;
    private Vector3 _tempVector;
    private int _controlFingerId = -1; // We track one finger per time. -1 - any
    private Touch _currentControlTouch;

    public Vector3 GetNewPosition(Vector3 currentPosition)
    {
        var ret = currentPosition;
        foreach (var touch in Input.touches)
        {
            if (_controlFingerId != -1 && touch.fingerId != _controlFingerId) continue;
            
            // Dividing by the pixel width makes a full-width drag equal 1 on x, whatever the
            // screen size.
            var normalizedTouch = (Vector3)touch.position / touchesTargetCamera.scaledPixelWidth;
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    _startTouchPosition = normalizedTouch;
                    break;
                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    var horizontalDelta = normalizedTouch - _startTouchPosition;
                    // Only x changes; a half-screen drag with multiplier 3 heads toward x 1.5.
                    ret.x = Vector3.Lerp(currentPosition, horizontalDelta * inputHorizontalMultiplayer, Time.deltaTime * horizontalSpeed).x;
                    break; 
                case TouchPhase.Canceled:
                    _controlFingerId = -1;
                    break;
            }
            // Only the first eligible touch is processed on each call.
            break;
        }

        ret.x = Mathf.Clamp(ret.x,-maxDelta, maxDelta);
        // Tiny moves return the unchanged position, so a 0.01 change under the 0.02 default is
        // dropped.
        return Mathf.Abs(currentPosition.x - ret.x) < minDetectableInput ? currentPosition : ret;
    }
}
