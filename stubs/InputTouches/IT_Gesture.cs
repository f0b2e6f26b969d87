// Stand-in for the Input.Touches plug-in (IT_Gesture events, Tap, DragInfo): the host raises taps and drags.
using UnityEngine;

public class Tap
{
    public Vector2 pos;
    public int count = 1;
}

public class DragInfo
{
    public Vector2 pos, delta;
    public bool isMouse = true;
    public int index;
}

public static class IT_Gesture
{
    public delegate void MultiTapHandler(Tap tap);
    public delegate void DraggingHandler(DragInfo dragInfo);

    public static event MultiTapHandler onMultiTapE;
    public static event DraggingHandler onDraggingStartE, onDraggingE, onDraggingEndE;

    // A single tap at a screen point.
    public static void RaiseTap(Vector2 pos)
    {
        Input.SetMouse(pos, true);
        onMultiTapE?.Invoke(new Tap { pos = pos });
    }

    // A drag from a screen point: start now, one dragging event on each of the next `frames` frames, end on the frame after.
    public static void RaiseDrag(Vector2 from, Vector2 delta, int frames = 5)
    {
        Input.SetMouse(from, false);
        onDraggingStartE?.Invoke(new DragInfo { pos = from });
        DragStep(from, delta / frames, frames);
    }

    static void DragStep(Vector2 pos, Vector2 step, int left) => NextFrame.Call(() =>
    {
        if (left == 0)
        {
            Input.SetMouse(pos, true);
            onDraggingEndE?.Invoke(new DragInfo { pos = pos });
            return;
        }
        pos += step;
        Input.SetMouse(pos, false);
        onDraggingE?.Invoke(new DragInfo { pos = pos, delta = step });
        DragStep(pos, step, left - 1);
    });
}
