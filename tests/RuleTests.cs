/*
 * Checks single rules below the UI: GameMoney's balance, master-table row counts and lookups, the
 * walk wait, stress and food drift over time, weight loss, walk rewards, trick order, one-time
 * tutorials, the find-chance cap and BGM cross-fading. Most tests boot with NewGame and then call
 * the manager objects in the scene directly. Time-based tests move saved stamps back and Reboot,
 * so the game applies the gap when it loads.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules that the game rests on: points, master tables, time, rewards and unlocks.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PointsStartAtZeroAndAShortBalanceIsNotUsed()
    {
        // No boot is needed, because GameMoney reads the fresh save, which starts at zero.
        Assert.Equal(0m, GameMoney.Get());
        GameMoney.Add(120);
        // Use refuses an amount one above the balance and leaves the balance as it was; using
        // exactly the balance succeeds and leaves zero.
        Assert.False(GameMoney.Use(121));
        Assert.Equal(120m, GameMoney.Get());
        Assert.True(GameMoney.Use(120));
        Assert.Equal(0m, GameMoney.Get());
    }

    [Fact]
    public void EachMasterTableLoadsItsRowsAndAMissingIdGivesTheFirstRow()
    {
        Assert.Equal(3, WalkMasterManager.Instance.GetAll().Count);
        Assert.Equal(10, ItemMasterManager.Instance.GetAll().Count);
        Assert.Equal(4, TrickMasterManager.Instance.GetAll().Count);
        Assert.Equal(3, BgmMasterManager.Instance.GetAll().Count);
        Assert.Equal(6, ShopMasterManager.Instance.GetAll().Count);
        Assert.Equal(6, VideoRewardPointMasterManager.Instance.GetAll().Count);
        // Id 99 is not in the walk table, so Get falls back to the table's first row.
        Assert.Equal("近所の公園", WalkMasterManager.Instance.Get(99).name);
        Assert.Equal("お手", TrickMasterManager.Instance.Get(1).name);
        Assert.False(TrickMasterManager.Instance.IsExist(5));
        Assert.Equal(100, VideoRewardPointMasterManager.Instance.GetForceFirstResult().pt);
        // GetRandomItem draws only from the given place's items, so twenty draws for place 3 all
        // report walk 3.
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal(3, ItemMasterManager.Instance.GetRandomItem(3).walkId);
        }
    }

    [Fact]
    public void AfterResetLastWalkDataTheWalkWaitReadsZero()
    {
        NewGame();
        WalkManager walk = Object.FindObjectOfType<WalkManager>();
        walk.SendMessage("UpdateLastWalkDate");
        Do("wait 1");
        // A fresh stamp reads 12:00:00 or just under, depending on where the second boundary
        // falls; ResetLastWalkData removes the wait, so the label disappears.
        Assert.Matches(@"^(12:00:00|11:59:\d\d)$", Text("remain/Text"));
        walk.ResetLastWalkData();
        Do("wait 1");
        Assert.Null(Text("remain/Text"));
    }

    [Fact]
    public void StressRisesAndFoodFallsWithTimeAndTurnRedPastHalf()
    {
        NewGame();
        // One day of stress and food time and six days of age move stress from 30% to 44% and food
        // from 70% to 45%, and make it day 7; the second day of stress gives 58%, so each day adds
        // 14 points of stress.
        MoveBack("lastStressParamUpdateDate", 24);
        MoveBack("lastHungryParamUpdateDate", 24);
        MoveBack("GAME_START_DATE_SAVE_KEY", 24 * 6);
        Reboot();
        Assert.Equal("44%", Text("stress"));
        // Stress turns red above half and food below half: 44% stress stays black, 45% food is red
        // and 58% stress is red.
        Assert.Equal(Color.black, Commands.Find<UnityEngine.UI.Text>("stress").color);
        Assert.Equal("45%", Text("food"));
        Assert.Equal(Color.red, Commands.Find<UnityEngine.UI.Text>("food").color);
        Assert.Equal("7日目", Text("day"));
        MoveBack("lastStressParamUpdateDate", 24);
        Reboot();
        Assert.Equal("58%", Text("stress"));
        Assert.Equal(Color.red, Commands.Find<UnityEngine.UI.Text>("stress").color);
    }

    [Fact]
    public void FullStressLosesAQuarterOfTheWeightAboveTheStartOncePerDay()
    {
        // Notices are emptied so that the loss dialog is the first dialog after Reboot.
        System.IO.File.WriteAllText(ServerData("notices.json"), "[]");
        NewGame();
        // At 2000 grams after a week of stress, one day of size time loses a quarter of the 1000
        // grams above the 1000-gram start, which is 250 and leaves 1750.
        PlayerPrefs.SetInt("SIZE_SAVE_KEY", 2000);
        MoveBack("lastStressParamUpdateDate", 24 * 7);
        MoveBack("LAST_SIZE_SAVE_DATE_SAVE_KEY", 24);
        Reboot();
        Assert.Equal("柴犬が250グラム痩せてしまいました……", DialogTitle());
        Assert.Equal("1750グラム", Text("size"));
        Reboot();
        // A second Reboot straight away shows no dialog, because the loss is applied once per day.
        Assert.Null(DialogTitle());
    }

    [Fact]
    public void AWalkWithoutAFindPaysTenAndARepeatedFindPaysThirty()
    {
        NewGame();
        // Item 1 is held and the find chance is 0, so the walk finds nothing, pays 10 and logs no
        // ItemGet event.
        PlayerPrefs.SetInt("itemHaveNum_1", 1);
        PlayerPrefs.SetInt("ITEM_FIND_PER_SAVE_KEY", 0);
        Walk();
        Assert.Equal(10m, Points());
        Assert.False(Logged("/ItemGet/"));
        for (int id = 2; id <= 4; id++) PlayerPrefs.SetInt("itemHaveNum_" + id, 1);
        // With items 1 to 4 held and a 100% chance, the find is a repeat; the second walk adds 30,
        // for 40 in all.
        PlayerPrefs.SetInt("ITEM_FIND_PER_SAVE_KEY", 100);
        // The wait left by the first walk has to be cleared before a second walk can start.
        Object.FindObjectOfType<WalkManager>().ResetLastWalkData();
        Walk();
        Assert.Equal(40m, Points());
    }

    [Fact]
    public void TricksCycleThroughTheUnlockedOnesAndWrapAround()
    {
        NewGame();
        TrickManager tricks = Object.FindObjectOfType<TrickManager>();
        // With trick 3 unlocked, five steps run through tricks 1, 2, 3 and then wrap to 1 and 2.
        tricks.SetTrickIdAvailable(3);
        string seen = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            tricks.ProgressCurrentTrickId();
            seen += tricks.GetCurrentTrickName() + " ";
        }
        Assert.Equal("お手 おすわり ふせ お手 おすわり ", seen);
    }

    [Fact]
    public void ATutorialIsShownOnlyOnce()
    {
        NewGame();
        bool? first = null, second = null;
        // Show calls back with true when it opens the tutorial and false when that tutorial was
        // already seen, in which case no dialog opens.
        TutorialManager.Show("collection", r => first = r);
        Assert.Equal("これはおとし物です", DialogTitle());
        Do("click 1");
        TutorialManager.Show("collection", r => second = r);
        Assert.True(first);
        Assert.False(second);
        Assert.Null(DialogTitle());
    }

    [Fact]
    public void TheFindChanceStopsAtAHundredPercent()
    {
        NewGame();
        ItemManager items = Object.FindObjectOfType<ItemManager>();
        items.AddItemFindPer(60);
        items.AddItemFindPer(60);
        // Two additions of 60 go past 100, and the value is capped at 100.
        Assert.Equal(100, items.GetItemFindPer());
    }

    [Fact]
    public void TheBgmFadesBeforeTheNextTrackAndAnImmediateStopCancelsIt()
    {
        NewGame();
        // A cross-fade first fades out, so the new track starts only about one second later.
        AudioManager.Instance.PlayBgmCrossFade("walk");
        Assert.False(Logged("Audio Play walk"));
        Do("wait 1");
        Assert.True(Logged("Audio Play walk"));
        AudioManager.Instance.PlayBgmCrossFade("bgm1");
        // A stop right after a fade request cancels the pending play, so bgm1 is played only once,
        // at boot.
        AudioManager.Instance.StopBgmImmediately();
        Do("wait 1");
        Assert.Equal(1, Count("Audio Play bgm1"));
    }

    /// <summary>Walks to the first place and closes every dialog of the walk.</summary>
    static void Walk()
    {
        Do("click walk", "click 1", "wait 10", "click 1", "click 1", "wait 3");
        // Button 2 is pressed only when the end-of-walk menu shows it, so the helper works for
        // walks with and without a find.
        if (Enabled("MenuDialog(Clone)/Panel/Buttons/2")) Do("click 2");
        Do("wait 1");
    }
}
