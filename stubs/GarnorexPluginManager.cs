// Stand-in for the Garnorex sign-in plugin, which is not rebuilt: the player's id and token are
// plain values from the settings GARNOREX_ID and GARNOREX_TOKEN.
using System;

namespace Garnorex.Plugin
{
    public class GarnorexPluginManager
    {
        public string GarnorexId = Environment.GetEnvironmentVariable("GARNOREX_ID") ?? "guest";
        public string GarnorexToken = Environment.GetEnvironmentVariable("GARNOREX_TOKEN") ?? "";
    }
}
