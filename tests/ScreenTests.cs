/*
 * Tests screens through launches: typing and showing a penguin's name, the name label modes, the
 * event banner and its date window, the credits, and the tutorial with a language change. Shown UI
 * is checked through Shows against lines made of an object name or path, a colon and the text.
 * Saved values are checked through the save manager.
 */
using System.IO;
using System.Linq;
using CommonBratalia;
using HomeScene;
using UnityEngine;
using Xunit;

public class ScreenTests : Launch
{
    /// <summary>
    /// The name is read from the save, so an edit counts only once it has been stored.
    /// </summary>
    static PenguinData SavedPen() => SavedFlock()[0];

    [Fact]
    public void ANameIsTypedSavedAndShownOnTheLabel()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 8\ntap Penguin02(Clone)\ntap Penguin02(Clone)\nwait 3\npress penNameEditButton\n");
        Assert.True(Shows("input GlobalTextEditDialog/canvas/inputField: Pen0"));
        Run("type Penelope the Great\npress textOkButton\n");
        // In English the typed name is cut to 10 characters, "Penelope t". After switching to
        // Japanese the same field keeps 6, so the limit follows the current language.
        Assert.Equal("Penelope t", SavedPen().Name);
        Assert.True(Shows("nameText: Penelope t"));

        IngameTextManager.Instance.ChangeLanguage(IngameTextManager.Language.Japanese);
        Run("press penNameEditButton\ntype ペンギンのペン太郎\npress textOkButton\n");
        Assert.Equal("ペンギンのペ", SavedPen().Name);
    }

    [Fact]
    public void TheNameDisplayButtonCyclesAndIsSaved()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 8\ntap Penguin02(Clone)\ntap Penguin02(Clone)\nwait 3\n");
        // From level only, the presses go to name only, then back to a level display, then to no
        // label. No label disables editing and stores 0; the next press stores 1 and enables
        // editing again.
        Assert.True(Shows("lvText: Lv.1"));
        Run("press nameDispTypeChangeButton\n");
        Assert.True(Shows("nameText: Pen0") && !Shows("lvText"));
        Run("press nameDispTypeChangeButton\n");
        Assert.True(Shows("lvText: Lv.1"));
        Run("press nameDispTypeChangeButton\n");
        Assert.False(Shows("nameText"));
        Assert.False(Button("penNameEditButton").interactable);
        Assert.Equal(0, SaveManager.Instance.LoadInt("key_pen_name_label_display", -1));
        Run("press nameDispTypeChangeButton\n");
        Assert.Equal(1, SaveManager.Instance.LoadInt("key_pen_name_label_display", -1));
        Assert.True(Button("penNameEditButton").interactable);
    }

    [Fact]
    public void TheEventBannerShowsTheItemAndTextWithinItsDates()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 8\npress btnBanner\n");
        // Opening the banner shows the item name and text and hides the footer; btnCover closes it
        // and brings both back.
        Assert.True(Shows("itemNameText: Winter cap") && Shows("contentText: The winter cap is on sale for a limited time!"));
        Assert.False(Shows("footerButtons[0]"));
        Run("press btnCover\n");
        Assert.True(Shows("btnBanner") && Shows("footerButtons[0]"));
    }

    [Fact]
    public void OutsideItsDatesTheEventSceneUnloadsItself()
    {
        // All scene data is copied into the save folder, and only the copied event-notice file is
        // edited. The finally restores the original folder even when an assertion fails, so later
        // tests read the unedited data.
        var folder = Path.Combine(SaveDir, "scenes");
        Directory.CreateDirectory(folder);
        var original = StandIn.DataFolder;
        foreach (var f in Directory.GetFiles(original)) File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
        var file = Path.Combine(folder, "SceneEventNotice.json");
        File.WriteAllText(file, File.ReadAllText(file).Replace("2099", "2021"));
        StandIn.DataFolder = folder;
        try
        {
            Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
            Start();
            Run("wait 8\n");
            // With the edited dates, the event scene is not loaded after launch, and the footer
            // shows.
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName(Common.SceneName.EventNotice).isLoaded);
            Assert.True(Shows("footerButtons[0]"));
        }
        finally { StandIn.DataFolder = original; }
    }

    [Fact]
    public void TheCreditsShowTheVersionOpenTheirPagesAndClose()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 8\npress infoButton\nwait 1\n");
        // The version and title labels are shown, and both link buttons log an OpenURL. backBtn
        // unloads the credit scene and brings the footer back.
        Assert.True(Shows("textVesion: version:1.0.0") && Shows("textTitle: Credits"));
        var log = Run("press websiteButton\npress storeButton\n");
        Assert.Contains("OpenURL: https://example.com/", log);
        Assert.Contains("OpenURL: market://details?id=com.example.penguins", log);
        Run("press backBtn\nwait 1\n");
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName(Common.SceneName.Credit).isLoaded);
        Assert.True(Shows("footerButtons[0]"));
    }

    [Fact]
    public void TheTutorialPagesAndTheLanguageChoice()
    {
        // No save is written, so this launch begins at the tutorial. The next button moves to the
        // second description and a page count of 2 out of the total.
        Start();
        Run("wait 10\n");
        var pages = IngameTextManager.Instance.Tutorial.Descriptions;
        Assert.True(Shows("descriptionText: " + pages[0]));
        Run("press nextButton\n");
        Assert.True(Shows("descriptionText: " + pages[1]) && Shows("pageText: 2/" + pages.Length));

        // Choosing languageButtons[1] stores language 1. The tutorial, the ad dialog, the shop
        // labels and tips, and item 101's name then come from that language's texts.
        Run("press languageButton\nwait 0.1\npress languageButtons[1]\nwait 10\n");
        Assert.Equal(1, SaveManager.Instance.LoadInt("key_setting_language", -1));
        Assert.True(Shows("descriptionText: 来照顾企鹅吧。"));
        Run("press confirmButton\npress adPresentButton\n");
        Assert.True(Shows("mainText: 观看视频领取礼物吗？"));
        Run("press closeButton\npress footerButtons[2]\n");
        Assert.True(Shows("buyLabel: 交換"));
        Assert.Contains(IngameTextManager.Instance.ItemShop.Tips, t => Shows("textTips: " + t));
        Assert.Contains("蝴蝶结", Common.ItemNameTable.Instance.GetName(101));
    }
}
