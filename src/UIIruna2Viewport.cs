using UnityEngine;

/// <summary>
/// The game's scroll-view camera. It keeps the area that its camera scrolls over; a local y of 0
/// shows the top of the area.
/// </summary>
public class UIIruna2Viewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Vector3 origin;
    public Vector2 size;

    public void Initialize()
    {
        ScrollArea(Vector3.zero, new Vector2(0, 0));
    }

    public void ScrollArea(Vector3 origin, Vector2 size)
    {
        this.origin = origin;
        this.size = size;
    }
}
