/*
 * Checks what the notice server started by GameTest drives: one-time notices, the ad networks
 * chosen by adtypes.json, the defaults when the server is stopped, and data transfer codes. Tests
 * that change the server's answers write into its data folder through ServerData before booting,
 * because the game fetches them at start.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>What the game does through the notice-server stand-in.</summary>
public class ServerTests : GameTest
{
    [Fact]
    public void ANoticeShowsOncePerIdAndItsOkOpensTheLink()
    {
        NewGame();
        // The notice shows on the second boot, and while it is up the full-screen ad is held back.
        Reboot();
        Assert.Equal("★お知らせ★", DialogTitle());
        Assert.StartsWith("いつも遊んでいただき", Text("DefaultDialog(Clone)/Panel/Body"));
        Assert.False(Logged("i-mobile full screen ad shown"));
        Do("click 1");
        Assert.True(Logged("OpenURL: https://notice.example/news/2026-12-01"));
        // Once OK has opened the notice link, the next boot skips that notice and shows the
        // full-screen ad.
        Reboot();
        Assert.Null(DialogTitle());
        Assert.True(Logged("i-mobile full screen ad shown"));
    }

    [Fact]
    public void TheServersAdTypesChooseIMobile()
    {
        // With all three slots set to i-mobile, the banner, the native ad and the interstitial
        // come from i-mobile, and no nend native ad is created.
        File.WriteAllText(ServerData("adtypes.json"), "{\"banner_type\": \"imobile\", \"inst_type\": \"imobile\", \"nativead_type\": \"imobile\"}");
        NewGame();
        Assert.True(Logged("i-mobile banner shown: YOUR_IMOBILE_BANNER_SPOT_ID"));
        Assert.False(Logged("nend banner shown"));
        Assert.Null(GameObject.Find("NendNativeAd"));
        Assert.Equal("【PR】i-mobil…", Text("IMobileNativeAd/bg/title"));
        // As with nend, the interstitial comes on the second menu close.
        Do("click menu", "click menu_close", "click menu", "click menu_close");
        Assert.True(Logged("i-mobile full screen ad shown: YOUR_IMOBILE_INTERSTITIAL_SPOT_ID"));
    }

    [Fact]
    public void TheServersAdTypesChooseAdmob()
    {
        File.WriteAllText(ServerData("adtypes.json"), "{\"banner_type\": \"admob\", \"inst_type\": \"admob\"}");
        NewGame();
        Assert.True(Logged("admob banner loaded: YOUR_ADMOB_BANNER_ID"));
        Do("click menu", "click menu_close", "click menu", "click menu_close");
        Assert.True(Logged("admob interstitial shown: YOUR_ADMOB_INTERSTITIAL_ID"));
    }

    [Fact]
    public void WithNoServerEveryAdSlotTakesItsDefault()
    {
        // With the server stopped, the fetch fails: the banner falls back to nend, Unity Ads still
        // initializes and no native ad of either kind is created.
        StopServer();
        NewGame();
        Assert.True(Logged("nend banner shown"));
        Assert.True(Logged("Unity Ads initialized"));
        Assert.Null(GameObject.Find("IMobileNativeAd"));
        Assert.Null(GameObject.Find("NendNativeAd"));
    }

    [Fact]
    public void ATransferCodeBringsTheNameBackAndAWrongCodeIsAnError()
    {
        NewGame();
        Do("click menu", "click data_add", "click 1");
        // The issued code is taken from the dialog body by regex, for use at the end of the test.
        Match code = Regex.Match(Text("DefaultDialog(Clone)/Panel/Body"), @"機種変更コード：(\d+)");
        Assert.True(code.Success);
        Do("click 1");
        // Renaming after the code was issued makes the restore visible, because a correct code
        // brings back the name saved when it was issued.
        Object.FindObjectOfType<Player>().SetPlayerName("ポチ");
        Do("click menu", "click data_get", "click cancel");
        Assert.Null(GameObject.Find("DataTransferCodeInputPanel(Clone)"));
        // A code of eight zeros is refused with the failure dialog.
        Do("click data_get", "type Input 00000000", "click ok");
        Assert.StartsWith("機種変更コードの入力に失敗しました。", DialogTitle());
        Do("click 1", "click menu", "click data_get", "type Input " + code.Groups[1].Value, "click ok");
        Assert.Equal("柴犬", Text("texts/name"));
        Assert.True(Logged("DialogManager: 機種変更コードの入力に成功しました。"));
    }
}
