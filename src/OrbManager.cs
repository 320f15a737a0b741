/*
 * Asks the game server for the player's orb balance, posting the sign-in id and token, and stores
 * the returned orb count in orbStore when the request succeeds; a failed request leaves it
 * unchanged.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

// Keeps the player's orb balance as the game server last gave it.
public class OrbManager : MonoBehaviour
{
    public long orbStore;

    public void UpdateServerOrbStore()
    {
        var form = new WWWForm();
        form.AddField("garnorex_id", Singleton<Garnorex.Plugin.GarnorexPluginManager>.Instance.GarnorexId);
        form.AddField("garnorex_token", Singleton<Garnorex.Plugin.GarnorexPluginManager>.Instance.GarnorexToken);
        StartCoroutine(Singleton<HttpUtil>.Instance.HttpPost("orb/getOrbStore", form, (result, response) =>
        {
            orbStore = (long)(Json.Deserialize(response) as Dictionary<string, object>)["orb"];
        }, () => {}));
    }
}
