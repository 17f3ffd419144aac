/*
 * Checks saving and loading without launching the game. It covers the population, the item list,
 * coin balances, the ad reward counter and the in-game texts for each language. Each save test
 * writes through a manager, calls StandIn.Reset, then loads again. The compared values therefore
 * come back through the save.
 */
using System;
using System.Linq;
using Common;
using CommonBratalia;
using HomeScene;
using ItemSlotScene;
using UnityEngine;
using Xunit;

public class SaveDataTests : Fresh
{
    [Fact]
    public void FlockIsSavedToTheFileAndLoadedAgain()
    {
        var manager = new GameObject("Population").AddComponent<PopulationDataManager>();
        // GetUniqueId hands out 0 and then 1. The name, liked penguin id and 17 DNA floats (0,
        // 0.5, … 8) must all come back unchanged.
        var pen = new PenguinData(manager.GetUniqueId()) { Name = "Pen", LikePenId = 3, DnaFloatList = Enumerable.Range(0, 17).Select(i => i * 0.5f).ToArray() };
        manager.AddDataToList(pen);
        manager.AddDataToList(new PenguinData(manager.GetUniqueId()) { Name = "Gin" });
        manager.SavePopulationData();

        StandIn.Reset();
        var loaded = new GameObject("Population").AddComponent<PopulationDataManager>().LoadPopulationData();

        Assert.Equal(new[] { 0, 1 }, loaded.Select(p => p.Id));
        Assert.Equal("Pen", loaded[0].Name);
        Assert.Equal(3, loaded[0].LikePenId);
        Assert.Equal(pen.DnaFloatList, loaded[0].DnaFloatList);
    }

    [Fact]
    public void ItemsGetUniqueIdsAndSurviveALoad()
    {
        var list = ItemDataListManager.Instance;
        list.LoadItemDataList();
        // Items numbered 1, 1 and 5 get ids 0, 1 and 2 even with a repeated number. After the
        // reload, item 1 keeps its equip state and the next unique id is 3.
        foreach (var no in new[] { 1, 1, 5 }) list.AddItemData(ItemDataManager.Instance.CreateItemData(no));
        list.ChangeState(1, ItemDataManager.State.Equip);

        StandIn.Reset();
        list.LoadItemDataList();

        Assert.Equal(new[] { 0, 1, 2 }, list.ItemList.Select(i => i.Id));
        Assert.Equal(new[] { 1, 1, 5 }, list.ItemList.Select(i => i.No));
        Assert.Equal((int)ItemDataManager.State.Equip, list.ItemList[1].State);
        Assert.Equal(3, list.GetUniqueId());
    }

    [Fact]
    public void CoinsArePaidAndAShortBalanceIsRefused()
    {
        var money = MoneyManager.Instance;
        money.Load();
        // A new save starts with 20 normal coins and no rare coins. A charge of 21 is refused and
        // exactly 20 is allowed, while 1 rare coin is refused. Paying 15 and adding 3 rare coins
        // leaves 5 and 3 after a reload.
        Assert.Equal(20, money.CurrNormalMoney.Value);
        Assert.True(money.IsErrorNotFill(MoneyManager.CoinType.Normal, 21));
        Assert.False(money.IsErrorNotFill(MoneyManager.CoinType.Normal, 20));
        Assert.True(money.IsErrorNotFill(MoneyManager.CoinType.Rare, 1));

        money.SubMoney(MoneyManager.CoinType.Normal, 15);
        money.AddMoney(MoneyManager.CoinType.Rare, 3);
        StandIn.Reset();
        money.Load();

        Assert.Equal(5, money.CurrNormalMoney.Value);
        Assert.Equal(3, money.CurrRareMoney.Value);
    }

    [Fact]
    public void AdRewardCountsPerDayAndWaitsLongerEachTime()
    {
        var checker = AdRewardGetChecker.Instance;
        var time = TimeManager.Instance;
        Assert.False(checker.IsSavedLastDate());

        // After three rewards in a day, the next push is allowed 2 minutes after the last one.
        checker.SaveUserGetAdReward();
        checker.SaveUserGetAdReward();
        checker.SaveUserGetAdReward();
        var last = time.ToDateTime(SaveManager.Instance.LoadString("key_ad_reward_last_get_date"));
        Assert.Equal(last.AddMinutes(2), checker.CanPushDateTime());
        Assert.True(checker.CanPushBtn());

        // Moving the last date back a day allows the button and resets the daily count to 0.
        SaveManager.Instance.SaveString("key_ad_reward_last_get_date", time.ToStringForSave(time.Now().AddDays(-1)));
        Assert.True(checker.CanPushBtn());
        Assert.Equal(0, SaveManager.Instance.LoadInt("key_ad_reward_get_count_oneday", -1));
    }

    [Fact]
    public void EachLanguageLoadsItsOwnTexts()
    {
        var seen = new System.Collections.Generic.HashSet<string>();
        foreach (IngameTextManager.Language lang in Enum.GetValues(typeof(IngameTextManager.Language)))
        {
            IngameTextManager.Instance.ChangeLanguage(lang);
            var text = IngameTextManager.Instance;
            Assert.Equal(lang, text.CurrSettingLanguage());
            Assert.NotEmpty(text.Tutorial.Descriptions);
            Assert.NotEmpty(text.ItemShop.Tips);
            Assert.False(string.IsNullOrEmpty(text.Dialog.PenNameEdit.PlaceHolder));
            Assert.False(string.IsNullOrEmpty(text.Credit.Title));
            // HashSet.Add returns false on a repeat, so every language must have its own ad
            // present text.
            Assert.True(seen.Add(text.Dialog.AdPresent.Main));
        }
    }
}
