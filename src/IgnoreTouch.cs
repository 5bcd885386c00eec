/*
 * Button whose raycast filter rejects every point, so it never takes touches.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreTouch : Button,ICanvasRaycastFilter {
    
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }
}
