// Stand-in for NGUI, an asset-store UI kit that no registry serves: only the members the game's
// scripts call. Nothing is drawn; the host reads these values to show the screen as text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
    public Vector2 localSize;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UIImageButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class SpringPosition : MonoBehaviour
{
}

// A click sends functionName to target with the button's own gameObject.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    private void OnClick()
    {
        target.SendMessage(functionName, gameObject);
    }
}
