using System.Collections;
using UnityEngine;

// The game's start: the agreement dialog first, then the activity window.
public class GameStart : MonoBehaviour
{
    public UserProtocol userProtocol;

    private IEnumerator Start()
    {
        yield return StartCoroutine(userProtocol.ShowUserProtocol());
        Singleton<UIMainManager>.Instance.ChangePanelLoad(UIActiveState.ActivityMenu);
    }
}
