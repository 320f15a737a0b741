using UnityEngine;

public enum UIActiveState
{
    ActivityMenu,
    CoinShopMenu,
}

// Shows one panel at a time; panels holds one object for each UIActiveState, in its order.
public class UIMainManager : MonoBehaviour
{
    public GameObject[] panels;
    private GameObject shown;

    public void ChangePanelLoad(UIActiveState state)
    {
        if (shown != null)
        {
            shown.SetActive(false);
        }
        shown = panels[(int)state];
        shown.SetActive(true);
    }
}
