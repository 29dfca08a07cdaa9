/*
 * Build creates every object of the scene in one pass and then fills the managers' and the dog's
 * fields with what it made, so each reference points at an object of this scene. Small helpers
 * make one named object per manager, children parented under a given object, text labels, and
 * buttons that report their own name to ButtonManager. Several lookups go by child index, so the
 * order in which children are added is part of the wiring. The touch button is the one Commands'
 * tap command presses, and it reaches the dog through OnUserTap.
 */
using System;
using System.Collections.Generic;
using NendUnityPlugin.AD.Native;
using UnityEngine;
using UnityEngine.UI;
using uTools;

/// <summary>
/// Builds the scene "default" as the Unity scene holds it: the camera, the managers, the dog, the
/// walk background, the UI canvas with its buttons and panels, and the native-ad canvas.
/// </summary>
public static class DefaultScene
{
    public static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFade>();

        // Each manager lives on its own object named after its type, for example AppManager on
        // "AppManager". The ones not kept in a variable get no fields set here.
        AppManager app = Manager<AppManager>();
        GrowManager grow = Manager<GrowManager>();
        StressManager stress = Manager<StressManager>();
        FoodManager food = Manager<FoodManager>();
        Manager<TrickManager>();
        WalkManager walk = Manager<WalkManager>();
        ItemManager item = Manager<ItemManager>();
        ShopManager shop = Manager<ShopManager>();
        AdManager ad = Manager<AdManager>();
        ButtonManager buttonManager = Manager<ButtonManager>();
        Manager<BgmManager>();
        ConfigManager config = Manager<ConfigManager>();
        Manager<TapJoyManager>();
        DataTransferManager dataTransfer = Manager<DataTransferManager>();
        Manager<DebugManager>();
        Manager<NendAdManager>();

        GameObject dog = new GameObject("Player");
        dog.AddComponent<BoxCollider2D>().size = new Vector2(3f, 2.4f);
        Player player = dog.AddComponent<Player>();
        Child("sprite", dog).AddComponent<SpriteRenderer>();
        // The dog's first child is "sprite", so the Animator shares that object with the
        // SpriteRenderer.
        dog.transform.GetChild(0).gameObject.AddComponent<Animator>();
        Child("mouse_pos", dog).transform.localPosition = new Vector3(-1.2f, 0.3f, 0);

        SpriteRenderer walkBg = new GameObject("walk_bg").AddComponent<SpriteRenderer>();
        // The walk background starts hidden, and WalkManager gets it below through
        // walkBgSpriteRenderer.
        walkBg.gameObject.SetActive(false);

        GameObject canvas = new GameObject("Canvas");
        // Pressing this button calls the dog's OnUserTap, which is how a tap command reaches the
        // player.
        Child("touch", canvas).AddComponent<Button>().onClick.AddListener(player.OnUserTap);
        GameObject texts = Child("texts", canvas);
        GameObject buttons = Child("buttons", canvas);
        // The order here matters: walk becomes child 0 and collection child 1 of buttons, and the
        // two lookups below rely on that.
        foreach (string name in new[] { "walk", "collection", "shop", "point", "food", "menu" })
        {
            MenuButton(name, buttons, buttonManager);
        }
        // Child 0 is the walk button, so the remaining-count panel sits on it. Child 1 is
        // collection, which gets the "new" badge.
        GameObject remain = Child("remain", buttons.transform.GetChild(0).gameObject);
        GameObject itemNew = Child("new", buttons.transform.GetChild(1).gameObject);
        itemNew.AddComponent<Image>();

        GameObject menu = Child("menu", canvas);
        menu.AddComponent<Image>();
        uTweenAlpha menuAlpha = menu.AddComponent<uTweenAlpha>();
        menuAlpha.duration = 0.2f;
        // These eight are added before data_add, data_get and sound, so they take indexes 0 to 7.
        // That makes name 2, watch 3 and bgm 5, as they are read further down.
        foreach (string name in new[] { "picture", "reset", "name", "watch", "other_apps", "bgm", "review", "menu_close" })
        {
            MenuButton(name, menu, buttonManager);
        }
        Child("data_add", menu).AddComponent<Button>().onClick.AddListener(dataTransfer.AddData);
        Child("data_get", menu).AddComponent<Button>().onClick.AddListener(dataTransfer.StartGetData);
        // Unlike the menu buttons, sound calls ConfigManager directly and does not go through
        // ButtonManager.
        Child("sound", menu).AddComponent<Button>().onClick.AddListener(() => config.ToggleConfigFlag(ConfigManager.TYPE.SOUND));
        // watch_end hangs on the canvas rather than on the menu, and it starts inactive.
        // AppManager holds it as watchEndButton.
        GameObject watchEnd = MenuButton("watch_end", canvas, buttonManager);
        watchEnd.SetActive(false);

        GameObject balloon = Child("fukidashi", canvas);
        balloon.AddComponent<Image>();

        ScrollMenuPanel[] panels = new ScrollMenuPanel[3];
        string[] panelNames = { "ItemMenuPanel", "ItemDetailMenuPanel", "ShopMenuPanel" };
        // The panels follow the order of panelNames: 0 is the item list, 1 its detail and 2 the
        // shop, and the fields below are assigned in that same order.
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i] = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/ScrollMenuPanel")).GetComponent<ScrollMenuPanel>();
            panels[i].name = panelNames[i];
            // Passing false keeps the prefab's local layout instead of its world position.
            panels[i].transform.SetParent(canvas.transform, false);
        }

        GameObject nativeAdCanvas = new GameObject("NativeAdCanvas");
        NendNativeAd nendNative = NendNative(Child("NendNativeAd", nativeAdCanvas));
        IMobileNativeAd imobileNative = IMobileNative(Child("IMobileNativeAd", nativeAdCanvas));

        app.nativeAdCanvas = nativeAdCanvas;
        app.buttons = buttons;
        app.texts = texts;
        app.watchEndButton = watchEnd;
        app.dayText = Label("day", texts);
        grow.player = dog;
        grow.sizeText = Label("size", texts);
        stress.stressText = Label("stress", texts);
        food.foodPrefab = Resources.Load<GameObject>("Prefab/Food");
        food.foodText = Label("food", texts);
        player.nameText = Label("name", texts);
        player.tapEffectPrefab = Resources.Load<GameObject>("Prefab/TapEffect");
        player.fukidashiImageObj = balloon;
        player.fukidashiText = Label("Text", balloon);
        walk.walkButtonRemainTextPanel = remain;
        walk.walkButtonRemainText = Label("Text", remain);
        walk.walkBgSpriteRenderer = walkBg;
        walk.uiCanvas = canvas;
        walk.nativeAdCanvas = nativeAdCanvas;
        walk.starParticlePrefab = Resources.Load<GameObject>("Prefab/StarParticle");
        item.itemMenuPanel = panels[0];
        item.itemDetailMenuPanel = panels[1];
        item.itemButtonNewImageObj = itemNew;
        shop.shopMenuPanel = panels[2];
        shop.itemMenuSpButtonPrefab = Resources.Load<GameObject>("Prefab/ScrollItemContainer");
        // Both shop button prefab fields point at the same loaded prefab.
        shop.itemMenuSpButtonPrefab2 = shop.itemMenuSpButtonPrefab;
        shop.videoRewardResultDialogPrefab = Resources.Load<GameObject>("Prefab/VideoRewardResultDialog");
        ad.nendBannerPrefab = Resources.Load<GameObject>("Prefab/NendBanner");
        ad.nendInstPrefab = Resources.Load<GameObject>("Prefab/NendInterstitial");
        ad.imobileBannerPrefab = Resources.Load<GameObject>("Prefab/IMobileBanner");
        ad.imobileInstPrefab = Resources.Load<GameObject>("Prefab/IMobileInterstitial");
        ad.admobBannerPrefab = Resources.Load<GameObject>("Prefab/AdmobBanner");
        ad.admobInstPrefab = Resources.Load<GameObject>("Prefab/AdmobInterstitial");
        ad.nendNativeAdObjList.Add(nendNative.gameObject);
        ad.imobileNativeAdObjList.Add(imobileNative.gameObject);
        buttonManager.menuPanel = menu;
        buttonManager.menuPanelUTList = new List<uTweenAlpha> { menuAlpha };
        // Menu child 5 is the bgm button, and its label is a child named Text. Several objects
        // share that name, so a path such as bgm/Text tells them apart in Show and Find.
        buttonManager.bgmConfigButtonText = Label("Text", menu.transform.GetChild(5).gameObject);
        buttonManager.nameInputPanelPrefab = Resources.Load<GameObject>("Prefab/NameInputPanel");
        buttonManager.parentCanvas = canvas;
        // Menu child 2 is the name button and child 3 is the watch button.
        buttonManager.nameButton = menu.transform.GetChild(2).gameObject;
        buttonManager.watchButton = menu.transform.GetChild(3).gameObject;
        dataTransfer.codeInputPanelPrefab = Resources.Load<GameObject>("Prefab/DataTransferCodeInputPanel");
        dataTransfer.parentCanvas = canvas;
    }

    static T Manager<T>() where T : Component
    {
        // The object is named after the component's type.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Child(string name, GameObject parent)
    {
        // With false, the new object keeps its own local values, so it sits at its parent's origin
        // until it is moved, as mouse_pos is.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Text Label(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<Text>();
    }

    static GameObject MenuButton(string name, GameObject parent, ButtonManager buttonManager)
    {
        GameObject go = Child(name, parent);
        // Each button passes its own object name to OnButtonInput. A foreach variable is fresh on
        // every pass, so each captured name stays that button's own. Renaming an object here
        // changes what ButtonManager receives.
        go.AddComponent<Button>().onClick.AddListener(() => buttonManager.OnButtonInput(name));
        return go;
    }

    static NendNativeAd NendNative(GameObject go)
    {
        NendNativeAd ad = go.AddComponent<NendNativeAd>();
        ad.viewObj = Child("view", go);
        // The native view starts inactive.
        ad.viewObj.SetActive(false);
        Label("title", ad.viewObj);
        // The title label is the view's only child so far, so GetChild(0) finds it.
        // NendAdNativeText goes on that same object because its text property reads and writes
        // that object's Text.
        ad.titleText = ad.viewObj.transform.GetChild(0).gameObject.AddComponent<NendAdNativeText>();
        ad.nendAdNativeView = ad.viewObj.AddComponent<NendAdNativeView>();
        ad.nendAdNativeView.titleText = ad.titleText;
        ad.utScale = ad.viewObj.AddComponent<uTweenScale>();
        ad.reloadSec = 30f;
        ad.nendAdNative = go.AddComponent<NendAdNative>();
        ad.nendAdNative.spotId = "YOUR_NEND_NATIVE_SPOT_ID";
        ad.nendAdNative.view = ad.nendAdNativeView;
        // NendAdNative.LoadAd fills the view and then raises AdLoaded, which calls OnLoaded here.
        ad.nendAdNative.AdLoaded.AddListener(ad.OnLoaded);
        return ad;
    }

    static IMobileNativeAd IMobileNative(GameObject go)
    {
        IMobileNativeAd ad = go.AddComponent<IMobileNativeAd>();
        // bg carries the background image, and title, description, sponsored and image are all
        // children of it.
        ad.bgImage = Child("bg", go).AddComponent<Image>();
        ad.AdTitle = Label("title", ad.bgImage.gameObject);
        ad.AdDescription = Label("description", ad.bgImage.gameObject);
        ad.AdSponcered = Label("sponsored", ad.bgImage.gameObject);
        ad.AdImage = Child("image", ad.bgImage.gameObject).AddComponent<RawImage>();
        ad.adImageUtScale = ad.AdImage.gameObject.AddComponent<uTweenScale>();
        ad.isUseImageEffect = true;
        ad.isUseTextEffect = true;
        ad.initDelaySec = 1f;
        ad.AnIMobileAdIds = new IMobileAdIds { spotId = "YOUR_IMOBILE_NATIVE_SPOT_ID" };
        return ad;
    }
}
