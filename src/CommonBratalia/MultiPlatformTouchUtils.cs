/*
 * Reads device touches directly through Input. The TouchInfo cast goes through int, so it depends
 * on TouchInfo keeping TouchPhase's order, from Began = 0 to Canceled = 4.
 */
using UnityEngine;

/// <summary>
/// タッチの状態。TouchPhaseと同じ並び
/// </summary>
public enum TouchInfo
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled,
}

/// <summary>
/// 端末のタッチを1本指として読む
/// </summary>
public static class MultiPlatformTouchUtils
{
    public static int touchCount
    {
        get { return Input.touchCount; }
    }

    public static TouchInfo GetTouchWithGUI(int index)
    {
        return (TouchInfo)(int)Input.GetTouch(index).phase;
    }

    public static Vector3 GetTouchPosition(int index)
    {
        return Input.GetTouch(index).position;
    }
}
