using UnityEngine;

// A scrolled list: its rows sit beside ViewCamera, which scrolls over them.
public class UIScrollWindow : MonoBehaviour
{
    public UIIruna2Viewport ViewCamera;

    public void ResetDragCamera()
    {
        var position = ViewCamera.transform.localPosition;
        ViewCamera.transform.localPosition = new Vector3(position.x, 0, position.z);
    }

    public void AddButton(GameObject button, bool active)
    {
        button.transform.parent = ViewCamera.transform.parent;
        button.SetActive(active);
    }

    public void ScrollArea(Vector3 origin, Vector2 size)
    {
        ViewCamera.ScrollArea(origin, size);
    }
}
