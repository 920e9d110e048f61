/*
 * Saves a numbered screenshot each time S is pressed; the static counter is shared by all
 * instances and starts at 0 each run.
 */
using UnityEngine;

public class ScreenShoter : MonoBehaviour
{
    private static int currentNumber = 0;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            ScreenCapture.CaptureScreenshot("ScreenShot_" + currentNumber + ".png");
            currentNumber++;
        }
    }
}
