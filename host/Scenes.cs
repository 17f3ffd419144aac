/*
 * Sets up what each scene and prefab holds, so the game code finds the objects, tags, layers and
 * serialized references it looks up. Register passes StandIn a builder delegate for each SceneName
 * and, through Prefabs, a builder for each prefab name. Each builder creates root GameObjects with
 * the required components, nests named children under them, and uses Wire to set private
 * serialized fields by reflection. The small helpers (Obj, Child, Button, Text, Mat) keep the
 * layouts short. Body, Product, Penguin and Furniture share collider and renderer set-ups among
 * the prefabs.
 */
using System;
using System.Linq;
using System.Reflection;
using Backfround;
using Common;
using CommonBratalia;
using CreditScene;
using Equipment;
using EventNotice;
using HomeScene;
using ItemShopScene;
using ItemSlotScene;
using LanguageSelectScene;
using LogoScene;
using PresentScene;
using TMPro;
using TutorialScene;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the scene files hold: one object per component, with the tag, layer and parts that the
    /// code looks for on it, and the prefabs that the code pools or instantiates. Values come from
    /// src/Scenes/NAME.json; references left empty are filled by the stand-in.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Set on the first Register call, so later calls return at once and no scene or prefab
        /// name is registered twice in the same process.
        /// </summary>
        static bool registered;

        /// <summary>
        /// Scenes that need only a manager get inline lambdas, and the larger layouts use Home,
        /// Shop, EventNotice and Credit. The delegates are only passed here, not called. The
        /// Present object also carries RewardImageBase.
        /// </summary>
        public static void Register()
        {
            if (registered) return;
            registered = true;
            // Runs inside the guard, after the flag is set, so the prefab builders are also
            // registered only once.
            Prefabs();
            StandIn.RegisterScene(SceneName.Logo, () => Obj("LogoManager", typeof(LogoManager)));
            StandIn.RegisterScene(SceneName.Home, Home);
            StandIn.RegisterScene(SceneName.ItemSlot, () => Obj("ItemSlotManager", typeof(ItemSlotManager)));
            StandIn.RegisterScene(SceneName.ItemShop, Shop);
            StandIn.RegisterScene(SceneName.Present, () => Obj("PresentManager", typeof(PresentManager), typeof(RewardImageBase)));
            StandIn.RegisterScene(SceneName.EventNotice, EventNotice);
            StandIn.RegisterScene(SceneName.Credit, Credit);
            StandIn.RegisterScene(SceneName.Tutorial, () => Obj("TutorialManager", typeof(TutorialManager)));
            StandIn.RegisterScene(SceneName.LanguageSelect, () => Obj("LanguageSelectManager", typeof(LanguageSelectManager)));
        }

        /// <summary>
        /// Creates a root-level GameObject with the given components added in order. With no types
        /// it holds only its Transform.
        /// </summary>
        static GameObject Obj(string name, params Type[] types) => new GameObject(name, types);

        /// <summary>
        /// Passing false to SetParent keeps the child's local transform at zero relative to the
        /// parent. Without it, the current world position would be kept instead. Penguin's later
        /// localPosition assignments rely on this.
        /// </summary>
        static GameObject Child(GameObject parent, string name, params Type[] types)
        {
            var go = new GameObject(name, types);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// Returns the new component so callers can set its properties in the same expression.
        /// </summary>
        static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>Sets a serialized reference, as the inspector does.</summary>
        static void Wire(GameObject owner, Type type, string field, object value)
        {
            // Walks up the BaseType chain because GetField with NonPublic does not return private
            // fields declared on a base class. If no class in the chain declares the field, f
            // stays null and the SetValue call throws. The value goes to the first component on
            // owner that is of that type.
            FieldInfo f = null;
            for (var t = type; f == null && t != null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(owner.GetComponent(type), value);
        }

        /// <summary>
        /// A named child that carries a Button. Callers that wire the button pass its Button
        /// component, not the GameObject.
        /// </summary>
        static GameObject Button(GameObject parent, string name) => Child(parent, name, typeof(Button));
        /// <summary>
        /// A named child that carries a TextMeshProUGUI. Its name matches the serialized field it
        /// stands for.
        /// </summary>
        static GameObject Text(GameObject parent, string name) => Child(parent, name, typeof(TextMeshProUGUI));
        /// <summary>
        /// A Standard-shader material named so that renderers sharing a kind (unchi, product,
        /// furniture, rug) can be told apart.
        /// </summary>
        static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

        /// <summary>
        /// The camera carries the MainCamera tag so Camera.main finds it. It sits 60 up and 36 back
        /// and is tilted 30 degrees down toward the field.
        /// </summary>
        static void Home()
        {
            var cam = Obj("HomeCamera", typeof(Camera), typeof(HomeCameraBehavior));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 60, -36);
            cam.transform.rotation = Quaternion.Euler(30, 0, 0);
            // A bare marker at the camera's x and z, but at a height of 21 instead of 60.
            Obj("homePosTran").transform.position = new Vector3(0, 21, -36);
            // The 40 by 1 by 40 box is centred at y -0.5, so its top face lies at y 0.
            var field = Obj("Field", typeof(BoxCollider));
            field.tag = "Field";
            field.transform.position = new Vector3(0, -0.5f, 0);
            field.GetComponent<BoxCollider>().size = new Vector3(40, 1, 40);
            // The much wider BottomPlane, 400 by 1 by 400, sits at y -10, so its top face is at y
            // -9.5, well below the field.
            var bottom = Obj("BottomPlane", typeof(BoxCollider));
            bottom.tag = "BottomPlane";
            bottom.transform.position = new Vector3(0, -10, 0);
            bottom.GetComponent<BoxCollider>().size = new Vector3(400, 1, 400);

            var home = Obj("HomeManager", typeof(HomeManager));
            // HomeManager's debugParentTran gets a RectTransform child of a separate DebugCanvas
            // root. Obj has already added HomeManager, which Wire needs.
            Wire(home, typeof(HomeManager), "debugParentTran", Child(Obj("DebugCanvas"), "debugParentTran", typeof(RectTransform)).transform);
            Obj("PoolManager", typeof(CommonBratalia.PoolManager));
            Obj("Population", typeof(Population), typeof(PopulationDataManager), typeof(PenguinDataManager), typeof(PenguinUtil),
                typeof(PenguinMatPool), typeof(DeadPenManager));
            var ui = Obj("HomeUI", typeof(HomeUI));
            // Each button sits under its own group object, for example infoButton under
            // infoButtonGroup.
            foreach (var b in new[] { "infoButton", "cameraButton", "penNameEditButton", "zoomOutButton", "nameDispTypeChangeButton" })
                Button(Child(ui, b + "Group"), b);
            Obj("MealManager", typeof(MealManager));
            var put = Obj("ItemPutUI", typeof(ItemPutUI));
            var penSelect = Child(put, "penSelectGroup");
            Button(penSelect, "nextPenButton");
            Button(penSelect, "prevPenButton");
            var rotate = Child(put, "rotateGroup");
            Button(rotate, "rightRotButton");
            Button(rotate, "leftRotButton");
            // The Cursor type is qualified because UnityEngine also declares a Cursor.
            // ItemPutManager is created and wired in one expression.
            var cursor = Child(Obj("defaultParent"), "Cursor", typeof(HomeScene.Cursor));
            Wire(Obj("ItemPutManager", typeof(ItemPutManager)), typeof(ItemPutManager), "cursor", cursor.GetComponent<HomeScene.Cursor>());
            Obj("MoneyScore", typeof(MoneyScore));
            Obj("ImageDialog", typeof(ImageDialog), typeof(CanvasGroup));
            Obj("AdPresentManager", typeof(AdPresentManager));
            var adUi = Obj("AdPresentUI", typeof(AdPresentUI));
            // The Button component of the adPresentButton child goes into AdPresentUI's button
            // field. The same pattern wires ReviewRewardUI, ScreenShotResultUI and the two Credit
            // buttons.
            Wire(adUi, typeof(AdPresentUI), "button", Button(adUi, "adPresentButton").GetComponent<Button>());
            var timeLabel = Child(adUi, "timeLabel");
            Text(timeLabel, "timeText");
            Child(timeLabel, "coron");
            Obj("Title", typeof(Title));
            Obj("LoginBonusManager", typeof(LoginBonusManager));
            Obj("PlayerShareScreenShotManager", typeof(PlayerShareScreenShotManager));
            var review = Obj("ReviewRewardUI", typeof(ReviewRewardUI), typeof(ReviewRewardManager));
            Wire(review, typeof(ReviewRewardUI), "button", Button(review, "reviewButton").GetComponent<Button>());
            Obj("ScreenShotManager", typeof(ScreenShotManager));
            var shot = Obj("ScreenShotResultUI", typeof(ScreenShotResultUI));
            Wire(shot, typeof(ScreenShotResultUI), "backButton", Button(shot, "ssBackButton").GetComponent<Button>());
            Obj("AttractorManager", typeof(AttractorManager));
            var attractor = Obj("Attractor", typeof(Attractor), typeof(MeshRenderer), typeof(SphereCollider));
            // The Attractor's sphere is a trigger, so it reports overlaps without blocking bodies.
            attractor.GetComponent<SphereCollider>().isTrigger = true;
            Obj("PenNameEditManager", typeof(PenNameEditManager));
            Obj("PenNameLabelManager", typeof(PenNameLabelManager));
            ((RectTransform)Obj("canvasRectTran", typeof(RectTransform)).transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Obj("AdManager", typeof(AdManager));
            Obj("AdfurikunMovieRewardUtility", typeof(AdfurikunMovieRewardUtility));
            // Each data holder gets its own root object named after its type, for example
            // ItemDataBase on an object named ItemDataBase.
            foreach (var db in new[] { typeof(ItemNameTable), typeof(ItemDataBase), typeof(RewardDataBase), typeof(CommonImageDataBase),
                typeof(ItemBackDataBase), typeof(RewardPenDnaBase), typeof(PenguinEmotionBase), typeof(PenguinMatHolder) })
                Obj(db.Name, db);
            Obj("LightManager", typeof(LightManager), typeof(Light));
            Obj("Background", typeof(BackgroundManager), typeof(BgDefManager), typeof(Coffee.UIEffects.GradientColor));
            Obj("ProductManager", typeof(ProductManager));
            Obj("UnchiManager", typeof(UnchiManager));
            Obj("ReviewManager", typeof(ReviewManager.ReviewManager));
            Obj("FadeManager", typeof(FadeManager));

            // The children's names and components match GlobalDialog's serialized fields. The
            // image child needs a RectTransform because GlobalDialog.display sets its sizeDelta.
            var dialog = Child(Obj("GlobalDialog", typeof(GlobalDialog)), "canvas");
            Child(dialog, "image", typeof(RectTransform), typeof(Image));
            Text(dialog, "mainText");
            var confirm = Child(dialog, "confirmGroup");
            Button(confirm, "okButton");
            Text(confirm, "okText");
            Button(confirm, "closeButton");
            var select = Child(dialog, "selectGroup");
            Button(select, "yesButton");
            Text(select, "yesText");
            Button(select, "noButton");
            Text(select, "noText");

            // The same layout for GlobalTextEditDialog. Display sets the inputField's
            // characterLimit and text.
            var edit = Child(Obj("GlobalTextEditDialog", typeof(GlobalTextEditDialog)), "canvas");
            Text(edit, "mainText");
            Child(edit, "inputField", typeof(TMP_InputField));
            Text(edit, "placeHolderText");
            Button(edit, "textOkButton");
            Text(edit, "textOkText");
            Button(edit, "textCancelButton");
        }

        /// <summary>
        /// The scroll view is centred on the screen at 600 by 800 and scrolls only vertically. Its
        /// content is the infiniteScroll child. With 200-high ShopScrollNode prefabs, 800 / 200 = 4
        /// nodes fit in view.
        /// </summary>
        static void Shop()
        {
            Obj("ItemShopManager", typeof(ItemShopManager));
            var scroll = Child(Obj("ShopScrollView", typeof(ShopScrollView)), "ScrollRect", typeof(RectTransform), typeof(ScrollRect));
            scroll.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(600, 800);
            scroll.GetComponent<ScrollRect>().horizontal = false;
            scroll.GetComponent<ScrollRect>().content = (RectTransform)Child(scroll, "infiniteScroll", typeof(RectTransform), typeof(InfiniteScroll), typeof(InfiniteScrollLimited)).transform;
            Obj("TipsManager", typeof(TipsManager));
        }

        /// <summary>
        /// The view child holds the cover button and the two texts that EventNoticeManager's fields
        /// name.
        /// </summary>
        static void EventNotice()
        {
            var view = Child(Obj("EventNoticeManager", typeof(EventNoticeManager)), "view");
            Button(view, "btnCover");
            Text(view, "itemNameText");
            Text(view, "contentText");
            Obj("EventBannerSetting", typeof(EventBannerSetting));
        }

        /// <summary>
        /// Two button holders, each wired to the Button on its own child.
        /// </summary>
        static void Credit()
        {
            Obj("CreditManager", typeof(CreditManager));
            var web = Obj("OpenWebsiteButton", typeof(OpenWebsiteButton));
            Wire(web, typeof(OpenWebsiteButton), "button", Button(web, "websiteButton").GetComponent<Button>());
            var store = Obj("OpenStorePageButton", typeof(OpenStorePageButton));
            Wire(store, typeof(OpenStorePageButton), "button", Button(store, "storeButton").GetComponent<Button>());
        }

        /// <summary>
        /// Each call pairs a prefab name with a builder that fills a GameObject it is given.
        /// </summary>
        static void Prefabs()
        {
            // The three forms share the Penguin builder, so they differ only in name.
            foreach (var form in new[] { "Penguin01", "Penguin02", "Penguin03" }) StandIn.Prefab(form, Penguin);
            StandIn.Prefab("Meal", go =>
            {
                go.tag = "Meal";
                Add<Meal>(go);
                Body(go, 0.5f);
            });
            // Both product kinds are tagged Product through Product<T>. Only the collider radius
            // differs: 0.6 for Product and 0.3 for ProductSmall.
            StandIn.Prefab("Product", go => Product<Product>(go, 0.6f));
            StandIn.Prefab("ProductSmall", go => Product<ProductSmall>(go, 0.3f));
            StandIn.Prefab("Unchi", go =>
            {
                Add<Unchi>(go);
                Add<MeshRenderer>(go).sharedMaterial = Mat("unchi");
                Body(go, 0.4f);
            });
            // The DeadPen layer comes from casting the enum value to int. The trigger sphere of
            // radius 1 has no Rigidbody, and the sprite sits on a child.
            StandIn.Prefab("DeadPen", go =>
            {
                go.layer = (int)HomeSetting.ObjectLayer.DeadPen;
                Add<DeadPen>(go);
                var col = Add<SphereCollider>(go);
                col.isTrigger = true;
                col.radius = 1f;
                Child(go, "spriteTran", typeof(SpriteRenderer));
            });
            // The loop variable is used only as the name, so every hat gets the same three
            // components.
            foreach (var hat in new[] { "HatCap", "HatStraw", "HatCrown", "HatRibbon" })
                StandIn.Prefab(hat, go => { Add<Hat>(go); Add<HatPosFixer>(go); Add<HatRotFixer>(go); });
            // Furniture returns an array, and its only box, 4 by 3 by 4 with centre y 1.5, goes
            // into boxCollider.
            StandIn.Prefab("Igloo", go => Wire(go, typeof(Equipment.Furniture), "boxCollider", Furniture<Equipment.Furniture>(go, new Vector3(4, 3, 4))[0]));
            // The Snowman gets two stacked boxes, and the whole array goes into boxColliders. The
            // lower box is 2.6 high with centre y 1.3. The 1.4 cube above it has centre y 2.6 +
            // 0.7 = 3.3.
            StandIn.Prefab("Snowman", go => Wire(go, typeof(Equipment.ComplexFurniture), "boxColliders",
                Furniture<Equipment.ComplexFurniture>(go, new Vector3(2, 2.6f, 2), new Vector3(1.4f, 1.4f, 1.4f))));
            StandIn.Prefab("BlueRug", go => { Add<Carpet>(go); Add<MeshRenderer>(go).sharedMaterial = Mat("rug"); });
            StandIn.Prefab("PenNameLabel", go =>
            {
                // Adding a RectTransform replaces the object's plain Transform, which makes the
                // label a UI element.
                Add<RectTransform>(go);
                Add<PenNameLabel>(go);
                Text(go, "nameText");
                Text(go, "lvText");
            });
            // A UI button prefab with a mark child and an itemImage child.
            StandIn.Prefab("SlotButton", go =>
            {
                Add<RectTransform>(go);
                Add<SlotButton>(go);
                Add<Button>(go);
                Child(go, "mark");
                Child(go, "itemImage", typeof(Image));
            });
            // Nodes are 600 wide, the same as the shop ScrollRect, and 200 high.
            StandIn.Prefab("ShopScrollNode", go =>
            {
                ((RectTransform)Add<RectTransform>(go)).sizeDelta = new Vector2(600, 200);
                Add<ShopScrollNode>(go);
                Child(go, "itemBackImage", typeof(Image));
                Child(go, "itemImage", typeof(Image));
                Text(go, "txtItemName");
                Text(go, "txtCoin");
                var limit = Child(go, "timeLimitGroup");
                Text(limit, "txtTimeLimit");
                Child(limit, "coron");
                Child(limit, "clockMark", typeof(Image));
                // buyLabel is nested under buyButton, and txtCoverMessage under iconCover.
                Text(Button(go, "buyButton"), "buyLabel");
                Text(Child(go, "iconCover"), "txtCoverMessage");
            });
        }

        /// <summary>
        /// A physics body with a sphere collider centred on the object's origin.
        /// </summary>
        static void Body(GameObject go, float radius)
        {
            Add<Rigidbody>(go);
            Add<SphereCollider>(go).radius = radius;
        }

        /// <summary>
        /// The constraint means T must be Product or a type derived from it, as ProductSmall is.
        /// </summary>
        static void Product<T>(GameObject go, float radius) where T : Product
        {
            go.tag = "Product";
            Add<T>(go);
            Add<MeshRenderer>(go).sharedMaterial = Mat("product");
            Body(go, radius);
        }

        /// <summary>
        /// The sphere of radius 1 is centred at y 1, so it spans from the origin up to y 2. The
        /// penguin is tagged and layered for lookups.
        /// </summary>
        static void Penguin(GameObject go)
        {
            go.tag = "Penguin";
            go.layer = (int)HomeSetting.ObjectLayer.Penguin;
            Add<Penguin>(go);
            Add<PenguinCollision>(go);
            Add<Rigidbody>(go);
            var col = Add<SphereCollider>(go);
            col.center = new Vector3(0, 1, 0);
            col.radius = 1f;
            var body = Child(go, "tranBody", typeof(MeshRenderer));
            // These positions are local to tranBody, for example the head 2 above the body's
            // origin.
            Child(body, "tranMoutn").transform.localPosition = new Vector3(0, 1.2f, 0.9f);
            Child(body, "tranHead").transform.localPosition = new Vector3(0, 2f, 0);
            Child(body, "tranHip").transform.localPosition = new Vector3(0, 0.5f, -0.9f);
            Child(go, "tranNameLabel").transform.localPosition = new Vector3(0, 3f, 0);
            Child(go, "shadow", typeof(PenguinShadow));
            // Two marker children sit at x 1.2 and -1.2, both at height 2.5.
            var emo = Child(go, "penEmo", typeof(PenguinEmotion));
            Child(emo, "emotionSpriteRen", typeof(SpriteRenderer));
            Child(emo, "trans[0]").transform.localPosition = new Vector3(1.2f, 2.5f, 0);
            Child(emo, "trans[1]").transform.localPosition = new Vector3(-1.2f, 2.5f, 0);
            Wire(emo, typeof(PenguinEmotion), "trans", new Transform[2]);
            // bodyTran points at tranBody, the parent of the head, mouth and hip markers.
            Wire(emo, typeof(PenguinEmotion), "bodyTran", body.transform);
        }

        /// <summary>A piece whose body is boxes of these sizes, each standing on the one before.</summary>
        static BoxCollider[] Furniture<T>(GameObject go, params Vector3[] sizes) where T : Equipment.Furniture
        {
            // The colliders go on a separate colTran child with the Furniture layer and tag, not
            // on the root that carries T and the renderer.
            Add<T>(go);
            Add<MeshRenderer>(go).sharedMaterial = Mat("furniture");
            var col = Child(go, "colTran");
            col.layer = (int)HomeSetting.ObjectLayer.Furniture;
            col.tag = HomeSetting.TagFurniture;
            // The running height y is shared by the lambda. ToArray evaluates the boxes at once
            // and in the order of sizes, so each box's bottom sits at the previous box's top.
            float y = 0;
            return sizes.Select(size =>
            {
                var box = Add<BoxCollider>(col);
                box.size = size;
                box.center = new Vector3(0, y + size.y / 2, 0);
                y += size.y;
                return box;
            }).ToArray();
        }
    }
}
