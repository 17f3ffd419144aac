/*
 * Tests penguin life over real launches: hatching and growing by age, death by old age or hunger
 * and the egg that follows, pool limits at load, reuse of a dead adult's pooled object, breeding,
 * day and night presentation, and resuming after a short or long absence. Each launch test writes
 * a save, starts the game and advances it with wait commands. It then checks the live penguins and
 * the saved population. LifeRuleTests checks the same age and hunger thresholds directly on
 * PenguinUtil with a fixed DNA.
 */
using System;
using System.Linq;
using System.Threading;
using Backfround;
using CommonBratalia;
using HomeScene;
using UnityEngine;
using Xunit;

public class LifeTests : Launch
{
    static Population Flock => Find<Population>();

    /// <summary>The penguin's creation moved back, as if that much time had passed.</summary>
    static void Age(Penguin pen, double mins)
    {
        // The saved creation string and the private timeCreated field are set to the same instant,
        // so the data and the live object agree on the new age.
        var created = TimeManager.Instance.Now().AddMinutes(-mins);
        pen.OwnData.CreatedTimeStr = TimeManager.Instance.ToStringForSave(created);
        SetField(pen, "timeCreated", created);
    }

    /// <summary>
    /// Single throws when no penguin or several have this name, so a test stops at the lookup
    /// instead of acting on the wrong penguin.
    /// </summary>
    static Penguin Named(string name) => Flock.PenguinList.Single(p => p.OwnData.Name == name);

    [Fact]
    public void AnEggHatchesWhenItsAgePassesTheDurationAndGainsALevel()
    {
        // The DNA from Save.Flock has a 10-minute first duration, as LifeRuleTests shows for the
        // same argument. An age 2.5 seconds short of that keeps it an egg through the first
        // 8-second wait.
        Save.Flock(1, agedMins: 10 - 2.5 / 60, mealMinsAgo: 10);
        Start();
        Run("wait 8\n");
        Assert.Equal(PoolDefine.PooledObjType.Penguin01, Flock.PenguinList.Single().MyType);
        // A 4-second real sleep plus another wait carries the egg past its hatch time. It then
        // shows as the second form at level 2, and the level is also in the saved level table.
        Thread.Sleep(4000);
        Run("wait 4\n");
        Assert.Equal(PoolDefine.PooledObjType.Penguin02, Flock.PenguinList.Single().MyType);
        Assert.Equal(2, Flock.PenguinList.Single().Lv);
        Assert.Contains("\"lv\":2", SaveManager.Instance.LoadString("key_population_lv_table"));
    }

    [Fact]
    public void APenguinPastItsLifeSpanComesBackAsAnEggWithItsName()
    {
        // The DNA's life span is 100000 minutes, and 7300 more puts the penguin past it. On load
        // it dies, leaving a DeadPen and an egg named "Pen". After 15 more seconds a fresh egg
        // named Pen0 exists, saved with a creation time under a minute old.
        Save.Flock(1, agedMins: 100000 + 7300, mealMinsAgo: 10);
        Start();
        Run("wait 8\n");
        Assert.Equal(new[] { "Pen" }, Flock.PenguinList.Select(p => p.OwnData.Name));
        Assert.NotNull(Find<DeadPen>());
        Run("wait 15\n");
        var reborn = Flock.PenguinList.Single(p => p.OwnData.Name == "Pen0");
        Assert.Equal(PoolDefine.PooledObjType.Penguin01, reborn.MyType);
        Assert.Contains(SavedFlock(), p => p.Name == "Pen0" && TimeManager.Instance.DiffMinutes(TimeManager.Instance.ToDateTime(p.CreatedTimeStr)) < 1);
    }

    [Fact]
    public void APenguinUnfedForOverSevenDaysLeavesAGhostAndARareEggComes()
    {
        // Both penguins last ate 8 days ago, beyond the hunger limit checked in LifeRuleTests.
        // Neither Pen0 nor Pen1 stays in the save, and the only penguin left, live and saved, is
        // one egg that is still alone 15 seconds later.
        Save.Flock(2, agedMins: 90, mealMinsAgo: 8 * 24 * 60);
        Start();
        Run("wait 8\n");
        Assert.NotNull(Find<DeadPen>());
        Assert.DoesNotContain(SavedFlock(), p => p.Name.StartsWith("Pen") && p.Name != "Pen");
        Assert.Equal(PoolDefine.PooledObjType.Penguin01, Flock.PenguinList.Single().MyType);
        Assert.Single(SavedFlock());
        Run("wait 15\n");
        Assert.Single(Flock.PenguinList);
    }

    [Fact]
    public void APenguinWithNoFreeObjectAtLoadStaysInTheSave()
    {
        Save.Flock(3, agedMins: 90, mealMinsAgo: 10);
        Start();
        while (Find<PoolManager>() == null) StandIn.Frame();
        foreach (var setting in (System.Collections.Generic.List<PoolManager.PoolSetting>)Field(Find<PoolManager>(), "poolSettings"))
            if (setting.pooledObjType == PoolDefine.PooledObjType.Penguin03) setting.countMax = 2;
        Run("wait 8\n");
        Assert.Equal(2, Flock.PenguinCount);
        Assert.Equal(3, SavedFlock().Length);
    }

    [Fact]
    public void ADeadAdultsObjectServesTheNextAdultAfreshAndItsPartnerLetsGo()
    {
        // Three 30-minute penguins are in the second form. Pen0 is placed 2 units from Pen2 and
        // the two are made partners, then both are aged to 61 minutes, past the 60-minute adult
        // threshold. Up to 300 one-second waits run until Pen2's behaviour targets Pen0.
        Save.Flock(3, agedMins: 30, mealMinsAgo: 60);
        Start();
        Run("wait 8\n");
        Named("Pen0").transform.position = Named("Pen2").transform.position + Vector3.right * 2;
        Named("Pen0").OwnData.PartnerId = 2;
        Named("Pen2").OwnData.PartnerId = 0;
        Age(Named("Pen0"), 61);
        Age(Named("Pen2"), 61);
        Run("wait 4\n");
        var dying = Named("Pen0");
        var partner = Named("Pen2").GetComponentInChildren<PenguinBehavior>();
        for (int i = 0; i < 300 && (Transform)Field(partner, "partnerPenTran") != dying.transform; i++) Run("wait 1\n");
        Assert.Same(dying.transform, Field(partner, "partnerPenTran"));

        // Pen0 is then aged past its life span and its object goes inactive. The old behaviour's
        // stomach, fill point and scale are changed so the next checks can tell whether a reuse
        // resets them. Aging Pen1 to adult hands it that same object, as Assert.Same shows.
        var old = dying.GetComponentInChildren<PenguinBehavior>();
        Age(dying, 100001);
        Run("wait 4\n");
        Assert.False(dying.gameObject.activeSelf);
        ((System.Collections.Generic.List<bool>)Field(old, "stomachList")).AddRange(new[] { true, false });
        SetField(old, "fillPoint", 8);
        old.transform.localScale = new Vector3(1, 0.8f, 1);

        Age(Named("Pen1"), 61);
        Run("wait 4\n");
        var grown = Named("Pen1");
        Assert.Same(dying, grown);
        var behavior = grown.GetComponentInChildren<PenguinBehavior>();
        // The reused behaviour must start clean: RPursue 4.4, an empty stomach, fill point 0 and
        // unit scale. Pen2 must also drop the reused object as its partner target within 300
        // one-second waits.
        Assert.Equal(4.4f, (float)Field(behavior, "RPursue"), 3);
        Assert.Empty((System.Collections.Generic.List<bool>)Field(behavior, "stomachList"));
        Assert.Equal(0, (int)Field(behavior, "fillPoint"));
        Assert.Equal(Vector3.one, (Vector3)Field(behavior, "myScale"));
        for (int i = 0; i < 300 && (Transform)Field(partner, "partnerPenTran") == grown.transform; i++) Run("wait 1\n");
        Assert.NotSame(grown.transform, Field(partner, "partnerPenTran"));
    }

    [Fact]
    public void ThePenguinsLiveTogetherAndBreedAChild()
    {
        Save.Flock(4, agedMins: 90, mealMinsAgo: 10);
        // The random seed is fixed before Start so the breeding run repeats. Up to 30 extra
        // 10-second waits run until the breeding log line appears. The child must then be an egg
        // with the fixed child name, both live and saved, and no exception may have been logged.
        UnityEngine.Random.InitState(1);
        Start();
        var log = Run("wait 8\n");
        for (int i = 0; i < 30 && !log.Contains("生殖。"); i++) log += Run("wait 10\n");
        Assert.DoesNotContain("Exception", log);
        Assert.Contains(Flock.PenguinList, p => p.OwnData.Name == "次世代ペンギン" && p.MyType == PoolDefine.PooledObjType.Penguin01);
        Assert.Contains(SavedFlock(), p => p.Name == "次世代ペンギン");
    }

    [Fact]
    public void DayAndNightSetTheMusicTheLightAndTheBackground()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 8\n");
        // The expected values follow whichever phase OneDayTimeManager reports, so the test holds
        // by day or by night. Day expects light intensity 0.66, the day BGM and a gradient top red
        // of 0.6; night expects 0.466, the night BGM and 0.05. Either way the BGM must be playing
        // and looping.
        bool day = OneDayTimeManager.Instance.IsDay();
        Assert.Equal(day ? 0.66f : 0.466f, LightManager.Instance.GetLight().intensity);
        var bgm = GameObject.Find("BgmUnits").GetComponent<AudioSource>();
        Assert.Equal(day ? SoundBgmDefine.DayBgm : SoundBgmDefine.NightBgm, bgm.clip.name);
        Assert.True(bgm.isPlaying && bgm.loop);
        var gradient = Find<Coffee.UIEffects.GradientColor>();
        Assert.Equal(day ? 0.6f : 0.05f, gradient.colorTop.r, 3);
    }

    [Fact]
    public void AShortResumeAddsDroppingsAndALongOneStartsAgain()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, lastLoginMinsAgo: 60);
        Start();
        var log = "";
        while (Find<HomeManager>() == null) StandIn.Frame();
        while (true)
        {
            log += Run("pause\n");
            if (Flock.PenguinCount > 0) break;
            log += Run("resume\n");
        }
        Assert.DoesNotContain("Exception", log);
        Run("wait 8\n");
        var time = TimeManager.Instance;
        // After 30.5 minutes away, a resume keeps the home scene, raises the login count to 3 and
        // resets the minutes since the last login to 0.
        SaveManager.Instance.SaveString("key_player_last_login_datetime", time.ToStringForSave(time.Now().AddMinutes(-30.5)));
        Run("pause\nresume\n");
        Assert.NotNull(Find<HomeManager>());
        Assert.Equal(3, SaveManager.Instance.LoadInt("key_player_login_count", 0));
        Assert.Equal(0, Common.PlayerLoginDateTimeManager.Instance.MinsFromLastLogin());
        Assert.True(Button("footerButtons[1]").interactable);

        // After 31 minutes away, a resume goes back to the logo scene. The home scene returns
        // after 10 seconds with a login count of 4.
        SaveManager.Instance.SaveString("key_player_last_login_datetime", time.ToStringForSave(time.Now().AddMinutes(-31)));
        Run("pause\nresume\nwait 0.1\n");
        Assert.NotNull(Find<LogoScene.LogoManager>());
        Assert.Null(Find<HomeManager>());
        Run("wait 10\n");
        Assert.NotNull(Find<HomeManager>());
        Assert.Equal(4, SaveManager.Instance.LoadInt("key_player_login_count", 0));
    }
}

public class LifeRuleTests : Fresh
{
    static readonly PenguinUtil util = new GameObject("util").AddComponent<PenguinUtil>();
    static readonly PenguinDnaElement dna = new PenguinDnaElement(Color.white, Color.white, Color.white, PenguinDnaSetting.ShaderType.Standard, 1f,
        Product.ProductType.Blue, 1, Penguin.HiddenType.Normal, 10, 60, 600);
    static DateTime Ago(double mins) => DateTime.Now.AddMinutes(-mins);

    [Fact]
    public void FormsAndDeathFollowTheDnaDurations()
    {
        // This DNA uses durations of 10, 60 and 600 minutes: under 10 minutes is an egg, 10 to 60
        // the second form, over 60 the third, and past 600 death. The first form's change time is
        // 10 minutes as 600 seconds, and the third form's is 600 minutes as 36000 seconds.
        Assert.Equal(PoolDefine.PooledObjType.Penguin01, util.GetPenguinType(Ago(9.9), dna));
        Assert.Equal(PoolDefine.PooledObjType.Penguin02, util.GetPenguinType(Ago(10.1), dna));
        Assert.Equal(PoolDefine.PooledObjType.Penguin03, util.GetPenguinType(Ago(60.1), dna));
        Assert.Equal(600f, util.GetChangeFormDurSec(PoolDefine.PooledObjType.Penguin01, dna));
        Assert.Equal(36000f, util.GetChangeFormDurSec(PoolDefine.PooledObjType.Penguin03, dna));
        Assert.False(util.IsDeath(Ago(599.9), dna));
        Assert.True(util.IsDeath(Ago(600.1), dna));
    }

    [Fact]
    public void HungerKillsOnlyAfterMoreThanSevenDays()
    {
        // A penguin unfed for 7 days and 30 minutes is alive, while 8 days and 1 minute kills it.
        Assert.False(util.IsDeathByHungry(Ago(7 * 24 * 60 + 30)));
        Assert.True(util.IsDeathByHungry(Ago(8 * 24 * 60 + 1)));
    }
}
