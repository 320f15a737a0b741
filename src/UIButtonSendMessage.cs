using UnityEngine;

// A click sends functionName to target with SendParam.
public class UIButtonSendMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    public object SendParam;

    private void OnClick()
    {
        target.SendMessage(functionName, SendParam);
    }
}
