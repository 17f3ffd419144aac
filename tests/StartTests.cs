/*
 * Checks first and second launches: an empty save gets one penguin and 20 coins and shows the
 * tutorial until confirmed, and a relaunch restores the same penguin and offers the login bonus
 * before the shop can be used.
 */
using System.Linq;
using CommonBratalia;
using HomeScene;
using TutorialScene;
using UnityEngine;
using Xunit;

public class StartTests : Launch
{
    [Fact]
    public void FirstLaunchMakesOnePenguinAndShowsTheTutorialUntilConfirmed()
    {
        Start();
        Run("wait 10\n");

        var flock = SavedFlock();
        Assert.Single(flock);
        Assert.Equal(20, SaveManager.Instance.LoadInt("key_normal_money", 0));
        Assert.Null(Find<Title>());
        Assert.True(Find<TutorialManager>().IsActive());

        Run("press confirmButton\n");

        // Confirming stores key_player_confirm_tutorial, which keeps the tutorial from showing
        // again.
        Assert.True(SaveManager.Instance.LoadBool("key_player_confirm_tutorial", false));
        Assert.False(Shows("confirmButton"));
        Assert.True(Button("footerButtons[0]").interactable);
        Assert.True(Button("footerButtons[2]").interactable);
    }

    [Fact]
    public void SecondLaunchRestoresTheFlockCountsTheLoginAndOffersTheBonusFirst()
    {
        Start();
        Run("wait 10\npress confirmButton\n");
        var first = Find<Population>().PenguinList.Single().OwnData;

        Start();
        Run("wait 10\n");

        var pen = Find<Population>().PenguinList.Single().OwnData;
        // Id, name and creation time must match the penguin from the first launch.
        Assert.Equal((first.Id, first.Name, first.CreatedTimeStr), (pen.Id, pen.Name, pen.CreatedTimeStr));
        Assert.Equal(20, MoneyManagerValue());
        Assert.False(Shows("confirmButton"));
        // After the two Start calls in this test, the saved login count is 3.
        Assert.Equal(3, SaveManager.Instance.LoadInt("key_player_login_count", 0));
        Assert.True(Shows(IngameTextManager.Instance.Dialog.LoginBonus.Main));

        // The shop footer button stays locked while the bonus dialog is shown.
        Assert.Contains("footerButtons[2] is not interactable", Run("press footerButtons[2]\n"));
        Assert.False(Shows("ItemShopManager"));

        Run("press yesButton\nwait 3\n");
        // Accepting the bonus gives 1 rare coin and saves the time it was taken.
        Assert.Equal(1, SaveManager.Instance.LoadInt("key_rare_money", 0));
        Assert.True(SaveManager.Instance.HasKey("key_player_login_bonus_get_datetime"));
    }

    /// <summary>
    /// Reads the live money value rather than the saved key.
    /// </summary>
    static int MoneyManagerValue() => Common.MoneyManager.Instance.CurrNormalMoney.Value;
}
