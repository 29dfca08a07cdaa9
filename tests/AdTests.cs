/*
 * Drives the game through Commands and checks the points, dialogs and log lines that the ad
 * libraries leave behind. It covers the shop's video row, the video offers inside a walk, the maio
 * fallback, the Tapjoy offer wall and the nend native ad. Each test starts from GameTest's fresh
 * save, so the balance begins at zero. Static switches such as Advertisement.StandInResult,
 * Advertisement.StandInReady, MaioBridge.StandInSkipped and Tapjoy.StandInBalance are set part way
 * through a test to steer the next call.
 */
using System.Linq;
using maiounitysample.maiounitylibrary;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>What the game does through the ad, video and offer-wall stand-ins.</summary>
public class AdTests : GameTest
{
    /// <summary>
    /// Shop rows are picked by index: clicking index 0 plays a video and clicking index 1 reaches
    /// the offer wall.
    /// </summary>
    const string VideoRow = "ShopMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[0]";
    const string TapjoyRow = "ShopMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[1]";

    [Fact]
    public void TheShopVideoPaysTheForcedFirstResultThenAWeightedOneEvenFromOneRowAndNothingWhenSkipped()
    {
        NewGame();
        Do("click shop", "click " + VideoRow, "wait 5");
        // The first video pays the forced first result of 100, shown in the dialog and added to
        // the zero balance.
        Assert.Equal("100", Text("VideoRewardResultDialog(Clone)/Panel/Result"));
        Assert.Equal(100m, Points());
        Do("click VideoRewardResultDialog(Clone)/Panel/Close", "click " + VideoRow, "wait 5");
        // The second result is drawn at random, so the test reads the shown value and checks that
        // the balance grew by exactly that amount; a shown 50 must leave 150.
        string second = Text("VideoRewardResultDialog(Clone)/Panel/Result");
        Assert.Equal(100m + decimal.Parse(second), Points());
        Do("click VideoRewardResultDialog(Clone)/Panel/Close");
        // The shop header must show the new balance with a pt suffix once the dialog closes.
        Assert.Equal(Points() + "pt", Text("ShopMenuPanel/Header/Sub"));
        var rows = VideoRewardPointMasterManager.Instance.GetAll();
        // Cutting the list that GetAll returns down to its first row leaves that row as the only
        // possible result, which the assertion on its pt relies on.
        rows.RemoveRange(1, rows.Count - 1);
        Do("click " + VideoRow, "wait 5");
        Assert.Equal(rows[0].pt.ToString(), Text("VideoRewardResultDialog(Clone)/Panel/Result"));
        Do("click VideoRewardResultDialog(Clone)/Panel/Close");
        decimal before = Points();
        // With Skipped as the result, the show ends unfinished: the game opens its playback error
        // dialog and pays nothing.
        Advertisement.StandInResult = ShowResult.Skipped;
        Do("click " + VideoRow);
        Assert.Equal("動画再生中にエラーが発生しました", DialogTitle());
        Assert.Equal(before, Points());
    }

    [Fact]
    public void AVideoResetsTheWalkWait()
    {
        NewGame();
        // SendMessage reaches UpdateLastWalkDate by name and stamps the last walk as now, so the
        // walk button opens the wait dialog instead of the place list.
        Object.FindObjectOfType<WalkManager>().SendMessage("UpdateLastWalkDate");
        Do("click walk");
        Assert.Equal("さんぽに行けるのは\n半日に一回だけです", Text("MenuDialog(Clone)/Panel/Title"));
        // Button 1 of the wait dialog plays a video, and its completion clears the wait.
        Do("click 1");
        Assert.Equal("待ち時間が\nリセットされました。", Text("DefaultDialog(Clone)/Panel/Body"));
        Do("click 1");
        Assert.Equal("近所の公園", Text("Buttons/1/Text"));
        // Text gives null when no such label is found, so the remaining-time label is gone after
        // the reset.
        Assert.Null(Text("remain/Text"));
    }

    [Fact]
    public void AVideoContinuesTheWalkOnce()
    {
        NewGame();
        // The sequence picks place 1, walks ten seconds, closes the find and bonus dialogs, waits
        // for the end-of-walk menu and picks its video option.
        Do("click walk", "click 1", "wait 10", "click 1", "click 1", "wait 3", "click 1");
        Assert.Equal("さんぽを再開します。", Text("DefaultDialog(Clone)/Panel/Body"));
        // The walk goes on for another ten seconds and ends in a second find.
        Do("click 1", "wait 10");
        Assert.Equal("柴犬が\nおとし物を見つけたようです！", DialogTitle());
        Do("click 1", "click 1", "wait 4");
        // No second end-of-walk menu appears, so the video continue is offered only once, and both
        // finds log an ItemGet event.
        Assert.Null(Text("MenuDialog(Clone)/Panel/Title"));
        Assert.Equal(2, Count("GoogleAnalytics: /ItemGet/"));
    }

    [Fact]
    public void MaioStandsInWhenUnityAdsHasNoVideoReadyAndPaysNothingForAnUnfinishedOrSkippedAd()
    {
        NewGame();
        // When Unity Ads reports no ready video, maio plays instead, and its first view still pays
        // the forced 100.
        Advertisement.StandInReady = false;
        Do("click shop", "click " + VideoRow, "wait 5");
        Assert.True(Logged("maio video shown"));
        Assert.False(Logged("Unity Ads video shown"));
        Assert.Equal(100m, Points());
        Do("click VideoRewardResultDialog(Clone)/Panel/Close");
        MaioBridge.StandInSkipped = null;
        Do("click " + VideoRow, "wait 5");
        // A null skipped flag and then "true" both leave the reward unpaid: three maio views are
        // logged while the balance stays at 100.
        MaioBridge.StandInSkipped = "true";
        Do("click " + VideoRow, "wait 5");
        Assert.Equal(3, Count("maio video shown"));
        Assert.Equal(100m, Points());
    }

    [Fact]
    public void TheOfferWallConnectsShowsCreditsEachBalanceIncreaseOnceAndShowsAgainAfterAReset()
    {
        NewGame();
        // A reported balance of 50 is credited on the first tap of the row, taking points from 0
        // to 50.
        Tapjoy.StandInBalance = 50;
        Do("click shop", "click " + TapjoyRow);
        Assert.Equal(50m, Points());
        // Two dialogs are open at once: the last active DefaultDialog carries the credit title,
        // while the path lookup finds the loading notice.
        Assert.Equal("お仕事完了！", Engine.Active<DefaultDialog>().Last().titleText.text);
        Assert.StartsWith("読み込みに時間がかかっています。", DialogTitle());
        // After both dialogs close, the next tap shows the wall and hides the nend banner around
        // it; the unchanged balance of 50 credits nothing more.
        Do("click 1", "click 1", "click " + TapjoyRow);
        Assert.True(Logged("Tapjoy OfferWall shown"));
        Assert.True(Logged("nend banner Hide"));
        Assert.True(Logged("nend banner Show"));
        Assert.Equal(50m, Points());
        // Only the increase is credited: going from 50 to 80 adds 30, and the dialog reports that
        // 30.
        Tapjoy.StandInBalance = 80;
        Do("click " + TapjoyRow);
        Assert.Equal(80m, Points());
        Assert.Equal("30pt\n手に入れました！", Text("DefaultDialog(Clone)/Panel/Body"));
        Do("click 1", "click ShopMenuPanel/Close", "click menu", "click reset", "click 1", "wait 2");
        Do("click shop", "click " + TapjoyRow, "click " + TapjoyRow);
        // The exact count of three shows checks that the taps after the reset still open the wall
        // and that no extra show is logged.
        Assert.Equal(3, Engine.Logs.Count(l => l == "Tapjoy OfferWall shown"));
    }

    [Fact]
    public void ANativeAdRevealsItsTitleCutsItShortAndHidesAfterItsTime()
    {
        // Commands.Start is used without the tutorial clicks, because only the native ad is under
        // test.
        Commands.Start();
        NendNativeAd ad = Object.FindObjectOfType<NendNativeAd>();
        // With the timer hide on and hideSec at 5, the ad is gone 5 seconds after its title is
        // complete.
        ad.isTimerHide = true;
        ad.hideSec = 5f;
        Do("wait 1");
        // The title appears one character at a time; after two seconds it is cut to a fixed length
        // and ends with an ellipsis.
        Assert.Equal("【PR】ne", Text("NendNativeAd/view/title"));
        Do("wait 1");
        Assert.Equal("【PR】nend n…", Text("NendNativeAd/view/title"));
        Do("wait 5");
        Assert.Null(Text("NendNativeAd/view/title"));
        Do("wait 30");
        // Thirty seconds later the ad is back, so the timer hide is not permanent.
        Assert.NotNull(Text("NendNativeAd/view/title"));
    }
}
