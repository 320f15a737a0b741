/*
 * Tests the user-agreement dialog the scene builds at launch. Each test drives the dialog with
 * taps and checks the text dump that each Tap stores in screen. The tests cover the tick box that
 * gates Enter, agreement paging and its bounds, and the privacy panel. They also cover Enter
 * saving the agreement to the prefs file and opening the activity window.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DialogTests : SceneTest
{
    /// <summary>
    /// Prefix for the agreement paging controls: the tips page label and the Prev, Next and Close
    /// buttons.
    /// </summary>
    private const string Main = Dialog + "TextGroupAgreement/MainView/";

    public DialogTests()
    {
        // Keeps the dump from the initial build, so the launch test can check it without tapping
        // anything.
        screen = Scene.Build();
    }

    [Fact]
    public void LaunchShowsTheTickedButtonsAndWaits()
    {
        Assert.Contains("Texture sprite=login_bg", screen);
        Assert.Contains("Check sprite=check", screen);
        Assert.Contains("EnterButton collider=on button=on", screen);
        Assert.DoesNotContain("stateLabel", screen);
        Assert.DoesNotContain("TextGroup", screen);
        Assert.DoesNotContain("ActivityWindow", screen);
    }

    [Fact]
    public void TickBoxTogglesTheEnterButtonAndUntickedEnterDoesNothing()
    {
        Tap(Dialog + "ButtonGroup/CheckBox");
        Assert.DoesNotContain("Check sprite=check", screen);
        Assert.Contains("EnterButton collider=on button=off", screen);
        // Calls OnClick on the unticked Enter button directly instead of tapping it. Scene.Run
        // with an empty command then only refreshes screen.
        Scene.Find(Dialog + "ButtonGroup/EnterButton").SendMessage("OnClick", null);
        screen = Scene.Run("");
        Assert.DoesNotContain("ActivityWindow", screen);
        // No prefs file exists, so the unticked Enter stored nothing.
        Assert.False(File.Exists(PrefsPath));
        Tap(Dialog + "ButtonGroup/CheckBox");
        Assert.Contains("EnterButton collider=on button=on", screen);
    }

    [Fact]
    public void AgreementPagesStayInBoundsAndRefitTheScrollArea()
    {
        Tap(Dialog + "ButtonGroup/AgreementButton");
        // Prev on the first page must stay at 1/5, which checks the lower bound.
        Tap(Main + "PrevButton");
        Assert.Equal("1/5", Text(Main + "tips"));
        Assert.Contains("AgreeTextLabel0", screen);
        Assert.DoesNotContain("AgreeTextLabel1", screen);
        var camera = Scene.Find(Dialog + "TextGroupAgreement/ScrollView/ScrollCamera").transform;
        // Five Next taps from page 1 would reach page 6 if paging were unbounded, and the assert
        // below expects 5/5. The camera is offset before each tap so a later y=0 shows that the
        // scroll position was reset.
        for (var i = 0; i < 5; i++)
        {
            camera.localPosition = new Vector3(0, 300, 0);
            Tap(Main + "NextButton");
        }
        Assert.Equal("5/5", Text(Main + "tips"));
        Tap(Main + "PrevButton");
        Assert.Equal("4/5", Text(Main + "tips"));
        Assert.DoesNotContain("AgreeTextLabel4", screen);
        // Page 4 gives a scroll area of 800 with the camera back at y=0, so the area is refitted
        // to that page's text.
        Assert.Contains("ScrollCamera area=800 y=0", screen);
        Tap(Main + "CloseButton");
        Assert.DoesNotContain("TextGroup", screen);
        Assert.Contains("EnterButton", screen);
    }

    [Fact]
    public void PrivacyFitsItsTextAndCloses()
    {
        // The camera is offset before the panel opens, so y=0 afterwards shows that opening the
        // privacy panel resets the scroll.
        Scene.Find(Dialog + "TextGroupPrivacy/ScrollView/ScrollCamera").transform.localPosition = new Vector3(0, 300, 0);
        Tap(Dialog + "ButtonGroup/PrivacyButton");
        Assert.DoesNotContain("EnterButton", screen);
        Assert.Contains("PrivTextLabel0 \"Privacy policy\"", screen);
        Assert.Contains("ScrollCamera area=1500 y=0", screen);
        Tap(Dialog + "TextGroupPrivacy/CloseButton");
        Assert.DoesNotContain("TextGroup", screen);
        Assert.Contains("EnterButton", screen);
    }

    [Fact]
    public void EnterStoresTheAgreementAndOpensTheActivityWindow()
    {
        Tap(Dialog + "ButtonGroup/EnterButton");
        Assert.DoesNotContain("EnterButton", screen);
        Assert.Contains("stateLabel", screen);
        // The agreement is persisted as agree_user_pro=1 in the prefs file.
        Assert.Contains("agree_user_pro=1", File.ReadAllText(PrefsPath));
        Assert.Contains("ActivityWindow", screen);
    }
}
