/*
 * Treats mouse button 0 and the first touch as one pointer, so the same calls serve desktop and
 * touch devices. Start is the frame of the press, move holds while the button is down or the touch
 * is neither ended nor cancelled, and end is the frame of the release. The mouse is checked first,
 * while position prefers the touch whenever one exists.
 */
using UnityEngine;

public static class InputUtil
{
    public static bool StartInputInWorld()
    {
        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
    }

    public static Vector2 InputPosition()
    {
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(0).position;
        }

        return Input.mousePosition;
    }

    public static bool MoveInput()
    {
        if (Input.GetMouseButton(0))
        {
            return true;
        }

        if (Input.touchCount > 0)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        return false;
    }

    public static bool EndInput()
    {
        if (Input.GetMouseButtonUp(0))
        {
            return true;
        }

        if (Input.touchCount > 0)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
        }

        return false;
    }
}
