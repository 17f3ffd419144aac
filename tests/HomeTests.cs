/*
 * Tests of the home scene, driven by seeded saves and scripted input. Most tests seed a flock
 * through Save.Flock with ages, last meal, coins or time away. They then call Start and feed Run a
 * script of waits, button presses, taps and finger holds. The checks cover pooled objects, money,
 * button states, the camera and the saved preferences file. HomeRuleTests checks what is put out
 * for each band of time away, and what held fingers and double taps do.
 */
using System.Linq;
using CommonBratalia;
using HomeScene;
using UnityEngine;
using Xunit;

public class HomeTests : Launch
{
    /// <summary>
    /// The stored string loses its first two characters before int.Parse, so the rest must be a
    /// bare integer. A missing file or key throws. Reading the file rather than MoneyManager shows
    /// what has actually been written.
    /// </summary>
    static int Saved(string key) => int.Parse(System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(
        System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json"))).RootElement.GetProperty(key).GetString().Substring(2));

    static Penguin Pen => Find<Population>().PenguinList[0];
    static PenguinBehavior Behavior => Pen.GetComponentInChildren<PenguinBehavior>();

    [Fact]
    public void AMealIsPaidAboveFiftyCoinsAndEatenByAHungryPenguin()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 120, coins: 52);
        // Reseeds so this test's random draws repeat on each run.
        Random.InitState(7);
        Start();
        Run("wait 10\npress footerButtons[0]\nwait 1\n");
        Assert.Equal(51, Common.MoneyManager.Instance.CurrNormalMoney.Value);
        // The first paid meal shows in memory as 51 while the file still holds 52. After the next
        // press the file has 51 and memory has 50, so the saved value trails one meal behind.
        Assert.Equal(52, Saved("key_normal_money"));
        Run("wait 3\npress footerButtons[0]\n");
        Assert.Equal(51, Saved("key_normal_money"));
        Assert.Equal(50, Common.MoneyManager.Instance.CurrNormalMoney.Value);
        Run("press footerButtons[0]\n");
        Assert.Equal(50, Common.MoneyManager.Instance.CurrNormalMoney.Value);

        for (int i = 0; i < 6; i++) Run("press footerButtons[0]\nwait 8\n");
        Run("wait 30\n");

        // Six more presses 8 seconds apart plus 30 seconds must leave at most five meals out and
        // at least one product or dropping active. The saved last meal time must also be under two
        // minutes old.
        Assert.True(Active("MealPool").Length <= 5);
        Assert.NotEmpty(Active("ProductPool").Concat(Active("ProductSmallPool")).Concat(Active("UnchiPool")));
        var saved = SavedFlock()[0];
        Assert.True(TimeManager.Instance.DiffMinutes(TimeManager.Instance.ToDateTime(saved.MealGetTimeStr)) < 2);
    }

    [Fact]
    public void AfterAnAbsenceDroppingsAreWashedAndProductsCollected()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, coins: 20, lastLoginMinsAgo: 120);
        Start();
        Run("wait 10\n");
        // One penguin away 120 minutes gives two droppings, one product and at least 20 small
        // products. That is half the droppings and products of the two-penguin 60-minute row
        // below.
        Assert.Equal(2, Active("UnchiPool").Length);
        Assert.Single(Active("ProductPool"));
        Assert.True(Active("ProductSmallPool").Length >= 20);
        Assert.True(Button("footerButtons[1]").interactable);

        Run("press footerButtons[1]\nwait 2\n");
        Assert.Empty(Active("UnchiPool"));
        Assert.False(Button("footerButtons[1]").interactable);
        UnchiManager.Instance.CreateUnchi(Unchi.UnchiType.Normal, Pen.transform, Vector3.forward);
        Assert.True(Button("footerButtons[1]").interactable);

        Run("tap Product(Clone)\nwait 2\n");
        Assert.Empty(Active("ProductPool"));
        Assert.Equal(21, Saved("key_normal_money"));
    }

    [Fact]
    public void EveryCollectedCoinIsSavedAfterABigOneCutTheWait()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 10\n");
        var mouth = new GameObject("mouth").transform;
        foreach (var (type, x) in new[] { (Product.ProductType.Blue, -6f), (Product.ProductType.Purple, 0f), (Product.ProductType.Blue, 6f) })
        {
            mouth.position = new Vector3(x, 1, 0);
            ProductManager.Instance.CreateProduct(type, mouth, Vector3.zero);
        }
        Run("wait 2\n");
        // Sorting by x names them Blue, Purple, Blue, assuming they keep their order while
        // settling, so the purple one is tapped between the two blue ones.
        var products = Active("ProductPool").OrderBy(p => p.transform.position.x).ToArray();
        for (int i = 0; i < 3; i++) products[i].name = "product" + i;
        Run("tap product0\ntap product1\ntap product2\nwait 2\n");
        Assert.Equal(31, Common.MoneyManager.Instance.CurrNormalMoney.Value);
        Assert.Equal(31, Saved("key_normal_money"));
    }

    class LongPressWatch : TouchManager
    {
        public int presses;
        protected override void OnLongTouchBegin(Vector3 touchPos) => presses++;
    }

    [Fact]
    public void AFingerThatKeepsMovingMakesNoLongPress()
    {
        var watch = new GameObject("touch").AddComponent<LongPressWatch>();
        Input.Feed(Vector2.zero, TouchPhase.Began);
        // The finger moves 10 units on each fed move, 600 in all, so it never rests; no long press
        // may begin within the 1.1 seconds run.
        for (int i = 1; i <= 60; i++) Input.Feed(new Vector2(10 * i, 0), TouchPhase.Moved);
        StandIn.Run(1.1f);
        Assert.Equal(0, watch.presses);
    }

    [Fact]
    public void TouchesBounceZoomAndAttract()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 10\ntap Penguin02(Clone)\n");
        Assert.Equal(PenguinBehavior.BehaviorType.TouchBound, Behavior.CurBehaviorType);

        Run("wait 3\ntap Penguin02(Clone)\ntap Penguin02(Clone)\nwait 3\n");
        Assert.True(Shows("zoomOutButton") && Shows("penNameEditButton") && Shows("cameraButton") && Shows("nameDispTypeChangeButton"));
        var zoomed = Camera.main.transform.position;
        // Zoomed in, the camera sits near the offset (0, 21, -36) from the penguin; zooming out
        // puts it back near that point from the origin.
        Assert.True((zoomed - Pen.transform.position - new Vector3(0, 21, -36)).magnitude < 1f);

        Run("press zoomOutButton\nwait 3\n");
        Assert.False(Shows("zoomOutButton"));
        Assert.True((Camera.main.transform.position - new Vector3(0, 21, -36)).magnitude < 1f);

        Pen.transform.position = new Vector3(10, 0, 0);
        // With the penguin moved to (10, 0, 0), holding the field 8 seconds must put the attractor
        // at height 2 and bring the penguin within 5 units of it across the ground.
        Run("hold Field 8\n");
        var attractor = Find<Attractor>().transform.position;
        Assert.Equal(2f, attractor.y, 3);
        var xz = new Vector3(attractor.x, 0, attractor.z);
        Assert.True((new Vector3(Pen.transform.position.x, 0, Pen.transform.position.z) - xz).magnitude < 5f);
    }
}

public class HomeRuleTests : Launch
{
    static int Count(string pool) => Active(pool).Length;

    [Fact]
    public void DroppingsAndProductsFollowTheAbsenceBands()
    {
        Save.Flock(2, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 10\n");
        var time = TimeManager.Instance;
        // Rows give minutes away, then droppings, products and small products added, where -1
        // means 0 to 2 products. For example, 60 minutes gives 4, 2 and 20, the same holds until
        // 1439, and 1440 gives 6, 4 and 30.
        foreach (var (mins, unchi, products, small) in new[] { (14, 0, 0, 0), (15, 2, -1, 0), (59, 2, -1, 10), (60, 4, 2, 20), (1439, 4, 2, 20), (1440, 6, 4, 30) })
        {
            // Places each login one second beyond the stated minutes, so a value such as 15 lands
            // on the far side of its band edge.
            SaveManager.Instance.SaveString("key_player_last_login_datetime", time.ToStringForSave(time.Now().AddMinutes(-mins).AddSeconds(-1)));
            foreach (var pool in new[] { "UnchiPool", "ProductPool", "ProductSmallPool" })
                foreach (Transform t in GameObject.Find(pool).transform) t.gameObject.SetActive(false);
            int u = Count("UnchiPool"), p = Count("ProductPool"), s = Count("ProductSmallPool");
            UnchiManager.Instance.RandomPut(2);
            ProductManager.Instance.RandomPut(Find<Population>());
            Assert.Equal(unchi, Count("UnchiPool") - u);
            if (products >= 0) Assert.Equal(products, Count("ProductPool") - p);
            else Assert.InRange(Count("ProductPool") - p, 0, 2);
            Assert.Equal(small, Count("ProductSmallPool") - s);
        }
    }

    [Fact]
    public void WhileAFingerIsHeldPenguinsGoToItRatherThanMate()
    {
        Save.Flock(2, agedMins: 90, mealMinsAgo: 10);
        Start();
        Run("wait 10\n");
        var pens = Find<Population>().PenguinList;
        for (int i = 0; i < 2; i++)
        {
            pens[i].transform.position = new Vector3(10, 0, 10 * i);
            // A reproduction rate of 1 invites mating, yet with the finger held both penguins must
            // end near the attractor and the count must stay at two.
            SetField(pens[i].GetComponentInChildren<PenguinBehavior>(), "rateReproduction", 1f);
        }
        Run("hold Field 8\n");
        var attractor = Find<Attractor>().transform.position;
        Assert.Equal(2, pens.Count);
        Assert.All(pens, pen => Assert.True((pen.transform.position - new Vector3(attractor.x, pen.transform.position.y, attractor.z)).magnitude < 5f));
    }

    [Fact]
    public void ADoubleTapOnTheFieldZoomsBackHome()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        Start();
        Run("wait 10\ntap Penguin02(Clone)\ntap Penguin02(Clone)\nwait 3\n");
        Assert.True(Shows("zoomOutButton"));
        Run("tap Field\ntap Field\nwait 3\n");
        Assert.False(Shows("zoomOutButton"));
    }
}
