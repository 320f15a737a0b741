using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActivityMenuConfig
{
    public string reqKey;
}

// What the activity panels share: their menus table, texts, bonus helpers and the message popup.
public class ActivityButtonManage : MonoBehaviour
{
    /// <summary>
    /// The activity menus by index; 7 is the cumulative-spending panel. reqKey is the server path
    /// that a request's method name is added to.
    /// </summary>
    public readonly Dictionary<int, ActivityMenuConfig> CONFIG_MENUS = new Dictionary<int, ActivityMenuConfig>
    {
        { 7, new ActivityMenuConfig { reqKey = "activity/totalconsume/" } }
    };
    public readonly string LIST_PREFAB_PATH = "Prefabs/Activity/TotalConsumeItem";
    public readonly SystemTextManager systemTextManager = new SystemTextManager();

    // The player's free bag slots; each bonus entry other than orbs takes one.
    public int freeBagSlots;

    // The message popup, with Title and Des labels and a close button sending closePopup.
    public GameObject popup;

    /// <summary>
    /// Shows the popup, with the failure title and text where none is given, waits until the
    /// player closes it, then calls back.
    /// </summary>
    public IEnumerator showFailResult(Action callback = null, string title = null, string des = null)
    {
        popup.transform.Find("Title").GetComponent<UILabel>().text = title ?? systemTextManager.Get("fail_title");
        popup.transform.Find("Des").GetComponent<UILabel>().text = des ?? systemTextManager.Get("fail_des");
        popup.SetActive(true);
        while (popup.activeSelf)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }

    private void closePopup()
    {
        popup.SetActive(false);
    }

    public void parseList(List<object> list, ref List<FirstPurchaseData> bonus)
    {
        foreach (Dictionary<string, object> entry in list)
        {
            bonus.Add(new FirstPurchaseData { type = (string)entry["type"], name = (string)entry["name"], count = Convert.ToInt32(entry["count"]) });
        }
    }

    public string getItemDes(List<FirstPurchaseData> bonus)
    {
        return string.Join(Environment.NewLine, bonus.Select(b => b.name + " x" + b.count));
    }

    public int bagSlotsTaken(List<FirstPurchaseData> bonus)
    {
        return bonus.Count(b => b.type != FirstPurchaseData.ORB);
    }

    // True when the bonus fits the free bag slots, else shows the bag-full message.
    public bool checkBagCapacity(List<FirstPurchaseData> bonus)
    {
        if (bagSlotsTaken(bonus) <= freeBagSlots)
        {
            return true;
        }
        StartCoroutine(showFailResult(null, null, systemTextManager.Get("bag_full")));
        return false;
    }
}
