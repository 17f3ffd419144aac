/*
 * Drives the home scene through scripted input (wait, press, drag) to check the item shop, the
 * item box and placing bought equipment, reading results from scene text components and the saved
 * item list. Each scene test seeds a save with Save.Flock, calls Start and lets the scene settle
 * with "wait 8" before using the footer buttons. Calling Start a second time on the same save
 * checks what survives a relaunch. The helpers find objects by name, so the tests depend on scene
 * names such as ShopScrollNode_N and buyButton. One test builds a furniture piece directly and
 * sets its fields by name.
 */
using System.Linq;
using CommonBratalia;
using HomeScene;
using ItemSlotScene;
using TMPro;
using UnityEngine;
using Xunit;

public class ShopTests : Launch
{
    /// <summary>
    /// GameObject.Find only returns active objects, so reading text from a hidden or absent object
    /// throws here instead of returning a value.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;
    /// <summary>
    /// Node N is the object named ShopScrollNode_N, and part may be a slash path such as
    /// "iconCover/txtCoverMessage" because Transform.Find accepts paths.
    /// </summary>
    static string NodeText(int node, string part) => GameObject.Find("ShopScrollNode_" + node).transform.Find(part).GetComponent<TMP_Text>().text;
    /// <summary>
    /// Reads only the button's interactable flag and does not press it.
    /// </summary>
    static bool Buyable(int node) => GameObject.Find("ShopScrollNode_" + node).transform.Find("buyButton").GetComponent<UnityEngine.UI.Button>().interactable;
    /// <summary>
    /// Parses the JSON stored under key_item_list, so it reflects what has been saved rather than
    /// what is in memory.
    /// </summary>
    static ItemData[] Owned() => JsonUtility.FromJson<ItemListData>(SaveManager.Instance.LoadString("key_item_list")).ItemDatas;

    [Fact]
    public void BuyingPaysAddsTheItemAndShowsIt()
    {
        // With 70 coins, some shop items are affordable and others are not, which is what the
        // buyable checks below rely on.
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, coins: 70);
        Start();
        Run("wait 8\n");
        // Run's output reports a press on a button that is not interactable; footerButtons[3]
        // starts locked here.
        Assert.Contains("footerButtons[3] is not interactable", Run("press footerButtons[3]\n"));
        Run("press footerButtons[2]\n");
        Assert.Equal("Cap", NodeText(0, "txtItemName"));
        Assert.True(Buyable(0));
        Assert.True(Buyable(1));
        Assert.False(Buyable(2));

        Run("press ShopScrollNode_1/buyButton\nwait 0.5\n");
        Assert.Equal(new[] { 2 }, Owned().Select(i => i.No));
        // 70 coins minus the straw hat's price leaves 10, so node 1 costs 60.
        Assert.Equal(10, SaveManager.Instance.LoadInt("key_normal_money", 0));
        Assert.True(Shows("GET!!") && Shows("Straw hat"));
        Run("wait 4\npress footerButtons[2]\n");
        // With 10 coins left, node 0 (Cap) is no longer buyable.
        Assert.False(Buyable(0));

        // The query is deferred, so the eight 6-second waits run only when Count() enumerates it
        // on the next line.
        var tips = Enumerable.Range(0, 8).Select(_ => { Run("wait 6\n"); return Text("textTips"); }).Distinct();
        Assert.True(tips.Count() > 1);
        Run("press tutoButton\n");
        Assert.True(Shows("confirmButton"));
        Run("press confirmButton\npress backButton\n");
        Assert.True(Shows("footerButtons[3]"));
        Assert.False(Shows("ShopScrollNode_0"));
    }

    [Fact]
    public void LimitedItemsFollowTheirDatesAndADragScrollsTheListBothWays()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, coins: 200);
        Start();
        Run("wait 8\npress footerButtons[2]\nwait 1\n");
        // Before any scrolling, node 5 is covered with "sold out" and cannot be bought.
        Assert.Equal("sold\nout", NodeText(5, "iconCover/txtCoverMessage"));
        Assert.False(Buyable(5));

        // The 1.1-second wait lets the list settle after the drag, and the following checks read
        // the first two nodes in their new state.
        Run("drag ScrollRect 0 700\nwait 1.1\n");
        Assert.Equal("Winter cap", NodeText(0, "txtItemName"));
        Assert.True(Buyable(0));
        Assert.False(GameObject.Find("ShopScrollNode_0").transform.Find("iconCover").gameObject.activeSelf);
        // The countdown reads as days, then two-digit hours and minutes.
        Assert.Matches(@"^\d+d \d\dh \d\dm$", NodeText(0, "timeLimitGroup/txtTimeLimit"));
        Assert.Equal("Snow rug", NodeText(1, "txtItemName"));
        Assert.Equal("coming\nsoon", NodeText(1, "iconCover/txtCoverMessage"));
        Assert.False(Buyable(1));

        // Dragging the same distance back shows Cap at node 0 again.
        Run("drag ScrollRect 0 -700\n");
        Assert.Equal("Cap", NodeText(0, "txtItemName"));
    }

    [Fact]
    public void AHatStaysOnTheChosenPenguinAcrossLaunches()
    {
        // Two penguins make nextPenButton pick a penguin other than the default.
        Save.Flock(2, agedMins: 20, mealMinsAgo: 10, coins: 200);
        Start();
        Run("wait 8\npress footerButtons[2]\npress ShopScrollNode_0/buyButton\nwait 4\npress footerButtons[3]\n");
        // The slot's mark stays hidden until the item is equipped.
        Assert.False(GameObject.Find("slot0").transform.Find("mark").gameObject.activeSelf);
        Run("press slot0\npress nextPenButton\npress decideButton\n");
        var item = Owned().Single();
        Assert.Equal((int)ItemDataManager.State.Equip, item.State);
        // The penguin is looked up by the penId saved on the item.
        var pen = Find<Population>().SelectPen(item.penId);
        Assert.NotNull(pen.GetHatToRemove());

        Start();
        Run("wait 8\n");
        pen = Find<Population>().SelectPen(item.penId);
        // item holds data read before the relaunch, so this checks that the restored penguin keeps
        // the same item id.
        Assert.Equal(item.Id, pen.OwnData.ItemId);
        Assert.NotNull(pen.GetComponentInChildren<Hat>());
        Run("press footerButtons[3]\n");
        Assert.True(GameObject.Find("slot0").transform.Find("mark").gameObject.activeSelf);
    }

    [Fact]
    public void FurnitureIsMovedTurnedAndDecidedOnlyWhereItFitsThenRestored()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, coins: 200);
        // Seeding Random makes the run repeatable.
        Random.InitState(3);
        Start();
        Run("wait 8\npress footerButtons[2]\npress ShopScrollNode_2/buyButton\nwait 4\npress footerButtons[3]\npress slot0\n");
        var pen = Find<Population>().PenguinList.Single();
        // The penguin is moved away so that it does not block placement.
        pen.transform.position = new Vector3(-10, 0, 10);
        Run("drag Field 550 0\nwait 0.5\n");
        Assert.Equal(22f, Find<Equipment.Furniture>().transform.position.x, 2);
        Assert.False(Button("decideButton").interactable);
        Run("drag Field -150 -250\nwait 0.5\n");
        Assert.True(Button("decideButton").interactable);
        // Putting the penguin where the furniture now sits disables decide, so penguins count as
        // obstacles too.
        pen.transform.position = new Vector3(16, 0, -10);
        Run("wait 0.5\n");
        Assert.False(Button("decideButton").interactable);
        pen.transform.position = new Vector3(-10, 0, 10);
        // Two right turns are saved as a yRot of 330.
        Run("wait 0.5\npress rightRotButton\npress rightRotButton\npress decideButton\n");
        var saved = Owned().Single();
        Assert.Equal(16f, saved.px, 3);
        Assert.Equal(-10f, saved.pz, 3);
        Assert.Equal(330f, saved.yRot, 1);

        Start();
        Run("wait 8\n");
        var furniture = Find<Equipment.Furniture>();
        Assert.True((furniture.transform.position - new Vector3(16, 0, -10)).magnitude < 0.01f);
        Assert.Equal(330f, furniture.transform.eulerAngles.y, 1);

        // Pressing the slot of placed furniture removes it and returns the item to Stock.
        Run("press footerButtons[3]\npress slot0\nwait 0.1\n");
        Assert.Null(Find<Equipment.Furniture>());
        Assert.Equal((int)ItemDataManager.State.Stock, Owned().Single().State);
    }

    [Fact]
    public void ASnowmanIsRefusedWhereItsHeadAloneOverlapsAnotherPiece()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, coins: 200);
        Start();
        Run("wait 8\npress footerButtons[2]\npress ShopScrollNode_3/buyButton\nwait 4\npress footerButtons[3]\npress slot0\n");
        Find<Population>().PenguinList.Single().transform.position = new Vector3(-10, 0, 10);
        // A 1x1x1 box on the Furniture layer at a height of 3.3.
        var above = new GameObject("above", typeof(BoxCollider)) { layer = (int)HomeSetting.ObjectLayer.Furniture };
        above.transform.position = new Vector3(0, 3.3f, 0);
        above.GetComponent<BoxCollider>().size = Vector3.one;
        Run("wait 0.5\n");
        Assert.IsType<Equipment.ComplexFurniture>(Find<Equipment.Furniture>());
        Assert.False(Button("decideButton").interactable);
        // Dragging 250 to the side moves the snowman clear of the box.
        Run("drag Field 250 0\nwait 0.5\n");
        Assert.True(Button("decideButton").interactable);
    }

    [Fact]
    public void ACapsulePieceIsCheckedAtItsScaledSizeAndNotAgainstItself()
    {
        var piece = new GameObject("piece", typeof(MeshRenderer));
        // With Unity's default capsule (radius 0.5, height 2) doubled by this scale, the piece
        // spans x from -1 to 1 and y from -2 to 2.
        piece.transform.localScale = Vector3.one * 2;
        var col = new GameObject("colTran", typeof(CapsuleCollider)) { layer = (int)HomeSetting.ObjectLayer.Furniture };
        col.transform.SetParent(piece.transform, false);
        var furniture = piece.AddComponent<Equipment.Furniture>();
        // SetField assigns each field by name.
        foreach (var (field, value) in new (string, object)[] { ("colTran", col.transform), ("capsuleCollider", col.GetComponent<CapsuleCollider>()), ("mRenderer", piece.GetComponent<MeshRenderer>()) })
            SetField(furniture, field, value);
        furniture.Init(1);
        furniture.PickUp();
        // With no other collider present, the piece must not report a hit on its own capsule.
        Assert.False(furniture.CheckCollision());
        var other = new GameObject("other", typeof(BoxCollider)) { layer = (int)HomeSetting.ObjectLayer.Furniture };
        // The box spans y from 2.1 to 3.1, just above the scaled capsule's top at 2.
        other.transform.position = new Vector3(0, 2.6f, 0);
        Assert.False(furniture.CheckCollision());
        // The box's near face at x 0.9 lies inside the scaled radius of 1 but outside an unscaled
        // 0.5.
        other.transform.position = new Vector3(1.4f, 0, 0);
        Assert.True(furniture.CheckCollision());
    }

    [Fact]
    public void CancelPutsThingsBack()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10, coins: 200);
        Start();
        Run("wait 8\npress footerButtons[2]\npress ShopScrollNode_4/buyButton\nwait 4\npress footerButtons[3]\npress slot0\n");
        Assert.NotNull(Find<Equipment.Carpet>());
        // Cancel removes the carpet, sets the item back to Stock and returns to the home footer.
        Run("press cancelButton\nwait 0.1\n");
        Assert.Null(Find<Equipment.Carpet>());
        Assert.Equal((int)ItemDataManager.State.Stock, Owned().Single().State);
        Assert.True(Shows("footerButtons[0]"));
    }

    [Fact]
    public void TheBoxShowsTwelveItemsAPage()
    {
        Save.Flock(1, agedMins: 20, mealMinsAgo: 10);
        ItemDataListManager.Instance.LoadItemDataList();
        // Thirteen items are added to the list before Start, one more than a page holds.
        for (int i = 0; i < 13; i++) ItemDataListManager.Instance.AddItemData(new ItemData { No = 1, Id = i, State = 0 });
        Start();
        Run("wait 8\npress footerButtons[3]\n");
        // slot11 on page 1 means twelve slots are filled there.
        Assert.True(Shows("slot11") && Shows("1/2"));
        Run("press nextPageButton\n");
        Assert.True(Shows("slot0") && Shows("2/2"));
        // Page 2 holds only the thirteenth item, so slot1 does not exist.
        Assert.Null(GameObject.Find("slot1"));
        Assert.False(Button("nextPageButton").interactable);
        Run("press boxBackButton\n");
        Assert.True(Shows("footerButtons[0]"));
    }
}
