// The scenes and prefabs the Unity editor would hold: built by name, in plainest form, for the scripts in src/.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Scenes
{
	/// <summary>
	/// Every name here has a case in Build. EngineHost receives this list as its scene names.
	/// </summary>
	public static readonly List<string> Names = new List<string> { "FirstScene", "MainMenu", "Play", "Stats", "Options", "Customize", "CustomizeFemale", "CustomizeMale", "CustomizeTruck", "Test1", "Test2" };

	// Script execution order, prefabs.
	public static void Register()
	{
		// The same dictionary is filled on every call, so calling Register again only overwrites
		// these values. PersistentBehavior gets the lowest value, then the -20 group, then the -10
		// group.
		var order = EngineHost.ExecutionOrder;
		order[typeof(IngredientEmitter)] = -20;
		order[typeof(OrderStartView)] = -10;
		order[typeof(CustomCatBar)] = -20;
		order[typeof(CustomItemBar)] = -20;
		order[typeof(Female)] = -20;
		order[typeof(Male)] = -20;
		order[typeof(Truck)] = -20;
		order[typeof(CustomizationController)] = -10;
		order[typeof(PersistentBehavior)] = -30;
		// Each key is the path the scripts load a prefab by, and each value is the function that
		// builds it.
		EngineHost.RegisterPrefab("Prefabs/Dialog", Dialog);
		EngineHost.RegisterPrefab("Prefabs/Loading", Loading);
		EngineHost.RegisterPrefab("Prefabs/CatButton", CatButtonPrefab);
		EngineHost.RegisterPrefab("Prefabs/ItemButton", ItemButtonPrefab);
		EngineHost.RegisterPrefab("Prefabs/SkyScore", SkyScore);
		EngineHost.RegisterPrefab("Scene1", Scene1Prefab);
	}

	public static void Build(string scene)
	{
		switch (scene) {
		// FirstScene has no canvas; its only object carries the controller.
		case "FirstScene": new GameObject("FirstSceneController").AddComponent<FirstSceneController>(); break;
		case "MainMenu": MainMenu(); break;
		case "Play": Play(); break;
		case "Stats": Stats(); break;
		case "Options": Options(); break;
		case "Customize": Customize(); break;
		case "CustomizeFemale": Wardrobe<CustomizeFemaleController>("LBL_COOK"); break;
		case "CustomizeMale": Wardrobe<CustomizeMaleController>("LBL_COOK"); break;
		case "CustomizeTruck": Wardrobe<CustomizeTruckController>("LBL_TRUCK"); break;
		case "Test1": Test1(); break;
		// Canvas() runs first in this statement, so CanvasRT already holds the new canvas when the
		// back button is parented to it.
		case "Test2": var s2 = Canvas().gameObject.AddComponent<Scene2Controller>(); Btn(CanvasRT, "BackButton", null, s2.backButtonTapped); break;
		// An unknown name logs an error and builds nothing.
		default: Debug.LogError("No such scene: " + scene); break;
		}
	}

	// ---- helpers ----
	static RectTransform CanvasRT;

	// The root canvas: a RectTransform the size of the screen.
	static RectTransform Canvas()
	{
		// CanvasRT is shared by all builders and holds the most recently built canvas.
		CanvasRT = Ui(null, "Canvas");
		return CanvasRT;
	}

	// A UI object stretched over the given anchors of its parent (default: all of it).
	static RectTransform Ui(Transform parent, string name, float x0 = 0, float y0 = 0, float x1 = 1, float y1 = 1)
	{
		// A null parent makes the object a root.
		var go = new GameObject(name);
		var rt = go.AddComponent<RectTransform>();
		if (parent != null) {
			// With worldPositionStays false, the object keeps its local layout under the new
			// parent rather than its world placement.
			rt.SetParent(parent, false);
		}
		rt.anchorMin = new Vector2(x0, y0);
		rt.anchorMax = new Vector2(x1, y1);
		// Zero offsets make the rectangle exactly match its anchors. For example, anchors 0.1 to
		// 0.9 on a 640-wide parent span pixels 64 to 576.
		rt.offsetMin = rt.offsetMax = Vector2.zero;
		return rt;
	}

	static Text Txt(Transform parent, string name, string text = "")
	{
		var t = Ui(parent, name).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Img(Transform parent, string name, Sprite sprite = null)
	{
		var i = Ui(parent, name).gameObject.AddComponent<Image>();
		i.sprite = sprite;
		return i;
	}

	// A button (Image + Button); with a label, a child "Label" Text; click is the handler the editor's onClick calls.
	static Button Btn(Transform parent, string name, string label = null, UnityAction click = null)
	{
		// The button's Image has no sprite, so look prints it as "image -".
		var b = Img(parent, name).gameObject.AddComponent<Button>();
		if (click != null) {
			// Without a click, the button has no listener; it still counts as tappable but does
			// nothing.
			b.onClick.AddListener(click);
		}
		if (label != null) {
			// The label's text is the key as given, for example "BTNLBL_PLAY".
			Txt(b.transform, "Label", label);
		}
		return b;
	}

	static RectTransform Anchor(RectTransform rt, float x0, float y0, float x1, float y1)
	{
		// Only the anchors change; the offsets set by Ui stay zero.
		rt.anchorMin = new Vector2(x0, y0);
		rt.anchorMax = new Vector2(x1, y1);
		return rt;
	}

	// A plain (world) object at a screen-pixel position.
	static GameObject World(string name, float x, float y)
	{
		var go = new GameObject(name);
		// A world position is in screen pixels, so look's on-screen check compares it directly
		// with the screen size.
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	static Sprite Spr(string name, int w, int h)
	{
		// The texture is blank and only sets the size. The sprite is centred on its pivot.
		var tex = new Texture2D(w, h);
		tex.name = name;
		// The sprite gets the same name, since that is what look prints.
		var s = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	// An animator state that shows (true) or hides (false) objects, as its clip would.
	static Animator.AnimatorState State(params object[] goAndShow)
	{
		var s = new Animator.AnimatorState { Sets = new List<KeyValuePair<GameObject, bool>>() };
		// The arguments must alternate GameObject and bool. Each pair becomes one show or hide
		// set.
		for (int i = 0; i < goAndShow.Length; i += 2) {
			s.Sets.Add(new KeyValuePair<GameObject, bool>((GameObject)goAndShow[i], (bool)goAndShow[i + 1]));
		}
		return s;
	}

	// A look container (Female, Male, Truck) inside parent, with a child layer Image per public Image field.
	static T Look<T>(Transform parent, float x0, float y0, float x1, float y1) where T : MonoBehaviour
	{
		var rt = Ui(parent, typeof(T).Name, x0, y0, x1, y1);
		var look = rt.gameObject.AddComponent<T>();
		// Every public field of type Image gets its own child Image, named after the field.
		foreach (var f in typeof(T).GetFields()) {
			if (f.FieldType == typeof(Image)) {
				f.SetValue(look, Img(rt, f.Name));
			}
		}
		return look;
	}

	// A badge: an Image with a child Text for the count.
	static GameObject Badge(Transform parent, string name)
	{
		// The Count text starts empty.
		var b = Img(parent, name);
		Txt(b.transform, "Count");
		return b.gameObject;
	}

	// ---- scenes ----
	static void MainMenu()
	{
		// The controller, the navigation and the look components all hang off the canvas or its
		// children, and every handler below is wired to them.
		var c = Canvas();
		var menu = c.gameObject.AddComponent<MainMenuController>();
		var nav = c.gameObject.AddComponent<AppNavigation>();
		menu.titleImg = Img(c, "Title");
		var cook = Ui(c, "Cook");
		cook.gameObject.AddComponent<AnimatedCharacter>();
		var anim = cook.gameObject.AddComponent<Animator>();
		// Intro shows and hides nothing. It carries a length of 2 and the end message
		// "AnimationCompleted" for MainMenuController.
		anim.States["Intro"] = new Animator.AnimatorState { Sets = new List<KeyValuePair<GameObject, bool>>(), Length = 2f, EndMessage = "AnimationCompleted" };
		anim.DefaultState = "Intro";
		menu.charAnimator = anim;
		// Female and Male share the same anchors inside Cook. Their bottom and top are both 0.2,
		// so each spans a zero-height strip.
		menu.female = Look<Female>(cook, 0.05f, 0.2f, 0.55f, 0.2f);
		menu.male = Look<Male>(cook, 0.05f, 0.2f, 0.55f, 0.2f);
		// The truck sits in its own panel, not under Cook.
		menu.truck = Look<Truck>(Ui(c, "TruckPanel"), 0.4f, 0.12f, 1f, 0.12f);
		// Each pushed name is one of Names and so has a case in Build.
		Btn(c, "PlayButton", "BTNLBL_PLAY", () => nav.PushScene("Play"));
		Btn(c, "StatsButton", "LBL_STATS", () => nav.PushScene("Stats"));
		Btn(c, "OptionsButton", "LBL_OPTIONS", () => nav.PushScene("Options"));
		var cust = Btn(c, "CustomizeButton", "LBL_CUSTOMIZE", () => nav.PushScene("Customize"));
		menu.customizeBadge = Badge(cust.transform, "Badge");
		var fb = Btn(c, "FacebookButton", null, menu.AuthenticateFB);
		// AlwaysShow is turned off for the menu's Facebook button.
		fb.gameObject.AddComponent<FBButton>().AlwaysShow = false;
		Txt(fb.transform, "Label").gameObject.AddComponent<FBButtonText>();
		var bar = Ui(c, "BottomBar").gameObject.AddComponent<BottomPlayerBarController>();
		bar.buxLbl = Txt(bar.transform, "Bux");
		bar.rankLbl = Txt(bar.transform, "Rank");
		// The rank label alone gets a font size of 30.
		bar.rankLbl.fontSize = 30;
		bar.zapsLbl = Txt(bar.transform, "Zaps");
		bar.slider = Ui(bar.transform, "XP").gameObject.AddComponent<Slider>();
		// PersistentBehavior is on its own root object, not under the canvas, and the menu keeps a
		// reference to that object.
		var pgo = new GameObject("PersistentBehavior");
		pgo.AddComponent<PersistentBehavior>();
		menu.pgo = pgo;
	}

	static void Play()
	{
		// At the default 640x1136, the emitter is at (320,1186), 50 px above the top, and the fall
		// limit is at (320,-100).
		int w = Screen.width, h = Screen.height;
		// world objects (world units = screen pixels)
		World("Emitter", w / 2f, h + 50).AddComponent<IngredientEmitter>().fallLimitPos = World("FallLimit", w / 2f, -100).transform;
		// The burger sits at 12% of the height, 136.32 px at the default screen.
		var burgerGO = World("Burger", w / 2f, 0.12f * h);
		burgerGO.AddComponent<IngredientStack>();
		// At x = -10000 the cache's sprites are off screen, so look never lists them.
		var cache = World("IngredientSprites", -10000, 0);
		foreach (IngType it in Enum.GetValues(typeof(IngType))) {
			if (it == IngType.None) {
				continue;
			}
			// Names are "ing" plus the enum's integer value. The five sauces also get a "_caught"
			// sprite.
			string n = "ing" + (int)it;
			CacheSprite(cache, n);
			if (it == IngType.Ketchup || it == IngType.Mustard || it == IngType.Mayo || it == IngType.BBQ || it == IngType.Teriyaki) {
				CacheSprite(cache, n + "_caught");
			}
		}
		// The HUD check-box sprites live in the same cache.
		CacheSprite(cache, "hud_box");
		CacheSprite(cache, "hud_box_checked");

		// the canvas, which carries PlayController and its panel animator
		var c = Canvas();
		// The reference resolution matches the host's default screen of 640x1136.
		c.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(640, 1136);
		var pc = c.gameObject.AddComponent<PlayController>();
		pc.rootCanvasRect = c;
		pc.burgerGO = burgerGO;
		pc._cachedIngredients = cache;
		var bg = Ui(c, "BG");
		pc.bgPanel = bg.gameObject;
		pc.bg1 = Img(bg, "BG1", Spr("bg1", 640, 1136)).gameObject;
		// bg2 is 2000 px tall, while bg1 is screen height.
		pc.bg2 = Img(bg, "BG2", Spr("bg2", 640, 2000)).gameObject;
		pc.scoresRect = Ui(c, "Scores");

		var hud = Ui(c, "TopHud");
		pc.topHud = hud.gameObject;
		pc.hudPrice = Txt(hud, "Price");
		pc.tipLbl = Txt(hud, "Tip");
		var checks = new Image[6];
		var ings = new Image[6];
		var lbls = new Text[6];
		// Each of the six lines holds Check, Ing and Count in the same order. The arrays are then
		// copied into the numbered fields.
		for (int i = 0; i < 6; i++) {
			var line = Ui(hud, "Line" + i);
			checks[i] = Img(line, "Check");
			ings[i] = Img(line, "Ing");
			lbls[i] = Txt(line, "Count");
		}
		pc.check0 = checks[0]; pc.check1 = checks[1]; pc.check2 = checks[2]; pc.check3 = checks[3]; pc.check4 = checks[4]; pc.check5 = checks[5];
		pc.oIng0 = ings[0]; pc.oIng1 = ings[1]; pc.oIng2 = ings[2]; pc.oIng3 = ings[3]; pc.oIng4 = ings[4]; pc.oIng5 = ings[5];
		pc.oLbl0 = lbls[0]; pc.oLbl1 = lbls[1]; pc.oLbl2 = lbls[2]; pc.oLbl3 = lbls[3]; pc.oLbl4 = lbls[4]; pc.oLbl5 = lbls[5];
		pc.pauseGO = Btn(c, "PauseButton", null, pc.ToPauseState).gameObject;
		// The pause button starts hidden, and the controller decides when it shows.
		pc.pauseGO.SetActive(false);

		// order start panel (shown at first)
		var start = Ui(c, "OrderStart");
		// OrderStartView has order -10 and IngredientEmitter -20, the values set in Register.
		var sv = start.gameObject.AddComponent<OrderStartView>();
		sv.burgerName = Txt(start, "Name");
		sv.burgerSizeLbl = Txt(start, "Size");
		sv.skyLogo = Img(start, "SkyLogo");
		sv.topBun = Img(start, "TopBun");
		sv.ing0 = Img(start, "Ing0"); sv.amt0 = Txt(start, "Amt0");
		sv.ing1 = Img(start, "Ing1"); sv.amt1 = Txt(start, "Amt1");
		sv.ing2 = Img(start, "Ing2"); sv.amt2 = Txt(start, "Amt2");
		sv.ing3 = Img(start, "Ing3"); sv.amt3 = Txt(start, "Amt3");
		sv.ing4 = Img(start, "Ing4"); sv.amt4 = Txt(start, "Amt4");
		sv.ing5 = Img(start, "Ing5"); sv.amt5 = Txt(start, "Amt5");
		// There are seven ingredient images but only six amount labels; Ing6 has none.
		sv.ing6 = Img(start, "Ing6");
		// Both buttons on the start panel call PlayController handlers, not ones on the view.
		Btn(start, "PlayButton", "BTNLBL_PLAY", pc.ToPlayState);
		Btn(start, "BackButton", "BTNLBL_BACK", pc.BackButton);
		pc.orderStartObj = start.gameObject;

		// order complete panel
		var done = Ui(c, "OrderComplete");
		var cv = done.gameObject.AddComponent<OrderCompleteView>();
		Txt(done, "Heading", "LBL_ORDERCOMPLETE");
		cv.burgerTitle = Txt(done, "Name");
		cv.burgerSizeLbl = Txt(done, "Size");
		cv.breakdownLbl = Txt(done, "Breakdown");
		cv.tipLbl = Txt(done, "Tip");
		Txt(done, "TotalLabel", "LBL_TOTAL");
		cv.totalLbl = Txt(done, "Total");
		Btn(done, "ShareButton", "BTNLBL_SHARE", cv.ShareBurgerTapped);
		Btn(done, "NextButton", "BTNLBL_NEXT", pc.OrderCompleteDismissed);
		pc.orderCompleteObj = done.gameObject;

		// order fail panel
		var fail = Ui(c, "OrderFail");
		var fv = fail.gameObject.AddComponent<OrderFailController>();
		fv.titleShadowLbl = Txt(fail, "TitleShadow");
		fv.titleLbl = Txt(fail, "Title", "LBL_ORDERFAILED");
		var zap = Btn(fail, "ZapButton", null, pc.BunZapperTapped);
		fv.zapTitleLbl = Txt(zap.transform, "Title", "LBL_ZAP");
		fv.zapContinueLbl = Txt(zap.transform, "Continue", "LBL_CONTINUE");
		fv.zapCostLbl = Txt(zap.transform, "Cost");
		var video = Btn(fail, "VideoButton", null, pc.VideoRestartTapped);
		fv.restartTitleLbl = Txt(video.transform, "Title", "LBL_RESTART");
		fv.restartCostLbl = Txt(video.transform, "Cost", "LBL_VIDEO");
		fv.testLbl = Txt(fail, "Test", "LBL_TEST");
		Btn(fail, "NextButton", "BTNLBL_NEXT", pc.OrderFailNextPressed);
		pc.orderFailObj = fail.gameObject;

		// buy zaps panel
		var buy = Ui(c, "BuyZaps");
		var bv = buy.gameObject.AddComponent<BuyZapsView>();
		bv.titleShadow = Txt(buy, "TitleShadow");
		bv.title = Txt(buy, "Title", "LBL_BUYZAPS");
		var z0 = Btn(buy, "Zaps0", null, bv.Zaps0Tapped).transform;
		bv.zaps0Name = Txt(z0, "Name"); bv.zaps0Price = Txt(z0, "Price");
		var z1 = Btn(buy, "Zaps1", null, bv.Zaps1Tapped).transform;
		bv.zaps1Name = Txt(z1, "Name"); bv.zaps1Price = Txt(z1, "Price");
		var z2 = Btn(buy, "Zaps2", null, bv.Zaps2Tapped).transform;
		bv.zaps2Name = Txt(z2, "Name"); bv.zaps2Price = Txt(z2, "Price");
		Btn(buy, "FreeZapButton", "LBL_FREEZAP", bv.FreeZapTapped);
		Btn(buy, "BackButton", "BTNLBL_BACK", pc.BackButton);
		pc.buyZapsObj = buy.gameObject;

		// Only OrderStart and the top HUD stay visible at first. The other panels wait for the
		// animator states.
		done.gameObject.SetActive(false);
		fail.gameObject.SetActive(false);
		buy.gameObject.SetActive(false);

		// The short names keep the state table on one line per state.
		GameObject s = start.gameObject, d = done.gameObject, f = fail.gameObject, b = buy.gameObject, t = hud.gameObject;
		// Each state shows or hides panels when it plays. For example, OrderCompleteIn shows
		// OrderComplete and hides the HUD, and OrderCompleteOut hides it again and brings back
		// OrderStart.
		var states = c.gameObject.AddComponent<Animator>().States;
		states["NewOrderOut"] = State(s, false, t, true);
		states["OrderCompleteIn"] = State(d, true, t, false);
		states["OrderCompleteOut"] = State(d, false, s, true);
		states["OrderFailIn"] = State(f, true, t, false);
		states["OrderFailOut"] = State(f, false, s, true);
		states["OrderFailZapped"] = State(f, false, t, true);
		// The BuyZaps states only show or hide their own panel and leave the HUD as it is.
		states["BuyZapsIn"] = State(b, true);
		states["BuyZapsOut"] = State(b, false);
	}

	static void CacheSprite(GameObject cache, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(cache.transform, false);
		// HUD sprites are 64x64, and ingredient sprites are 128x64.
		go.AddComponent<SpriteRenderer>().sprite = name.StartsWith("hud") ? Spr(name, 64, 64) : Spr(name, 128, 64);
	}

	static void Stats()
	{
		var c = Canvas();
		var st = c.gameObject.AddComponent<StatsController>();
		var nav = c.gameObject.AddComponent<AppNavigation>();
		// This screen, like Options, Customize and the wardrobes, gets a
		// HardwareBackButtonListener, unlike MainMenu.
		c.gameObject.AddComponent<HardwareBackButtonListener>();
		Txt(c, "Title", "LBL_STATS");
		st.playerNameLbl = Txt(c, "PlayerName");
		st.lvlAmt = Row(c, "Level", "LBL_LEVEL");
		st.wagesAmt = Row(c, "Wages", "LBL_WAGES");
		st.workTimeAmt = Row(c, "WorkTime", "LBL_WORKTIME");
		st.payRateAmt = Row(c, "PayRate", "LBL_PAYRATE");
		st.burgersAmt = Row(c, "Burgers", "LBL_BURGERS");
		st.bestBurgerAmt = Row(c, "BestBurger", "LBL_BESTBURGER");
		st.highestOrderAmt = Row(c, "HighestOrder", "LBL_HIGHESTORDER");
		// Back pops the scene pushed from the menu.
		Btn(c, "BackButton", "BTNLBL_BACK", nav.PopScene);
	}

	// A labelled value: object NAME with a child "Label" (key) and a child "Value" (returned).
	static Text Row(Transform parent, string name, string key)
	{
		// Only the Value text is returned, so the controller fills that part of the row.
		var row = Ui(parent, name);
		Txt(row, "Label", key);
		return Txt(row, "Value");
	}

	static void Options()
	{
		var c = Canvas();
		var op = c.gameObject.AddComponent<OptionsController>();
		var nav = c.gameObject.AddComponent<AppNavigation>();
		c.gameObject.AddComponent<HardwareBackButtonListener>();
		Txt(c, "Title", "LBL_OPTIONS");
		// The controller keeps the button's Image, and it starts with the music-on sprite.
		op.musicImg = Btn(c, "MusicButton", "LBL_MUSIC", op.MusicPressed).image;
		op.musicImg.sprite = Resources.Load<Sprite>("Sprites/button_music_on");
		op.sfxImg = Btn(c, "SfxButton", "LBL_SFX", op.SfxPressed).image;
		op.sfxImg.sprite = Resources.Load<Sprite>("Sprites/button_sound_on");
		Txt(c, "ControlsTitle", "LBL_CONTROLS");
		// The controls label starts empty, so its text comes from the controller.
		op.controlsLbl = Txt(Btn(c, "ControlsButton", null, op.ControlsPressed).transform, "Label");
		Txt(c, "SensitivityTitle", "LBL_SENSITIVITY");
		// The slider covers 10% to 90% of the width and 55% to 60% of the height.
		var sl = Ui(c, "Sensitivity", 0.1f, 0.55f, 0.9f, 0.6f);
		op.slider = sl.gameObject.AddComponent<Slider>();
		op.slider.minValue = 0.5f;
		op.slider.maxValue = 2.5f;
		// The handle's anchors have zero width and the full slider height.
		op.sensHandleRT = Ui(sl, "Handle", 0, 0, 0, 1);
		Txt(c, "LanguageTitle", "LBL_LANGUAGE");
		Btn(c, "PrevLangButton", null, op.PrevLang);
		op.langLbl = Txt(c, "Language");
		Btn(c, "NextLangButton", null, op.NextLang);
		op.curLvl = Txt(c, "Level", "LBL_LEVEL");
		op.xpToLvl = Row(c, "XP", "LBL_XP");
		op.fcodeLbl = Row(c, "FCode", "LBL_FCODE");
		op.buildLbl = Row(c, "Build", "LBL_BUILD");
		Btn(c, "LeaderboardsButton", "BTNLBL_LEADERBOARDS", op.GameCenterPressed);
		Btn(c, "MoreGamesButton", "BTNLBL_MOREGAMES", op.MoreGamesPressed);
		Btn(c, "ResetButton", "BTNLBL_RESET", op.ResetGame);
		// This Facebook label gets FBButtonText, just like the main menu's.
		Txt(Btn(c, "FacebookButton", null, op.AuthenticateFB).transform, "Label").gameObject.AddComponent<FBButtonText>();
		Btn(c, "BackButton", "BTNLBL_BACK", nav.PopScene);
	}

	static void Customize()
	{
		var c = Canvas();
		var cs = c.gameObject.AddComponent<CustomizeScreen>();
		var nav = c.gameObject.AddComponent<AppNavigation>();
		c.gameObject.AddComponent<HardwareBackButtonListener>();
		Txt(c, "Title", "LBL_CUSTOMIZE");
		var cook = Ui(c, "Cook");
		// These looks are not assigned to any field of CustomizeScreen.
		Look<Female>(cook, 0.05f, 0.3f, 0.5f, 0.3f);
		Look<Male>(cook, 0.05f, 0.3f, 0.5f, 0.3f);
		Look<Truck>(Ui(c, "TruckPanel"), 0.5f, 0.3f, 1f, 0.3f);
		// The share and cook buttons call CustomizeScreen handlers, while the truck button pushes
		// its scene directly.
		cs.shareButton = Btn(c, "ShareButton", "BTNLBL_SHARE", cs.ShareTapped);
		cs.playerButton = Btn(c, "PlayerButton", "LBL_COOK", cs.CustomizePlayer);
		cs.playerBadge = Badge(cs.playerButton.transform, "Badge");
		cs.truckButton = Btn(c, "TruckButton", "LBL_TRUCK", () => nav.PushScene("CustomizeTruck"));
		cs.truckBadge = Badge(cs.truckButton.transform, "Badge");
		Btn(c, "BackButton", "BTNLBL_BACK", nav.PopScene);
	}

	// CustomizeFemale, CustomizeMale, CustomizeTruck: T is the screen's controller.
	static void Wardrobe<T>(string titleKey) where T : MonoBehaviour
	{
		var c = Canvas();
		// CustomizationController is added before T and has order -10 in Register.
		var cc = c.gameObject.AddComponent<CustomizationController>();
		var screen = c.gameObject.AddComponent<T>();
		var nav = c.gameObject.AddComponent<AppNavigation>();
		c.gameObject.AddComponent<HardwareBackButtonListener>();
		Txt(c, "Title", titleKey);
		var preview = Ui(c, "Preview");
		// The free-cash button is created without a click; each branch below adds its own
		// listener.
		var freeBtn = Btn(c, "FreeCashButton");
		Text free = Txt(freeBtn.transform, "Label", "LBL_FREECASH");
		// The branch follows T. The female screen uses HandleFreeButton and the others use
		// FreeButton, and only the cook screens get a switch button.
		if (screen is CustomizeFemaleController fc) {
			fc.prevFemale = Look<Female>(preview, 0.25f, 0.4f, 0.75f, 0.4f);
			fc.freeButtonTxt = free;
			freeBtn.onClick.AddListener(fc.HandleFreeButton);
			Btn(c, "SwitchButton", null, fc.SwitchToMale);
		}
		else if (screen is CustomizeMaleController mc) {
			mc.prevMale = Look<Male>(preview, 0.25f, 0.4f, 0.75f, 0.4f);
			mc.freeButtonTxt = free;
			freeBtn.onClick.AddListener(mc.FreeButton);
			Btn(c, "SwitchButton", null, mc.SwitchToFemale);
		}
		else if (screen is CustomizeTruckController tc) {
			// The truck preview is wider, spanning 5% to 95%.
			tc.prevTruck = Look<Truck>(preview, 0.05f, 0.4f, 0.95f, 0.4f);
			tc.freeButtonTxt = free;
			freeBtn.onClick.AddListener(tc.FreeButton);
		}
		// The category strip spans 25% to 35% of the height, and the items spread over 5% to 25%.
		var catScroll = Ui(c, "CatScroll", 0, 0.25f, 1, 0.35f);
		catScroll.gameObject.AddComponent<ScrollRect>();
		var catBar = Ui(catScroll, "CatBar");
		cc.categoryBar = catBar.gameObject.AddComponent<CustomCatBar>();
		// The category bar gets its grid and rect through fields. The item bar's grid is added to
		// the object but assigned to no field.
		cc.categoryBar.gridLayout = catBar.gameObject.AddComponent<GridLayoutGroup>();
		cc.categoryBar.rectTrans = catBar;
		var itemScroll = Ui(c, "ItemScroll", 0, 0.05f, 1, 0.25f);
		itemScroll.gameObject.AddComponent<ScrollRect>();
		var itemBar = Ui(itemScroll, "ItemBar");
		itemBar.gameObject.AddComponent<GridLayoutGroup>();
		cc.itemBar = itemBar.gameObject.AddComponent<CustomItemBar>();
		Btn(c, "BackButton", "BTNLBL_BACK", nav.PopScene);
	}

	static void Test1()
	{
		var c = Canvas();
		var s1 = c.gameObject.AddComponent<Scene1Controller>();
		c.gameObject.AddComponent<PrefabSceneTest>();
		Btn(c, "Scene2Button", null, s1.jumpToScene2);
		// ClickButton gets no listener here, so what it does is left to ButtonClicker.
		Btn(c, "ClickButton").gameObject.AddComponent<ButtonClicker>();
		Txt(c, "Upper", "upper-cased at start").gameObject.AddComponent<ToUppercase>();
		Img(c, "Streaming", Spr("logo", 64, 64)).gameObject.AddComponent<UseStreamingAsset>();
		var tm = new GameObject("TextMesh");
		// The object is inactive while LocalizedTextMesh is added, so keyValue is set before it is
		// reactivated, which is when Unity runs a component's Awake.
		tm.SetActive(false);
		tm.AddComponent<LocalizedTextMesh>().keyValue = "GAME_TITLE";
		tm.SetActive(true);
	}

	// ---- prefabs ----
	static GameObject Dialog()
	{
		// Everything is under the root that holds DialogController, so while it is up, look's
		// cover limits tapping to these buttons.
		var root = Ui(null, "Dialog");
		var d = root.gameObject.AddComponent<DialogController>();
		// BG is a full-size button with no listener of its own.
		var bg = Btn(root, "BG");
		bg.gameObject.AddComponent<Animator>();
		d.bgButton = bg.gameObject;
		// The panel covers 5% to 95% of the width and 30% to 70% of the height.
		var panel = Anchor(Ui(root, "Panel"), 0.05f, 0.3f, 0.95f, 0.7f);
		panel.gameObject.AddComponent<Image>();
		panel.gameObject.AddComponent<Animator>();
		panel.gameObject.AddComponent<CanvasGroup>();
		d.panel = panel.gameObject;
		d.titleLabel = Txt(panel, "Title");
		d.bodyLabel = Txt(panel, "Body");
		var left = Btn(panel, "LeftButton", null, d.LeftButtonTapped);
		// Both buttons span 5% to 25% of the panel's height, on the left and right halves.
		d.leftButtonObj = Anchor((RectTransform)left.transform, 0.05f, 0.05f, 0.45f, 0.25f).gameObject;
		d.leftButtonLabel = Txt(left.transform, "Label");
		var right = Btn(panel, "RightButton", null, d.RightButtonTapped);
		d.rightButtonObj = Anchor((RectTransform)right.transform, 0.55f, 0.05f, 0.95f, 0.25f).gameObject;
		d.rightButtonLabel = Txt(right.transform, "Label");
		d.sprite = Img(panel, "Sprite");
		// The picture starts hidden, and look prints "picture" only when it is active.
		d.sprite.gameObject.SetActive(false);
		return root.gameObject;
	}

	static GameObject Loading()
	{
		var root = Ui(null, "Loading");
		// While this is up, the cover limits tapping to its children, and Cover has no Button, so
		// nothing can be tapped.
		root.gameObject.AddComponent<LoadingController>();
		var cover = Img(root, "Cover");
		cover.gameObject.AddComponent<CanvasGroup>();
		return root.gameObject;
	}

	static GameObject CatButtonPrefab()
	{
		var b = Btn(null, "CatButton");
		// The root is the button itself, with no parent, and it starts with the unselected sprite.
		b.image.sprite = Resources.Load<Sprite>("Sprites/category_unselected");
		var cb = b.gameObject.AddComponent<CatButton>();
		// The click goes to the CatButton component on the same object.
		b.onClick.AddListener(cb.CatButtonTapped);
		cb.icon = Img(b.transform, "Icon");
		cb.nameLbl = Txt(b.transform, "Name");
		return b.gameObject;
	}

	static GameObject ItemButtonPrefab()
	{
		var b = Btn(null, "ItemButton");
		b.image.sprite = Resources.Load<Sprite>("Sprites/item_buy");
		var ib = b.gameObject.AddComponent<ItemButton>();
		b.onClick.AddListener(ib.ItemButtonTapped);
		ib.icon = Img(b.transform, "Icon");
		ib.nameLbl = Txt(b.transform, "Name");
		ib.bux = Img(b.transform, "Bux");
		ib.priceLbl = Txt(b.transform, "Price");
		ib.equipLbl = Txt(b.transform, "Equip");
		// The equip label starts hidden.
		ib.equipLbl.gameObject.SetActive(false);
		return b.gameObject;
	}

	static GameObject SkyScore()
	{
		var root = Ui(null, "SkyScore");
		// The Name text starts empty.
		Txt(root, "Name");
		return root.gameObject;
	}

	// The prefab PrefabSceneTest slides in: a plain object, with a sprite so that look shows where it is.
	static GameObject Scene1Prefab()
	{
		var go = new GameObject("Scene1");
		// The object stays at the origin, which passes look's on-screen check, so look shows it at
		// (0,0).
		go.AddComponent<SpriteRenderer>().sprite = Spr("scene1", 64, 64);
		return go;
	}
}
