/*
 * Tests rewards through launches: the ad present with its draw, wait timer and daily cap, the
 * login bonus, the review reward, the store review request and the screenshot share bonus. Each
 * launch test writes a save, starts the game and presses buttons by name through Run. It then
 * reads balances, counters and flags from the save manager. RewardRuleTests checks the pity
 * counters, the reward pool rates and the share bonus without a launch.
 */
using System.IO;
using System.Linq;
using Common;
using CommonBratalia;
using HomeScene;
using ItemSlotScene;
using UnityEngine;
using Xunit;

public class RewardTests : Launch
{
    /// <summary>
    /// Reads -1 when the key is absent, so a missing balance fails an equality check instead of
    /// passing as zero.
    /// </summary>
    static int Coins(string key) => SaveManager.Instance.LoadInt(key, -1);

    [Fact]
    public void APresentAfterAnAdGivesADrawnRewardAndStartsTheNextWait()
    {
        Save.Flock(5, agedMins: 20, mealMinsAgo: 10);
        Start();
        // Pressing the ad present shows its dialog, and okButton logs the ad's completion and
        // shows the present. With five penguins, taking it pays 25 or 30 coins over the starting
        // 20. The S counter rises by 0.078, the A counter sits at 0.5 and one ad is counted for
        // today. The button is then disabled under a 1-minute timer.
        Run("wait 8\npress adPresentButton\n");
        Assert.True(Shows(IngameTextManager.Instance.Dialog.AdPresent.Main));
        var log = Run("press okButton\nwait 2\n");
        Assert.Contains("広告再生完了", log);
        Assert.True(Shows("PresentManager/presentButton") && Shows(IngameTextManager.Instance.Dialog.AdPresentReceive.Title));

        Run("press presentButton\nwait 1\n");
        Assert.Contains(Coins("key_normal_money"), new[] { 25, 30 });
        Assert.Equal(0.078f, SaveManager.Instance.LoadFloat("key_reward_s_expected_val", -1), 3);
        Assert.Equal(0.5f, SaveManager.Instance.LoadFloat("key_reward_a_expected_val", -1), 3);
        Assert.Equal(1, Coins("key_ad_reward_get_count_oneday"));
        Assert.False(Button("adPresentButton").interactable);
        Assert.True(Shows("AdPresentUI/timeLabel/timeText: 00 01"));

        // With the last ad moved 5 minutes back, a relaunch finds the button pressable and no
        // timer shown.
        SaveManager.Instance.SaveString("key_ad_reward_last_get_date", TimeManager.Instance.ToStringForSave(TimeManager.Instance.Now().AddMinutes(-5)));
        Start();
        Run("wait 8\n");
        Assert.True(Button("adPresentButton").interactable);
        Assert.False(Shows("timeText"));
    }

    [Fact]
    public void APresentWhileTheFlockIsSmallIsAnEgg()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        // With a flock of one, the present is an egg: there are two penguins afterwards, and the
        // second is in the first form.
        Run("wait 8\npress adPresentButton\npress okButton\nwait 2\npress presentButton\nwait 5\n");
        Assert.Equal(2, Find<Population>().PenguinCount);
        Assert.Equal(PoolDefine.PooledObjType.Penguin01, Find<Population>().PenguinList[1].MyType);
    }

    [Fact]
    public void AfterTheDaysLastPresentTheButtonHides()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        // Nine presents already taken today means the button is not shown at launch.
        SaveManager.Instance.SaveInt("key_ad_reward_get_count_oneday", 9);
        SaveManager.Instance.SaveString("key_ad_reward_last_get_date", TimeManager.Instance.ToStringForSave(TimeManager.Instance.Now()));
        Start();
        Run("wait 8\n");
        Assert.False(Shows("adPresentButton"));
    }

    [Fact]
    public void TheLoginBonusForAnAdIsBiggerAndGivenOncePerDay()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        // A bonus last taken a day ago is offered again. Choosing noButton pays 3 rare coins and
        // stamps the bonus time as now. A relaunch the same day offers nothing, and the balance
        // stays 3.
        SaveManager.Instance.SaveString("key_player_login_bonus_get_datetime", TimeManager.Instance.ToStringForSave(TimeManager.Instance.Now().AddDays(-1)));
        Start();
        Run("wait 8\npress noButton\nwait 2\n");
        Assert.Equal(3, Coins("key_rare_money"));
        Assert.Equal(0, Common.PlayerLoginDateTimeManager.Instance.LoginBonusGetDateTime().Subtract(TimeManager.Instance.Now()).Minutes);

        Start();
        Run("wait 8\n");
        Assert.False(Shows("noButton"));
        Assert.Equal(3, Coins("key_rare_money"));
    }

    [Fact]
    public void TheReviewRewardGivesItemEightAndOpensTheStore()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        // Ten logins make the review button available. Accepting it logs an OpenURL to the store
        // review page, adds exactly one item, number 8, and sets the taken flag, so the next
        // launch hides the button.
        SaveManager.Instance.SaveInt("key_player_login_count", 10);
        Start();
        var log = Run("wait 8\npress reviewButton\npress okButton\nwait 1\n");
        Assert.Contains("OpenURL: itms-apps://itunes.apple.com/app/id0?action=write-review", log);
        Assert.Equal(8, ItemDataListManager.Instance.ItemList.Single().No);
        Assert.True(SaveManager.Instance.LoadBool("key_player_review_reward_get", false));

        Start();
        Run("wait 8\n");
        Assert.False(Shows("reviewButton"));
    }

    [Fact]
    public void ClosingTheReviewRewardAsksAgainThreeDaysLater()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        SaveManager.Instance.SaveInt("key_player_login_count", 10);
        Start();
        // Closing stores a redisplay time about three days ahead, compared to zero decimal places.
        // The button stays hidden on relaunch.
        Run("wait 8\npress reviewButton\npress closeButton\n");
        var date = TimeManager.Instance.ToDateTime(SaveManager.Instance.LoadString("key_review_reward_display_datetime"));
        Assert.Equal(3, (date - TimeManager.Instance.Now()).TotalDays, 0);

        Start();
        Run("wait 8\n");
        Assert.False(Shows("reviewButton"));
    }

    [Fact]
    public void TheStoreReviewIsAskedForOnce()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        // The request is logged on the first launch only; a second launch from the same save logs
        // nothing.
        Assert.Contains("Store review requested", Run("wait 8\n"));
        Start();
        Assert.DoesNotContain("Store review requested", Run("wait 8\n"));
    }

    [Fact]
    public void AScreenshotIsSavedSharedAndRewardedOncePerDay()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        // Tapping the penguin twice opens its view. The camera button then offers the share reward
        // of 3 rare coins, the first that day. Confirming logs a share sheet with the formatted
        // text and the screenshot path under persistentDataPath, pays the 3 coins and leaves the
        // camera usable.
        var log = Run("wait 8\ntap Penguin02(Clone)\ntap Penguin02(Clone)\nwait 3\npress cameraButton\nwait 4\n");
        Assert.True(Shows(string.Format(IngameTextManager.Instance.Dialog.SSShareReward.Main, EmojiTag.RareCoin, 3)));

        log = Run("press okButton\nwait 1\npress ssBackButton\n");
        Assert.Contains("Share sheet: text=\"" + string.Format(IngameTextManager.Instance.SSShareSNS.Text, 1, 20) + "\"", log);
        Assert.Contains(Path.Combine(Application.persistentDataPath, "screenshot.png"), log);
        Assert.Equal(3, Coins("key_rare_money"));
        Assert.True(Button("cameraButton").interactable);

        // A second share the same day shows the plain share dialog and leaves the balance at 3.
        Run("wait 4\npress cameraButton\nwait 4\n");
        Assert.True(Shows(IngameTextManager.Instance.Dialog.SSShare.Main));
        Run("press okButton\nwait 1\npress ssBackButton\n");
        Assert.Equal(3, Coins("key_rare_money"));
    }
}

public class RewardRuleTests : Fresh
{
    [Fact]
    public void ThePityRuleRaisesTheChanceUntilAWin()
    {
        // A missed A draw stores 0.5 in the A counter. Each missed S draw adds 0.078: 0.078, 0.156
        // and so on, up to 0.702 after nine misses. With the counter forced to 1 the S draw wins,
        // and the counter is reset to 0.
        var ev = ExpectedValManager.Instance;
        Assert.False(ev.IsDecideGetA());
        Assert.Equal(0.5f, SaveManager.Instance.LoadFloat("key_reward_a_expected_val", 0), 4);
        for (int i = 1; i <= 9; i++)
        {
            Assert.False(ev.IsDecideGetS());
            Assert.Equal(0.078f * i, SaveManager.Instance.LoadFloat("key_reward_s_expected_val", 0), 4);
        }
        SaveManager.Instance.SaveFloat("key_reward_s_expected_val", 1f);
        Assert.True(ev.IsDecideGetS());
        Assert.Equal(0f, SaveManager.Instance.LoadFloat("key_reward_s_expected_val", -1));
    }

    [Fact]
    public void TheRewardPoolFollowsTheRatesAndPadsWithTheFiller()
    {
        // The RewardDataBase fields are loaded from the home scene's JSON data, the base is
        // initialised, and 2000 A rewards are drawn. Eggs must fall in 700–900, item 101 in
        // 500–700 and 30 coins in 500–700, which is roughly 40%, 30% and 30%.
        var db = new GameObject("db").AddComponent<RewardDataBase>();
        using (var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(StandIn.DataFolder, "SceneHome.json"))))
            JsonUtility.FromJsonOverwrite(doc.RootElement.GetProperty("RewardDataBase").GetRawText(), db);
        db.Init();
        var draws = Enumerable.Range(0, 2000).Select(_ => db.GetRewardA()).ToList();
        Assert.InRange(draws.Count(r => r.type == RewardDataBase.Type.Egg), 700, 900);
        Assert.InRange(draws.Count(r => r.type == RewardDataBase.Type.Item && r.itemNo == 101), 500, 700);
        Assert.InRange(draws.Count(r => r.type == RewardDataBase.Type.Coin && r.count == 30), 500, 700);
    }

    [Fact]
    public void TheShareBonusComesBackTheNextDay()
    {
        var time = TimeManager.Instance;
        var share = new GameObject("share").AddComponent<PlayerShareScreenShotManager>();
        // A share bonus last taken a day ago can be taken again.
        SaveManager.Instance.SaveString("key_player_ss_share_bonus_get_datetime", time.ToStringForSave(time.Now().AddDays(-1)));
        Assert.True(share.CanGetReward());
    }
}
