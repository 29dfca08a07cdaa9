/*
 * Plays whole features from a fresh save through Commands: tutorials, feeding, tricks, walks, the
 * collection, the shop, the menu options, sound, links, quitting, pausing and later boots. Each
 * step is a command string run in order. Checks read UI text by name or path, the log lines the
 * platform and ad code write, PlayerPrefs or GameMoney. Tests that need elapsed time move saved
 * date stamps back with MoveBack and then Reboot or resume, so the game applies the gap when it
 * loads.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game, played through the example's scene and commands.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void FirstBootRaisesANewDogAfterThreeTutorialDialogs()
    {
        // Commands.Start alone leaves the first-boot tutorials open, so this test clicks through
        // them itself instead of calling NewGame.
        Commands.Start();
        Assert.Equal("default", Application.loadedLevelName);
        Assert.Equal("あなたの柴犬を\n育てましょう", DialogTitle());
        Do("click 1");
        Assert.Equal("さっそくエサを\nあげてみましょう", DialogTitle());
        Do("click 1");
        Assert.Equal("【操作方法】", DialogTitle());
        Do("click 1");
        Assert.Null(DialogTitle());
        // Select(Text) reads each named label: the new dog starts on day 1 at 1000 grams with 30%
        // stress and 70% food.
        Assert.Equal(new[] { "1日目", "柴犬", "1000グラム", "30%", "70%" }, new[] { "day", "name", "size", "stress", "food" }.Select(Text));
        Assert.True(Logged("Audio Play bgm1"));
        Assert.True(Logged("InitBanner:nend"));
    }

    [Fact]
    public void FeedingAddsTenPercentOnceEatenAndAFullDogGetsTheWalkTutorial()
    {
        NewGame();
        // Food does not change while the dog is eating: one second after the click it is still
        // 70%, and it reaches 80% only after about four seconds, together with the eat sound and
        // the eat trigger.
        Do("click food", "wait 1");
        Assert.Equal("70%", Text("food"));
        Do("wait 3");
        Assert.Equal("80%", Text("food"));
        Assert.True(Logged("Audio PlayOneShot eat"));
        Assert.Contains("eat", Object.FindObjectOfType<Animator>().triggers);
        // Two more feedings take food from 80% to 100%, and a full dog opens the fullness dialog
        // that leads into the walk tutorial.
        Do("click food", "wait 4", "click food", "wait 4");
        Assert.Equal("100%", Text("food"));
        Assert.Equal("満腹になりましたね！", DialogTitle());
    }

    [Fact]
    public void TappingTheDogShowsItsTricksInTurnAndTappingElsewhereCallsIt()
    {
        NewGame();
        Player dog = Object.FindObjectOfType<Player>();
        // Input.Touch places a touch at the dog's screen point and pressing the touch button
        // delivers it; the tap effect appears at once and is gone one second later.
        Input.Touch(Camera.main.WorldToScreenPoint(dog.transform.position));
        Commands.Find<Button>("touch").Press();
        Assert.NotNull(GameObject.Find("TapEffect(Clone)"));
        Do("wait 1");
        Assert.Null(GameObject.Find("TapEffect(Clone)"));
        // Tricks come in turn: the first tap gives the first trick and its animation trigger, and
        // the second tap gives the next trick.
        Assert.Equal("（お手）", Text("fukidashi/Text"));
        Assert.Contains("ote", Object.FindObjectOfType<Animator>().triggers);
        Tap(dog.transform.position);
        Assert.Equal("（おすわり）", Text("fukidashi/Text"));
        Do("wait 3");
        // A tap away from the dog moves the mouse_pos marker to the tapped point, so three seconds
        // later it must lie within 0.2 units of (2, -3).
        Tap(new Vector3(2f, -3f, 0));
        Do("wait 3");
        Assert.True(Vector2.Distance(GameObject.Find("mouse_pos").transform.position, new Vector2(2f, -3f)) < 0.2f);
    }

    [Fact]
    public void AWalkClearsStressPaysForANewFindAndStartsTheCooldown()
    {
        NewGame();
        Do("click walk");
        // Only place 1 is open at first; button 2 shows the hidden name, and clicking it keeps the
        // place menu open.
        Assert.Equal("近所の公園", Text("Buttons/1/Text"));
        Assert.Equal("？？？？？", Text("Buttons/2/Text"));
        Do("click 2");
        Assert.Equal("どこに行きますか？", Text("MenuDialog(Clone)/Panel/Title"));
        // Ten seconds of walking end in a find, and because the item is new, a bonus dialog
        // follows it.
        Do("click 1", "wait 10");
        Assert.Equal("柴犬が\nおとし物を見つけたようです！", DialogTitle());
        Do("click 1");
        Assert.Equal("新発見特別ボーナス！", DialogTitle());
        Do("click 1", "wait 3");
        Assert.Equal("動画を見てさんぽを続ける", Text("Buttons/1/Text"));
        // Button 2 of the end-of-walk menu turns down the video continue and ends the walk.
        Do("click 2", "wait 1");
        // The walk pays 100 points in all, clears stress to 0% and starts the 12-hour wait, which
        // reads 11:59 and some seconds because one second has already passed.
        Assert.Equal(100m, Points());
        Assert.Equal("0%", Text("stress"));
        Assert.Equal("ストレスがなくなりましたね！", DialogTitle());
        Assert.Matches(new Regex(@"^11:59:\d\d$"), Text("remain/Text"));
    }

    [Fact]
    public void TheCollectionShowsFindsWithCountsRarityAndNewMarks()
    {
        // The save is seeded before boot: item 4 is held twice and marked new.
        PlayerPrefs.SetInt("itemHaveNum_4", 2);
        PlayerPrefs.SetInt("itemNewState_4", 1);
        NewGame();
        Do("click collection", "click 1");
        // One distinct item out of the ten in the item table gives 10.0%; the first place's row
        // shows 1 of its 4 items, and places that are still locked show hidden names and cannot be
        // pressed.
        Assert.Equal("10.0%", Text("ItemMenuPanel/Header/Sub"));
        Assert.Equal("1/4", Text("ScrollItemContainer(Clone)[0]/Sub"));
        Assert.Equal("？？？？？", Text("ScrollItemContainer(Clone)[1]/Main"));
        Assert.False(Enabled("ScrollItemContainer(Clone)[1]"));
        Do("click ItemMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[0]");
        Assert.Equal("近所の公園", Text("ItemDetailMenuPanel/Header/Title"));
        // Row index 3 of the place detail is the seeded item, with its count of 2 and three stars.
        Assert.Equal("x 2", Text("ItemDetailMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[3]/Sub"));
        Assert.Equal("★★★", Text("ItemDetailMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[3]/Rarity"));
        Assert.NotNull(GameObject.Find("collection/new"));
        // Opening the item clears its new mark, so the new badge on the collection button
        // disappears.
        Do("click ItemDetailMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[3]");
        Assert.Equal("赤い首輪", DialogTitle());
        Assert.Null(GameObject.Find("collection/new"));
    }

    [Fact]
    public void EachShopTypeUnlocksItsThingOnceForADoubleTapAndShortPointsAreRefused()
    {
        NewGame();
        Do("click shop");
        // Row 2 is the first paid row, and with zero points it is refused.
        Do("click ShopMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[2]");
        Assert.Equal("ポイントが足りません", DialogTitle());
        Do("click 1");
        // 1400 points buy rows 2 to 7 and leave 50, so the six purchases cost 1350 together.
        GameMoney.Set(1400);
        for (int row = 2; row < 8; row++)
        {
            Do("click ShopMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[" + row + "]");
            Button ok = Commands.Find<Button>("1");
            ok.Press();
            // Pressing OK twice in one frame must buy only once; a double charge would leave less
            // than 50 at the end.
            ok.Press();
            Do("wait 1");
            Assert.EndsWith("購入しました！", DialogTitle());
            Do("click 1");
            Assert.Equal("購入済み", Text("ShopMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[" + row + "]/Sub"));
        }
        Assert.False(Enabled("ShopMenuPanel/Scroll/Content/ScrollItemContainer(Clone)[2]"));
        Assert.Equal(50m, Points());
        Assert.Equal("50pt", Text("ShopMenuPanel/Header/Sub"));
        // Each purchase unlocks a different kind of thing: walk place 2, trick 3, a second BGM
        // track, a find chance of 40 and the name and watch menu entries.
        Assert.True(Object.FindObjectOfType<WalkManager>().IsAvailableWalkId(2));
        Assert.Equal(1, PlayerPrefs.GetInt("AVAILABLE_TRICK_ID_SAVE_KEY_3"));
        Assert.Equal(2, Object.FindObjectOfType<BgmManager>().GetAvailableBgmMasterList().Count);
        Assert.Equal(40, Object.FindObjectOfType<ItemManager>().GetItemFindPer());
        Do("click ShopMenuPanel/Close", "click menu");
        Assert.True(Enabled("menu/name") && Enabled("menu/watch"));
    }

    [Fact]
    public void APictureIsTakenWithoutButtonsAndShared()
    {
        NewGame();
        // The share text and the screenshot file under the persistent path show the picture was
        // taken, and the walk button must be usable again afterwards.
        Do("click menu", "click picture");
        Assert.True(Logged("Share: うちの柴犬がここまで大きくなりました。"));
        Assert.True(File.Exists(Path.Combine(dir, "persistent", "screenshot.png")));
        Assert.True(Enabled("buttons/walk"));
    }

    [Fact]
    public void ResetRaisesANewDogAndKeepsPointsAndPurchases()
    {
        NewGame();
        // Size, a purchase flag and points are seeded first, so the reset can be seen to change
        // only the dog.
        PlayerPrefs.SetInt("SIZE_SAVE_KEY", 2000);
        PlayerPrefs.SetInt("SHOP_PURCHASE_STATE_SAVE_KEY_1", 1);
        GameMoney.Set(500);
        Do("click menu", "click reset");
        Assert.StartsWith("現在の柴犬とお別れして", Text("DefaultDialog(Clone)/Panel/Body"));
        // After the confirmation the dog is back to 1000 grams, while the 500 points and the
        // purchase flag stay.
        Do("click 1", "wait 1");
        Assert.Equal("1000グラム", Text("size"));
        Assert.Null(DialogTitle());
        Assert.Equal(500m, Points());
        Assert.Equal(1, PlayerPrefs.GetInt("SHOP_PURCHASE_STATE_SAVE_KEY_1"));
    }

    [Fact]
    public void RenameSavesOnOkWithoutTheEnterAndCancelKeepsTheName()
    {
        NewGame();
        Do("click menu");
        Assert.False(Enabled("menu/name"));
        // The name entry starts locked; SetAvilableMenu unlocks it, and the test then closes and
        // reopens the menu before pressing the name button.
        Object.FindObjectOfType<ButtonManager>().SetAvilableMenu("menu_name");
        Do("click menu_close", "click menu", "click name");
        Assert.Equal("柴犬", Commands.Find<InputField>("Input").text);
        // The command gets a literal backslash-n as an Enter key, and the field must end up with
        // the name alone.
        Do("type Input ポチ\\n");
        Assert.Equal("ポチ", Commands.Find<InputField>("Input").text);
        Do("click ok");
        Assert.Equal("ポチ", Text("texts/name"));
        // Cancel throws away the typed name, so the label keeps the name saved by OK.
        Do("click menu", "click name", "type Input タロ", "click cancel");
        Assert.Equal("ポチ", Text("texts/name"));
    }

    [Fact]
    public void WatchModeHidesTheUiUntilItEnds()
    {
        NewGame();
        Object.FindObjectOfType<ButtonManager>().SetAvilableMenu("menu_watch");
        Do("click menu", "click watch");
        // Watch mode hides the buttons and the texts; watch_end brings them back and can no longer
        // be pressed afterwards.
        Assert.False(Enabled("buttons/walk"));
        Assert.Null(Text("texts/day"));
        Do("click watch_end");
        Assert.True(Enabled("buttons/walk"));
        Assert.False(Enabled("watch_end"));
    }

    [Fact]
    public void TheMenuOpensAndClosesAndEverySecondCloseShowsAnInterstitial()
    {
        NewGame();
        Do("click menu");
        Assert.True(Enabled("menu/picture"));
        Do("click menu_close");
        // After a close, the menu entries cannot be pressed; the interstitial comes only on the
        // second close and is logged exactly once.
        Assert.False(Enabled("menu/picture"));
        Assert.False(Logged("nend interstitial shown"));
        Do("click menu", "click menu_close");
        Assert.Equal(1, Count("nend interstitial shown"));
    }

    [Fact]
    public void TheBgmButtonCyclesUnlockedTracksThenOff()
    {
        NewGame();
        // With BGM 2 unlocked the button cycles through track 1, track 2 (played), off (track 2
        // stopped) and back to track 1.
        Object.FindObjectOfType<BgmManager>().SetBgmIdAvailable(2);
        Do("click menu");
        Assert.Equal("BGM:のんびり", Text("bgm/Text"));
        Do("click bgm");
        Assert.Equal("BGM:わくわく", Text("bgm/Text"));
        Assert.True(Logged("Audio Play bgm2"));
        Do("click bgm");
        Assert.Equal("BGM:OFF", Text("bgm/Text"));
        Assert.True(Logged("Audio Stop bgm2"));
        Do("click bgm");
        Assert.Equal("BGM:のんびり", Text("bgm/Text"));
    }

    [Fact]
    public void TheSoundSettingMutesAndIsRestoredAtStart()
    {
        NewGame();
        Do("click menu", "click sound");
        // Mute is saved: after Reboot the flag is still on, and sounds are logged with a muted
        // mark.
        Assert.True(AudioManager.Instance.MuteMode);
        Reboot();
        Assert.True(AudioManager.Instance.MuteMode);
        Do("click food", "wait 4");
        Assert.True(Logged("Audio PlayOneShot eat (muted)"));
    }

    [Fact]
    public void LinksOpenTheOtherAppsPageAndTheStore()
    {
        NewGame();
        // Each link is checked only by a part of the URL the game opens.
        Do("click menu", "click other_apps", "click review");
        Assert.True(Logged("redirect_otherapps?appid=shibainu"));
        Assert.True(Logged("store/apps/details?id="));
    }

    [Fact]
    public void TheBackKeyAsksThenRegistersNotificationsAndQuits()
    {
        NewGame();
        // Escape opens the quit dialog; button 2 cancels without quitting, and button 1 quits
        // after registering the local notifications.
        Do("key escape");
        Assert.Equal("アプリケーションを終了しますか？", Text("DefaultDialog(Clone)/Panel/Body"));
        Do("click 2");
        Assert.False(Engine.QuitRequested);
        Do("key escape", "click 1");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("柴犬が少しさんぽに行きたがっているようです。", Notification.Registered);
    }

    [Fact]
    public void PauseRegistersNotificationsAndResumeShowsWhatHappenedMeanwhile()
    {
        NewGame();
        Do("pause");
        Assert.Contains("わん！", Notification.Registered);
        // Moving the size stamp back 73 days gives 400 grams of growth, 1000 to 1400, and moving
        // the start back 2 days makes it day 3.
        MoveBack("LAST_SIZE_SAVE_DATE_SAVE_KEY", 24 * 73);
        MoveBack("GAME_START_DATE_SAVE_KEY", 24 * 2);
        Do("resume");
        // Resuming clears the notifications that pausing registered.
        Assert.Empty(Notification.Registered);
        Assert.Equal("柴犬が成長しました！", DialogTitle());
        Assert.Equal("1400グラム", Text("size"));
        Assert.Equal("3日目", Text("day"));
    }

    [Fact]
    public void ALaterBootShowsGrowthOrWeightLoss()
    {
        // An empty notice list keeps the server notice from opening on Reboot, so the growth
        // dialog is the one read.
        File.WriteAllText(ServerData("notices.json"), "[]");
        NewGame();
        MoveBack("LAST_SIZE_SAVE_DATE_SAVE_KEY", 24 * 73);
        Reboot();
        Assert.Equal("柴犬が成長しました！", DialogTitle());
        Assert.Equal("見ていなかった間に\n400グラム\n大きくなりました！", Text("DefaultDialog(Clone)/Panel/Body"));
        Do("click 1");
        // Four days without a food update against one day of size time lose 100 grams, taking 1400
        // to 1300.
        MoveBack("lastHungryParamUpdateDate", 24 * 4);
        MoveBack("LAST_SIZE_SAVE_DATE_SAVE_KEY", 24);
        Reboot();
        Assert.Equal("柴犬が100グラム痩せてしまいました……", DialogTitle());
        Assert.Equal("1300グラム", Text("size"));
    }

    static void Tap(Vector3 world)
    {
        // The invariant culture keeps a point as the decimal mark, so the tap command reads the
        // same numbers under any locale.
        Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", world.x, world.y));
    }
}
