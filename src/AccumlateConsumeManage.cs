/*
 * Shows a consumption-reward activity list. On Start it posts the player's credentials and reqKey
 * to a server endpoint, parses the JSON reply into a TotalConsumeInfo with one TotalConsumeItem
 * per reward tier, and then builds one scroll-list row per tier. Each row's buttons target this
 * object, and the click handlers do nothing until the list has loaded. Claiming a tier posts a
 * second request; on success the row switches to its claimed look while the parent component shows
 * the reward, and this window's camera depth and panel collider stay changed until that finishes.
 * Network or parse failures show dataMgr's fail dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class AccumlateConsumeManage : MonoBehaviour
{
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel button_text;
    [SerializeField]
    private GameObject activityWindow = null;

    /// <summary>
    /// Vertical spacing in UI units between rows; initialize also uses it to size the scroll area.
    /// </summary>
    [SerializeField]
    private int elementHeight = 80;

    private UIScrollWindow scrollListWindow;
    private ActivityButtonManage dataMgr;
    /// <summary>
    /// Its depth is set to 4 while a reward popup is showing and back to 6 afterwards; clickItem
    /// reads it to ignore taps in that state.
    /// </summary>
    private new Camera camera;
    /// <summary>
    /// Collider on the scroll view's panel, disabled for the same span as the camera depth change.
    /// </summary>
    private BoxCollider collider;

    /// <summary>
    /// Row objects in item index order, so OnClickButton can reach row i's button after a
    /// successful claim.
    /// </summary>
    private List<GameObject> goList = new List<GameObject>();
    private TotalConsumeInfo totalConsumeInfo;

    /// <summary>
    /// Sent to both endpoints as the "listkey" form field.
    /// </summary>
    public string reqKey;

    /// <summary>
    /// Set only after a successful load; each click handler returns early while it is false.
    /// </summary>
    private bool inited = false;
    private UIActivityInformManage parent;

    /// <summary>
    /// The lookups must come first because the fetch uses dataMgr, and the claim path later uses
    /// parent, camera and collider; initialize runs only when the fetch left totalConsumeInfo
    /// non-null.
    /// </summary>
    private IEnumerator Start()
    {
        inited = false;
        parent = gameObject.transform.parent.gameObject.GetComponent<UIActivityInformManage>();
        dataMgr = Singleton<ActivityButtonManage>.Instance;
        camera = transform.GetComponentInChildren<Camera>();
        collider = transform.Find("ScrollActivityWindow/ScrollView/ScrollCamera/Panel").GetComponent<BoxCollider>();
        yield return StartCoroutine(getCoinConsumeGrantItems());

        if (totalConsumeInfo == null)
        {
            yield return StartCoroutine(dataMgr.showFailResult());
        }
        else
        {
            inited = true;
            initialize();
        }
    }

    /// <summary>
    /// Sets totalConsumeInfo to null on a failed post or any parse exception; when the reply's
    /// result is false it leaves the field as it was, which is null on the first call from Start.
    /// </summary>
    IEnumerator getCoinConsumeGrantItems()
    {
        bool postResult = false;
        string postResponse = string.Empty;

        WWWForm form = new WWWForm();
        form.AddField("garnorex_id", Singleton<Garnorex.Plugin.GarnorexPluginManager>.Instance.GarnorexId);
        form.AddField("garnorex_token", Singleton<Garnorex.Plugin.GarnorexPluginManager>.Instance.GarnorexToken);
        form.AddField("platform_code", Singleton<SystemManager>.Instance.PlatformCode);
        form.AddField("distribution_code", Singleton<SystemManager>.Instance.DistributionCode);
        form.AddField("listkey", reqKey);

        // The base address is the reqKey of CONFIG_MENUS entry 7, with the endpoint name appended.
        var url = dataMgr.CONFIG_MENUS[7].reqKey + "getCoinConsumeGrantItems";

        Debug.LogFormat("getCoinConsumeGrantItems = {0}", url);
        // The first callback copies the outcome into locals that are read after the yield; the
        // second callback is empty.
        yield return StartCoroutine(Singleton<HttpUtil>.Instance.HttpPost(url,
                                                                          form,
                                                                          (result, response) =>
                                                                          {
                                                                              postResult = result;
                                                                              postResponse = response;
                                                                          },
                                                                          () =>
                                                                          {}));

        if (postResult)
        {
            try
            {
                // MiniJSON gives integers as long, hence the (long) cast for remain_dt and
                // Convert.ToInt32 for the per-item numbers; a missing key or an unexpected type
                // throws and is caught below.
                var obj = Json.Deserialize(postResponse) as
                    Dictionary<string, object>;
                if ((bool)obj["result"])
                {
                    totalConsumeInfo = new
                        TotalConsumeInfo((bool)obj["result"], (long)obj["remain_dt"]);

                    var list = new List<TotalConsumeItem>();

                    // If "items" is missing or not a list, the cast gives null and the foreach
                    // throws, which the catch turns into a null totalConsumeInfo.
                    foreach (var item in obj["items"] as List<object>)
                    {
                        var gObj = item as Dictionary<string, object>;
                        var element = new TotalConsumeItem(Convert.ToInt32(gObj["consume_count"]),
                            Convert.ToInt32(gObj["status"]));
                        var bonus = new List<FirstPurchaseData>();

                        // parseList fills the bonus list passed by ref with this tier's reward
                        // entries.
                        dataMgr.parseList(gObj["bonus"] as List<object>, ref bonus);

                        element.bonus = bonus;
                        list.Add(element);
                    }

                    totalConsumeInfo.items = list;
                }
            }
            catch (Exception e)
            {
                totalConsumeInfo = null;
                DebugLog.LogError(e.ToString());
            }
        }
        else
        {
            totalConsumeInfo = null;
        }
    }

    /// <summary>
    /// Must run only after a successful load, since it reads totalConsumeInfo.items without a null
    /// check.
    /// </summary>
    private void initialize()
    {
        title.text = dataMgr.systemTextManager.Get("totalconsume_title");
        scrollListWindow = activityWindow.GetComponent<UIScrollWindow>();
        scrollListWindow.ViewCamera.Initialize();
        scrollListWindow.ResetDragCamera();
        button_text.text = dataMgr.systemTextManager.Get("totalconsume_button_text");

        for (int i = 0; i < totalConsumeInfo.items.Count; ++i)
        {
            // Each row is named after its index, and showTip reads the index back from that name
            // with Convert.ToInt32.
            var g_obj = UnityEngine.Object.Instantiate(Resources.Load(dataMgr.LIST_PREFAB_PATH)) as GameObject;
            g_obj.SetActive(true);
            g_obj.transform.Find("EquipmentIcon").gameObject.SetActive(true);
            goList.Add(g_obj);
            g_obj.name = i.ToString();

            g_obj.GetComponentInChildren<UIButtonMessage>().target = gameObject;
            g_obj.GetComponentInChildren<UIButtonSendMessage>().target = gameObject;
            // The row index travels as the button's SendParam, matching the int index that
            // drawGorwFund takes.
            g_obj.GetComponentInChildren<UIButtonSendMessage>().SendParam = i;

            // Rows hang downward with their centres half a row in; for example, elementHeight 80
            // and i = 2 give a local y of -(160 + 40) = -200.
            g_obj.transform.localPosition = Vector3.down * elementHeight * i + Vector3.down * elementHeight * 0.5f;

            g_obj.transform.Find("EquipmentLabel").GetComponent<UILabel>().text = string.Format(dataMgr.systemTextManager.Get("totalconsume_little_des"), totalConsumeInfo.items[i].consume_count.ToString());
            g_obj.transform.Find("RequireLabel").GetComponent<UILabel>().text = string.Format(dataMgr.systemTextManager.Get("totalconsume_littl_name"), totalConsumeInfo.items[i].consume_count.ToString());

            var btn = g_obj.transform.Find("Button").gameObject;

            // Status 2 gets a disabled button with the "activity_geted" text, status 1 an enabled
            // one with "activity_get", and any other value a disabled button with
            // "activity_not_get".
            if (totalConsumeInfo.items[i].status == 2)
            {
                btn.GetComponent<BoxCollider>().enabled = false;
                btn.transform.Find("ButtonSprite").GetComponent<UISprite>().spriteName = "flex_butt02";
                btn.transform.Find("Label").GetComponent<UILabel>().text = dataMgr.systemTextManager.Get("activity_geted");
            }
            else if (totalConsumeInfo.items[i].status == 1)
            {
                btn.GetComponent<BoxCollider>().enabled = true;
                btn.transform.Find("ButtonSprite").GetComponent<UISprite>().spriteName = "flex_butt01";
                btn.transform.Find("Label").GetComponent<UILabel>().text = dataMgr.systemTextManager.Get("activity_get");
            }
            else
            {
                btn.GetComponent<BoxCollider>().enabled = false;
                btn.transform.Find("ButtonSprite").GetComponent<UISprite>().spriteName = "flex_butt02";
                btn.transform.Find("Label").GetComponent<UILabel>().text = dataMgr.systemTextManager.Get("activity_not_get");
            }

            scrollListWindow.AddButton(g_obj, true);
        }

        // The scroll area covers every row; for example, 5 items at 80 units give a height of 400.
        scrollListWindow.ScrollArea(Vector3.zero, Vector2.up * (elementHeight * totalConsumeInfo.items.Count));

        var remain_label = transform.Find("TopIcon/CountdownLabel").gameObject.GetComponent<UILabel>();
        remain_label.text = StringUtil.ConvertToRemainTimeString(totalConsumeInfo.remain_dt);
        remain_label.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts a claim for tier param only when its status is 1 and dataMgr.checkBagCapacity accepts
    /// its bonus list; otherwise the tap does nothing.
    /// </summary>
    private void drawGorwFund(int param)
    {
        if (!inited)
            return;

        if (totalConsumeInfo.items[param].status == 1 &&
            dataMgr.checkBagCapacity(totalConsumeInfo.items[param].bonus))
            StartCoroutine(OnClickButton(param));
    }

    private void clickCharge(GameObject obj)
    {
        if (!inited)
            return;

        // Switches the main UI to the coin shop panel.
        Singleton<UIMainManager>.Instance.ChangePanelLoad(UIActiveState.CoinShopMenu);
    }

    private void clickItem(GameObject obj)
    {
        if (!inited)
            return;

        // Depth 4 is what OnClickButton sets while the reward popup is up, so item tips are
        // ignored until its callback restores depth 6.
        if (camera.depth == 4)
            return;

        StartCoroutine(showTip(obj));
    }

    /// <summary>
    /// Reads the tier index from obj.name, the name initialize gives each row, inserts that tier's
    /// bonus descriptions after a line break into the "totalcharge_tip_des" text, and shows it with
    /// a title through dataMgr.showFailResult.
    /// </summary>
    private IEnumerator showTip(GameObject obj)
    {
        var des = dataMgr.systemTextManager.Get("totalcharge_tip_des");
        des = string.Format(des, Environment.NewLine + dataMgr.getItemDes(totalConsumeInfo.items[Convert.ToInt32(obj.name)].bonus));
        yield return StartCoroutine(dataMgr.showFailResult(null, dataMgr.systemTextManager.Get("totalcharge_tip_title"), des));
    }

    /// <summary>
    /// Posts the claim for tier i and updates the row from the reply.
    /// </summary>
    private IEnumerator OnClickButton(int i)
    {
        var item = totalConsumeInfo.items[i];
        // While item.status is 0, the status 1 check in drawGorwFund refuses this entry.
        item.status = 0; // claim pending
        bool postResult = false;
        string postResponse = string.Empty;
        yield return StartCoroutine(Singleton<HttpUtil>.Instance.HttpPost(dataMgr.CONFIG_MENUS[7].reqKey + "grantCoinConsumeBonus",
                                                                          initPostParam(item.consume_count),
                                                                          (result, response) =>
                                                                          {
                                                                              postResult = result;
                                                                              postResponse = response;
                                                                          },
                                                                          () =>
                                                                          {}));
        // Reset before the reply is examined, so every failure path below leaves status 1 and the
        // tier claimable; only a confirmed claim moves it on to 2.
        item.status = 1;
        if (postResult)
        {
            try
            {
                var obj = Json.Deserialize(postResponse) as Dictionary<string, object>;
                if ((bool)obj["result"])
                {
                    // Mirrors the status 2 branch of initialize for this one row.
                    totalConsumeInfo.items[i].status = 2;
                    var g_obj = goList[i].transform.Find("Button").gameObject;
                    g_obj.GetComponent<BoxCollider>().enabled = false;
                    g_obj.transform.Find("ButtonSprite").GetComponent<UISprite>().spriteName = "flex_butt02";
                    g_obj.transform.Find("Label").GetComponent<UILabel>().text = dataMgr.systemTextManager.Get("activity_geted");

                    // The callback passed to parent.sucResult puts back depth 6 and re-enables the
                    // collider.
                    camera.depth = 4;
                    collider.enabled = false;
                    StartCoroutine(parent.sucResult(totalConsumeInfo.items[i].bonus,
                                                    () =>
                                                    {
                                                        camera.depth = 6;
                                                        collider.enabled = true;
                    }));
                    Singleton<OrbManager>.Instance.UpdateServerOrbStore();
                    // Ends the coroutine so the fail dialog below is shown only when the reply's
                    // result is false.
                    yield break;
                }

                StartCoroutine(dataMgr.showFailResult());
            }
            catch (Exception e)
            {
                StartCoroutine(dataMgr.showFailResult());
                DebugLog.LogError(e.ToString());
            }
        }
        else
        {
            StartCoroutine(dataMgr.showFailResult());
        }
    }

    /// <summary>
    /// Builds the claim form with the same identity and platform fields as the list request, plus
    /// the tier's consume_count and reqKey as listkey.
    /// </summary>
    private WWWForm initPostParam(int consume_count)
    {
        WWWForm form = new WWWForm();
        form.AddField("garnorex_id", Singleton<Garnorex.Plugin.GarnorexPluginManager>.Instance.GarnorexId);
        form.AddField("garnorex_token", Singleton<Garnorex.Plugin.GarnorexPluginManager>.Instance.GarnorexToken);
        form.AddField("platform_code", Singleton<SystemManager>.Instance.PlatformCode);
        form.AddField("distribution_code", Singleton<SystemManager>.Instance.DistributionCode);
        form.AddField("consume_count", consume_count.ToString());
        form.AddField("listkey", reqKey);
        return form;
    }
}
