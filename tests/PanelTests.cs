/*
 * Tests the total-consume activity panel that opens after Enter, served by a local GameServer. The
 * server loads server-data.json or data written to a temp file. The tests cover tier row
 * rendering, failures from an unreachable server or bad data, the bonus and reward popups, claims
 * and their refusals, and the charge button. Claim side effects are read from the OrbManager and
 * ActivityButtonManage singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

public class PanelTests : SceneTest
{
    private const string Panel = Scene.Root + "/ActivityWindow/TotalConsume/";
    private const string Rows = Panel + "ScrollActivityWindow/ScrollView/";
    private const string Popup = Scene.Root + "/Popup/";
    /// <summary>
    /// A single generic message expected for an unreachable server, a false result, malformed data
    /// and a refused claim.
    /// </summary>
    private const string Failed = "The request failed. Please try again later.";
    /// <summary>
    /// Kept so a test can post to the running server directly, outside the scene.
    /// </summary>
    private string serverUrl;

    // Starts the server's stand-in on the shipped data, or on the given data, then enters.
    private void Enter(string data = null)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "server-data.json");
        if (data != null)
        {
            // Reassigns path to a temp file holding the given data, so GameServer loads it instead
            // of the shipped file.
            File.WriteAllText(path = Path.GetTempFileName(), data);
        }
        EnterWith(serverUrl = new GameServer(path).Url);
    }

    private void EnterWith(string url)
    {
        // Set before Scene.Build, so the scene is built with this URL in its environment.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        Scene.Build();
        Tap(Dialog + "ButtonGroup/EnterButton");
    }

    /// <summary>
    /// Expected dump lines for a row's button, its sprite and its label text, each child line
    /// indented by two spaces.
    /// </summary>
    private static string Row(int i, string collider, string sprite, string label) =>
        $"{Rows}{i}/Button collider={collider}\n  {Rows}{i}/Button/ButtonSprite sprite={sprite}\n  {Rows}{i}/Button/Label \"{label}\"\n";

    [Fact]
    public void ListShowsARowPerTier()
    {
        Enter();
        Assert.Contains($"{Rows}0/EquipmentLabel \"Spend 1000 coins in all\"\n  {Rows}0/RequireLabel \"1000 coins\"\n  " + Row(0, "off", "flex_butt02", "Claimed"), screen);
        Assert.Contains(Row(1, "on", "flex_butt01", "Claim"), screen);
        Assert.Contains(Row(3, "off", "flex_butt02", "Not reached"), screen);
        // Rows start at -40 and step 80 down, so row 3 sits at -40 - 3*80 = -280. The area of 320
        // below matches four rows of 80.
        Assert.Equal(-40, Scene.Find(Rows + "0").transform.localPosition.y);
        Assert.Equal(-280, Scene.Find(Rows + "3").transform.localPosition.y);
        Assert.Contains("ScrollCamera area=320 y=0", screen);
        Assert.Contains("CountdownLabel \"3d 2h 5m\"", screen);
    }

    [Theory]
    [InlineData("down")]
    [InlineData("{\"result\": false}")]
    [InlineData("{\"result\": true, \"remain_dt\": \"soon\", \"items\": []}")]
    public void FailureShowsThePopupAndTapsDoNothing(string data)
    {
        if (data == "down")
        {
            // Port 0 takes a free loopback port, which is closed again before use, so the URL
            // points at a port nothing listens on.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            EnterWith(url);
        }
        else
        {
            Enter(data);
        }
        Assert.Equal("Failed", Text(Popup + "Title"));
        Assert.Equal(Failed, Text(Popup + "Des"));
        // On failure no rows are built.
        Assert.Null(Scene.Find(Rows + "0"));
        Tap(Popup + "CloseButton");
        // After a failure the charge button does not open the coin shop either.
        Tap(Panel + "ChargeButton");
        Assert.DoesNotContain("CoinShop", screen);
    }

    [Fact]
    public void RowTapShowsTheBonusUnlessTheRewardPopupIsOpen()
    {
        Enter();
        Tap(Rows + "1");
        Assert.Equal("Tier rewards", Text(Popup + "Title"));
        Assert.Equal(string.Join(Environment.NewLine, "Reach this tier to get:", "Orb x100", "Iron Sword x1", "Potion x5"), Text(Popup + "Des"));
        Tap(Popup + "CloseButton");
        // Claiming row 1 opens the reward popup. A row tap made while that popup is open leaves
        // its title unchanged.
        Tap(Rows + "1/Button");
        Tap(Rows + "0");
        Assert.Equal("Rewards received", Text(Popup + "Title"));
    }

    [Fact]
    public void ClaimMarksTheTierAndBlocksTheRowsUntilTheRewardPopupCloses()
    {
        Enter();
        Tap(Rows + "1/Button");
        Assert.Contains(Row(1, "off", "flex_butt02", "Claimed"), screen);
        Assert.Equal("Rewards received", Text(Popup + "Title"));
        Assert.Contains("ScrollCamera/Panel collider=off", screen);
        // Claiming tier 1 stores 300 orbs and leaves no free bag slots, which the bag-full case
        // below relies on.
        Assert.Equal(300, Singleton<OrbManager>.Instance.orbStore);
        Assert.Equal(0, Singleton<ActivityButtonManage>.Instance.freeBagSlots);
        Tap(Popup + "CloseButton");
        Assert.Contains("ScrollCamera/Panel collider=on", screen);
        Tap(Rows + "0");
        Assert.Equal("Tier rewards", Text(Popup + "Title"));
    }

    [Fact]
    public async Task RefusedAndTooLargeClaimsShowTheirMessage()
    {
        Enter();
        // Claims 3000 coins on the server directly first. The app's later claim of row 1 then gets
        // the generic failure message.
        var claim = new FormUrlEncodedContent(new Dictionary<string, string> { { "consume_count", "3000" } });
        await new HttpClient().PostAsync(serverUrl + "activity/totalconsume/grantCoinConsumeBonus", claim);
        Tap(Rows + "1/Button");
        Assert.Equal(Failed, Text(Popup + "Des"));
        Tap(Popup + "CloseButton");
        Tap(Rows + "2/Button");
        Assert.Equal("Your bag is full. Make room before claiming.", Text(Popup + "Des"));
    }

    [Fact]
    public void ChargeOpensTheCoinShop()
    {
        Enter();
        Tap(Panel + "ChargeButton");
        Assert.Contains("CoinShop \"CoinShopMenu\"", screen);
        Assert.DoesNotContain("ActivityWindow", screen);
    }
}
