/*
 * Runs one play session of stacking falling ingredients onto a burger. Start sets up the sprite
 * cache, HUD slots, background parallax and leaderboard height markers, then picks the first
 * order. Control then moves through the states held in gState: Update steers the stack from tilt
 * or pointer input, and FixedUpdate lets the emitter move ingredients against the stack and
 * updates the HUD checklist for each type it reports. Landing the top bun ends an order.
 * Completion credits earnings and raises burgerSize; failure resets burgerSize to 1 unless a zap
 * restores it. Unfinished progress is written to PlayerPrefs key "orderProgress" and rebuilt by
 * NewOrder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayController : MonoBehaviour {
    /// <summary>
    /// Stack height above which the background starts to scroll: a height of 150 gives scrollY =
    /// -(150 - 100) / 5 = -10.
    /// </summary>
    public const float BURGER_SCROLL_HEIGHT = 100.0f;
    public const int NUM_WOBBLERS = 18;

    /// <summary>
    /// Static handle set in Start; it points at the most recently started controller.
    /// </summary>
    public static PlayController instance;
    public RectTransform rootCanvasRect;
    public RectTransform scoresRect;
    public GameObject burgerGO;
    public GameObject bgPanel;
    public GameObject bg1;
    public GameObject bg2;
    public GameObject pauseGO;

    /// <summary>
    /// The sprites of its child SpriteRenderers are copied into Ingredient.SpriteCache by name. The
    /// HUD later looks up "hud_box", "hud_box_checked" and "ing" plus the numeric type there, so
    /// those sprites must be among the children.
    /// </summary>
    public GameObject _cachedIngredients;

    /// <summary>
    /// Types the order still lacks; the emitter reads this list in TryEmit. NewOrder fills it from
    /// the order, adding TopBun except for the sky burger, and a type is removed when its HUD count
    /// reaches zero.
    /// </summary>
    List<IngType> neededTypes = new List<IngType>();
    private RectTransform bgRect;
    /// <summary>
    /// World x of the right screen edge at depth 1; tilt targets are clamped to 0..worldWidth.
    /// </summary>
    private float worldWidth;
    /// <summary>
    /// Eased horizontal target for tilt control; it starts at the screen centre.
    /// </summary>
    private float accelTarget;
    /// <summary>
    /// Seconds of active play in the current order. It is added to the player's total when the top
    /// bun lands and checked by the Speed Stacker achievement.
    /// </summary>
    private float playSeconds;
    private bool useTouch;

    private IngredientStack burger;
    private IngredientEmitter emitter;

    public Order activeOrder;
    private Order failedOrder;
    /// <summary>
    /// Last randomly chosen order, so that NewOrder can reroll an immediate repeat.
    /// </summary>
    private Order prevActiveOrder;
    public int burgerSize = 1;
    /// <summary>
    /// burgerSize at the moment of failure; DoZap restores it.
    /// </summary>
    private int failedBurgerSize = 1;

    /// <summary>
    /// Set true by NewOrder and cleared when a needed ingredient is missed; it gates the Gold
    /// Burger achievement.
    /// </summary>
    private bool perfectBurger;

    //game states
    private enum GameState {
        OrderStart,
        GamePlay,
        OrderCompleted,
        OrderFailed,
        GamePlayPaused
    }
    /// <summary>
    /// Starts as OrderStart, the enum's first value.
    /// </summary>
    private GameState gState;

    // 4 HUD vars
    public GameObject topHud;
    /// <summary>
    /// Localised suffix appended to the tip percentage, e.g. "15" + "% TIP".
    /// </summary>
    private string tipStr;
    public Text hudPrice;
    public Text tipLbl;
    public Image check0;
    public Image check1;
    public Image check2;
    public Image check3;
    public Image check4;
    public Image check5;
    public Image oIng0;
    public Image oIng1;
    public Image oIng2;
    public Image oIng3;
    public Image oIng4;
    public Image oIng5;
    public Text oLbl0;
    public Text oLbl1;
    public Text oLbl2;
    public Text oLbl3;
    public Text oLbl4;
    public Text oLbl5;
    /// <summary>
    /// Slot i of checks, oIngs and oLbls shows entry i of the active order; both HUD methods index
    /// them by order position.
    /// </summary>
    private Image[] checks;
    private Image[] oIngs;
    private Text[] oLbls;

    public GameObject orderStartObj;
    public GameObject orderCompleteObj;
    public GameObject orderFailObj;
    public GameObject buyZapsObj;

    private OrderStartView orderStartView;
    private OrderCompleteView orderCompleteView;
    private OrderFailController orderFailView;

    /// <summary>
    /// Target background offset in world units (zero or negative). ScrollBG converts it to canvas
    /// units with wy1Canvas and eases toward it.
    /// </summary>
    private float scrollY;
    private float screenRatio;
    RectTransform bg1rt;
    /// <summary>
    /// Canvas units per world unit of height, measured at the burger's start position.
    /// </summary>
    private float wy1Canvas;
    private List<GameObject> skyScores = new List<GameObject>();
    /// <summary>
    /// Burger's world position at start; the scores panel is offset by how far the burger has moved
    /// from it.
    /// </summary>
    private Vector3 burgerStartWPos;

    /// <summary>
    /// Progress is saved when the app goes to the background during play or the pause dialog, so
    /// NewOrder can rebuild the order on the next launch.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus) {
            if(gState == GameState.GamePlay || gState == GameState.GamePlayPaused) {
                SaveBurgerProgress();
            }
        }
    }

    /// <summary>
    /// The sprite cache must be filled before resetTopHud and NewOrder read it. instance and
    /// emitter must be assigned before NewOrder uses them.
    /// </summary>
    void Start () {

        //Cache colored sprites and delete the gObj
        SpriteRenderer[] srs = _cachedIngredients.GetComponentsInChildren<SpriteRenderer>();
        Debug.Log("Found cached sprites: " + srs.Length);
        for (int i = 0; i < srs.Length; i++) {
            SpriteRenderer sr = srs[i];
            // Keyed by sprite name; a repeated name overwrites the earlier entry.
            Ingredient.SpriteCache[sr.sprite.name] = sr.sprite;
            Debug.Log("cached sprite: " + sr.sprite.name);
        }

        instance = this;
        // Restores the size reached in earlier sessions; NewOrder may replace it with a saved
        // value.
        burgerSize = AppController.appInstance.playerData.burgerSize;
        emitter = IngredientEmitter.instance;

        //calculate the width of the screen in world units
        Vector3 screenPos = new Vector3(Screen.width, 0, 1);
        // Depth 1 matches the depth used for pointer input in Update, so both conversions share
        // one horizontal scale.
        Vector3 worldScreenBounds = Camera.main.ScreenToWorldPoint(screenPos);
        worldWidth = worldScreenBounds.x;
        accelTarget = worldWidth / 2.0f;

        // A value of 0 selects tilt steering; any other value selects pointer steering.
        useTouch = (AppController.appInstance.playerData.touchControls == 0) ? false : true;

        txfactor = worldWidth / 2.0f + (worldWidth / 2.0f) * AppController.appInstance.playerData.tiltSense;

        //associate the 4 HUD vars
        this.checks = new Image[6] { this.check0, this.check1, this.check2, this.check3, this.check4, this.check5 };
        this.oIngs = new Image[6] { this.oIng0, this.oIng1, this.oIng2, this.oIng3, this.oIng4, this.oIng5 };
        this.oLbls = new Text[6] { this.oLbl0, this.oLbl1, this.oLbl2, this.oLbl3, this.oLbl4, this.oLbl5 };

        //init HUD
        topHud.SetActive(false);
        tipStr = "% " + Language.Get("HUD_TIP").ToUpper();

        orderStartView = orderStartObj.GetComponent<OrderStartView>();
        orderCompleteView = orderCompleteObj.GetComponent<OrderCompleteView>();
        orderFailView = orderFailObj.GetComponent<OrderFailController>();
        

        //init burger data
        burger = burgerGO.GetComponent<IngredientStack>();
        // activeOrder is usually still unset here; NewOrder below resets the burger again with the
        // chosen order.
        burger.Reset(activeOrder, burgerSize);

        //emitter gObj disabled until correct order is chosen
        emitter.gameObject.SetActive(false);
        // Returns at once while activeOrder is null; NewOrder rebuilds the HUD afterwards.
        resetTopHud();

        AppNavigation.LocalizeTexts(gameObject,true);

        //parallax
        Image bgImg = bg1.GetComponent<Image>();
        bg1rt = bg1.GetComponent<RectTransform>();
        Image bg2Img = bg2.GetComponent<Image>();
        RectTransform bg2rt = bg2.GetComponent<RectTransform>();
        screenRatio = ((float)Screen.width / (float)Screen.height);
        // Height-to-width ratio of the sprite, used to size each image at full canvas width
        // without stretching.
        float bg1aspect = bgImg.sprite.rect.height / bgImg.sprite.rect.width;
        float bg2aspect = bg2Img.sprite.rect.height / bg2Img.sprite.rect.width;
        bg1rt.anchorMin = new Vector2(0.0f, 0.0f);
        // The image's share of canvas height at full width equals aspect times screen ratio. A
        // 1024x2048 sprite (aspect 2) on a 1080x1920 screen (ratio 0.5625) gives 1.125, so bg1
        // reaches past the top edge.
        bg1rt.anchorMax = new Vector2(1.0f, bg1aspect * screenRatio);
        // bg2 starts where bg1 ends, stacking the two images vertically.
        bg2rt.anchorMin = new Vector2(0.0f, bg1rt.anchorMax.y);
        bg2rt.anchorMax = new Vector2(1.0f, bg2rt.anchorMin.y + bg2aspect * screenRatio);
        // Both offsets move bg2 down one canvas unit, so its bottom overlaps bg1's top by one
        // unit.
        bg2rt.offsetMin = new Vector2(0.0f, -1.0f);
        bg2rt.offsetMax = new Vector2(0.0f, -1.0f);

        bgRect = bgPanel.GetComponent<RectTransform>();
        Vector3 burgerCanvasPos = burgerGO.transform.position;
        burgerStartWPos = burgerCanvasPos;
        // Two points one world unit apart vertically; their canvas y difference gives wy1Canvas.
        Vector3 wOne1 = WorldToCanvas(burgerCanvasPos);
        Vector3 wOne2 = WorldToCanvas(new Vector3(burgerCanvasPos.x, burgerCanvasPos.y + 1.0f, burgerCanvasPos.z));
        wy1Canvas = wOne2.y - wOne1.y;

        // Places one name marker per positive leaderboard score at the canvas height that stack
        // height would reach.
        if(AppController.appInstance.skyBoard != null) {
            foreach(string n in AppController.appInstance.skyBoard.Keys) {
                long s = AppController.appInstance.skyBoard[n];
                Log.Out("Score: " + n + ", " + s);

                if(s > 0) {
                    UnityEngine.Object scoreAsset = Resources.Load("Prefabs/SkyScore");
                    GameObject score = (GameObject)UnityEngine.Object.Instantiate(scoreAsset);
                    score.transform.SetParent(scoresRect.transform);

                    RectTransform scoreRect = score.GetComponent<RectTransform>();
                    // Canvas y of the burger's start plus the score converted to canvas units:
                    // with wOne1.y = 200, wy1Canvas = 50 and s = 30 this gives 1700.
                    float hScoreTarg = wOne1.y + (s * wy1Canvas);
                    scoreRect.anchorMin = new Vector2(0.0f, 0.0f);
                    scoreRect.anchorMax = new Vector2(0.5f, 0.06f);
                    // Equal offsets on both corners shift the rect up without changing the size
                    // set by its anchors.
                    scoreRect.offsetMin = new Vector2(0.0f, hScoreTarg);
                    scoreRect.offsetMax = new Vector2(0.0f, hScoreTarg);
                    // SetParent keeps the world transform, so the local scale is reset to match
                    // the canvas.
                    scoreRect.localScale = Vector3.one;

                    Text[] texts = score.GetComponentsInChildren<Text>();
                    foreach(Text t in texts) {
                        t.text = n;
                    }

                    skyScores.Add(score);
                }
            }
        }

        NewOrder();

        orderStartView.UpdateWithOrder(activeOrder, burgerSize);
    }

    private Vector2 WorldToReferencePoint(Vector3 pos) {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(pos);
        CanvasScaler cs = bgPanel.transform.parent.GetComponent<CanvasScaler>();
        float scaleW = cs.referenceResolution.x / Screen.width;
        float scaleH = cs.referenceResolution.y / Screen.height;
        Vector2 screenScaled = new Vector2(screenPoint.x * scaleW, screenPoint.y * scaleH);
        return screenScaled;
    }

    /// <summary>
    /// Viewport coordinates (0..1) scaled by the root canvas size. Viewport y 0.25 on a canvas 1920
    /// high gives 480; z stays the viewport depth.
    /// </summary>
    private Vector3 WorldToCanvas(Vector3 worldPos) {
        Vector3 p = Camera.main.WorldToViewportPoint(worldPos);
        p.x *= rootCanvasRect.rect.width;
        p.y *= rootCanvasRect.rect.height;
        return p;
    }

    /// <summary>
    /// Resets the scale first, so repeated calls never start from a part-scaled state. It then
    /// tweens to bscale and back, 0.1 s each way, over two ping-pong iterations.
    /// </summary>
    public static void bounce(Transform trans, float bscale = 1.25f) {
        trans.localScale = Vector3.one;
        Go.to(trans, 0.1f, new GoTweenConfig().scale(bscale).setIterations(2, GoLoopType.PingPong));
    }

    void Update () {
        if (gState == GameState.GamePlay) {
            // While the stack holds no more than emitter.replaySize items, the emitter is in
            // replay mode and neither steering nor playSeconds advance.
            if (burger.IngCount() <= emitter.replaySize) {
                emitter.isReplaying = true;
            }
            else {
                emitter.isReplaying = false;

                //using acceleration, move burger towards tap position
                if (!useTouch) {
                    // Maps tilt onto the screen: centre plus half-width times accel.x times
                    // tiltSense. With worldWidth 10, accel.x 0.5 and sense 1 this gives 5 + 5 *
                    // 0.5 = 7.5, which is then clamped to 0..10.
                    newTargetX = worldWidth / 2.0f + (worldWidth / 2.0f) * Input.acceleration.x * AppController.appInstance.playerData.tiltSense;
                    if (newTargetX > worldWidth) {
                        newTargetX = worldWidth;
                    }
                    else if (newTargetX < 0) {
                        newTargetX = 0;
                    }
                    // Closes 1/2.4 of the remaining gap per 1/60 s, scaled by deltaTime. From 5
                    // toward 7.5 in one 60 fps frame it moves to about 6.04.
                    accelTarget += (newTargetX - accelTarget) / (2.4f) * Time.deltaTime * 60;
                    burger.targetX = accelTarget;
                }
                else {
                    // The pointer x is converted at depth 1 and followed directly, with no easing.
                    inputPos = Input.mousePosition;
                    inputPos.z = 1.0f;
                    worldPos = Camera.main.ScreenToWorldPoint(inputPos);
                    burger.targetX = worldPos.x;
                }

                playSeconds += Time.deltaTime;
            }
        }

        // Escape pauses during play and leaves to home from the pause state; in any other state it
        // acts like the back button.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (gState == GameState.GamePlay) {
                ToPauseState();
            }
            else if (gState == GameState.GamePlayPaused) {
                //go back to home
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                // Saves before leaving so the current burger can be resumed.
                SaveBurgerProgress();
                NavController.DequeueDialog();
                NavController.PopScene();
            }
            else {
                BackButton();
            }
        }
    }

    /// <summary>
    /// The emitter pass runs before TryEmit, so emission sees neededTypes after this step's
    /// checklist changes.
    /// </summary>
    void FixedUpdate () {
        //this is where ingredients are emitted and dropped
        if (gState == GameState.GamePlay) {
            IngType newDropType = emitter.UpdateIngredients(burger);
            if (newDropType != IngType.None) {
                updateTopHudWithNewIngredient(newDropType);
            }
            emitter.TryEmit(neededTypes);
            burger.UpdateStack();

            ScrollBG();
        }
        else if (gState == GameState.OrderStart) {
            // Also runs during OrderStart, so the background eases back to zero after NewOrder
            // clears scrollY.
            ScrollBG();
            burger.UpdateStack();
        }
    }

    public void BackButton() {
        // While the buy-zaps panel is shown, back closes it instead of leaving the scene.
        if(buyZapsObj.activeSelf) {
            DismissBuyZaps();
        }
        else {
            AppController.appInstance.PopScene();
        }
    }

    /// <summary>
    /// Moves the background 1/40 of the way to its target each fixed step: from 0 toward a target
    /// of -500 the first step reaches -12.5. The scores panel tracks the burger's height directly,
    /// without easing.
    /// </summary>
    private void ScrollBG() {
        oldPos = bgRect.anchoredPosition;
        pixelY = scrollY * wy1Canvas;
        newY = oldPos.y + ((pixelY - oldPos.y) / 40.0f);
        anchorPos.x = oldPos.x;
        anchorPos.y = newY;
        bgRect.anchoredPosition = anchorPos;

        anchorPos.x = 0.0f;
        anchorPos.y = (burgerGO.transform.position.y - burgerStartWPos.y) * wy1Canvas;
        scoresRect.anchoredPosition = anchorPos;
    }

    private void updateTipLbl() {
        tipLbl.text = burger.TipPercent() + tipStr;
    }

    /// <summary>
    /// Hides all six slots, then shows one per order entry with the count needed at the current
    /// burgerSize.
    /// </summary>
    private void resetTopHud() {
        if (activeOrder == null) return;

        hudPrice.text = burger.StackPriceStr();
        updateTipLbl();
        for (int i=0; i<6; i++) {
            checks[i].gameObject.SetActive(false);
            oIngs[i].gameObject.SetActive(false);
            oLbls[i].gameObject.SetActive(false);
        }
        for (int i=0; i<activeOrder.Count; i++) {
            IngType type = activeOrder.IngTypeAtIndex(i);
            Image ingImg = oIngs[i];
            Image checkBox = checks[i];
            Text countLbl = oLbls[i];

            //setup checklist item
            Sprite boxImg = Ingredient.SpriteCache["hud_box"];
            checkBox.overrideSprite = boxImg;
            countLbl.gameObject.SetActive(true);

            //setup ingredient item
            int count = activeOrder.IngCountAtIndex(i, burgerSize);
            Sprite newImg = Ingredient.SpriteCache["ing" + (int)type];
            ingImg.overrideSprite = newImg;
            ingImg.gameObject.SetActive(true);
            checkBox.gameObject.SetActive(true);
            countLbl.text = count.ToString();
            countLbl.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs for each type the emitter reports. Only the first order slot matching the type is
    /// handled before returning, so the top bun and wrong-ingredient branches are reached only for
    /// types not in the order.
    /// </summary>
    private void updateTopHudWithNewIngredient(IngType t) {
        hudPrice.text = burger.StackPriceStr();
        updateTipLbl();

        if (burger.stackHeight() >= BURGER_SCROLL_HEIGHT) {
            // Scroll target grows with height past the threshold, one fifth of the excess; below
            // the threshold scrollY keeps its last value.
            scrollY = -(burger.stackHeight() - BURGER_SCROLL_HEIGHT) / (5.0f);
        }

        //search hud items for this ingredient
        bool played = false;
        for (int i=0; i<activeOrder.Count; i++) {
            if (t == activeOrder.IngTypeAtIndex(i)) {
                Image checkBox = checks[i];
                Text countLbl = oLbls[i];
                // The label text is itself the remaining-count state, so it must stay a plain
                // integer.
                int cnt = int.Parse(countLbl.text);
                if (cnt > 0) {
                    cnt--;
                    countLbl.text = cnt.ToString();
                    bounce(countLbl.transform);

                    if (cnt == 0) {
                        //necessary ingredients acquired for this option
                        countLbl.gameObject.SetActive(false);
                        Sprite newImg = Ingredient.SpriteCache["hud_box_checked"];
                        checkBox.overrideSprite = newImg;
                        bounce(checkBox.transform);

                        neededTypes.Remove(t);

                        // After removal, one remaining type means the final check; for ordinary
                        // orders the one left is TopBun.
                        NBSoundManager.PlaySound(neededTypes.Count == 1 ? "checkofflast" : "checkoff", 2.0f);
                        played = true;
                    }
                }
                //since this box has not been "checked", the player must have hit another ingredient
                if (!played && cnt > 0) {
                    NBSoundManager.PlaySound("hit_pos", 2.0f);
                    played = true;
                }
                else if (!played) {
                    //successful ingredient given to player already completed
                    NBSoundManager.PlaySound("hit_neg");
                    Handheld.Vibrate();
                    played = true;
                }

                return;
            }
        }

        //check if this is the bun
        //Top Bun is always last (not included in order dictionary)
        if (t == IngType.TopBun) {
            //OrderComplete or OrderFailed
            PlayerPrefs.DeleteKey("orderProgress");
            AppController.appInstance.playerData.playSeconds += (int)this.playSeconds;

            if (burger.OrderCompleted()) {
                //Complete!
                ToCompletedState();
            }
            else {
                //Failed!
                ToFailedState();
            }
            return;
        }
        //assume wrong ingredient
        if (!played) {
            // For the sky burger, unlisted ingredients get the positive sound and no vibration.
            if(activeOrder == OrderTable.skyBurger) {
                NBSoundManager.PlaySound("hit_pos", 2.0f);
            }
            else {
                NBSoundManager.PlaySound("hit_neg");
                Handheld.Vibrate();
            }
        }
    }

    //ingredient fell off / missed the stack
    public void IngMissed(Ingredient i) {
        if (burger.IngredientNeeded(i.GetType())) {
            burger.ReduceTip();
            updateTipLbl();

            perfectBurger = false;
        }
    }

    /// <summary>
    /// Only enters pause from active play; other states return unchanged.
    /// </summary>
    public void ToPauseState() {
        if(gState != GameState.GamePlay) {
            return;
        }

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        gState = GameState.GamePlayPaused;
        NavController.ShowDialog("", Language.Get("LBL_PAUSED"), Language.Get("BTNLBL_QUIT"), Language.Get("BTNLBL_PLAY"), HandlePauseDialog);
    }
    /// <summary>
    /// Button 0 of the pause dialog quits to home after saving; any other button resumes play.
    /// </summary>
    private void HandlePauseDialog(int btnIndex) {
        if (btnIndex == 0) {
            //Quit signal: go back to the home screen, saving the current burger progress

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            SaveBurgerProgress();
            NavController.DequeueDialog();
            NavController.PopScene();
        }
        else {
            //any other button press: change state to PlayState
            gState = GameState.GamePlay;
            // Resuming with tilt control restores NeverSleep, matching ToPlayState.
            if(!useTouch) {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
    }

    /// <summary>
    /// NewOrder parses this string as "orderIndex:burgerSize:comma-separated stack", with a
    /// negative index for the sky burger.
    /// </summary>
    private void SaveBurgerProgress() {
        string saveStr = burger.SaveString();
        Log.Out("oSaveStr: " + saveStr);
        PlayerPrefs.SetString("orderProgress", saveStr);
    }

    /// <summary>
    /// Called when play begins after the order-start view. The emitter is enabled and the timer
    /// cleared; touch control keeps the system sleep setting.
    /// </summary>
    public void ToPlayState() {
        Log.Out("ToPlayState, order: " + activeOrder.name);
        if (!useTouch) {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        playSeconds = 0.0f;
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("NewOrderOut", 0.0f);

        emitter.gameObject.SetActive(true);
        emitter.timeSinceLastEmit = -1.0f;

        gState = GameState.GamePlay;
        pauseGO.SetActive(true);
        System.GC.Collect();
    }

    /// <summary>
    /// Steps run in this order: credit cents, update records and leaderboards, raise burgerSize,
    /// check the level, save, then test achievements. Achievements therefore see the raised size:
    /// finishing size 5 leaves burgerSize 6, which passes the Gold Burger test "&gt; 5".
    /// </summary>
    public void ToCompletedState() {
        pauseGO.SetActive(false);
        NBSoundManager.PlaySound("bell",4.0f);
        orderCompleteView.UpdateWithOrder(activeOrder, burgerSize, burger);
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("OrderCompleteIn", 0.0f);
        gState = GameState.OrderCompleted;

        //update player data
        PlayerData pData = AppController.appInstance.playerData;
        // Credited to both the spendable and lifetime totals.
        int stackPrice = burger.TotalStackPrice();
        pData.playerCents += stackPrice;
        pData.totalCentsEarned += stackPrice;
        pData.totalBurgers += 1;

        if (stackPrice > pData.bestBurgerCents) {
            pData.bestBurgerCents = stackPrice;
        }
        if (burgerSize > pData.highestOrder) {
            pData.highestOrder = burgerSize;
            AppController.ReportScore(pData.highestOrder, "com.cymetor.skyburger.highestorder");
        }

        //submit sky burger height
        if (activeOrder == OrderTable.skyBurger) {
            AppController.ReportScore((long)burger.stackHeight(), AppController.skyBoardID);
        }

        //update all leaderboards
        AppController.ReportScore(pData.totalCentsEarned, "com.cymetor.skyburger.wages");
        AppController.ReportScore(pData.playSeconds/60, "com.cymetor.skyburger.worktime");
        AppController.ReportScore(pData.totalBurgers, "com.cymetor.skyburger.burgersserved");
        AppController.ReportScore(stackPrice, "com.cymetor.skyburger.bestburger");

        //up the burger!
        burgerSize++;

        //save playerData record
        pData.burgerSize = burgerSize;

        //check for level change (sets playerRank, unlocks new rank, etc)
        AppController.appInstance.CheckPlayerLevel();

        //save game
        AppController.appInstance.SaveGame();
        
        //ACHIEVEMENTS
        //moneybags
        if (pData.totalCentsEarned >= 2500000) {
            AppController.SubmitAchievement("com.cymetor.skyburger.moneybags");
        }

        //Lunar Lander
        if (burger.stackHeight() >= 12500.0f) {
            AppController.SubmitAchievement("com.cymetor.skyburger.lunarlander");
        }

        //Speed Stacker
        if (playSeconds <= 10.0f) {
            AppController.SubmitAchievement("com.cymetor.skyburger.speedstacker");
        }

        //The Gold Burger
        if (burgerSize > 5 && perfectBurger) {
            AppController.SubmitAchievement("com.cymetor.skyburger.goldburger");
        }

        //EOTM
        if (stackPrice >= 25000) {
            AppController.SubmitAchievement("com.cymetor.skyburger.employeeofthemonth");
        }

        //Overtime
        if (pData.playSeconds >= 3*60*60) {
            AppController.SubmitAchievement("com.cymetor.skyburger.overtime");
        }

        //Customer Satisfaction
        if (burger.TipPercent() >= 100) {
            AppController.SubmitAchievement("com.cymetor.skyburger.customersatisfaction");
        }

        //Year of the burger
        if(pData.totalBurgers >= 365) {
            AppController.SubmitAchievement("com.cymetor.skyburger.yearoftheburger");
        }

        //Burger Zen
        if(burgerSize >= 15) {
            AppController.SubmitAchievement("com.cymetor.skyburger.burgerzen");
        }
    }

    /// <summary>
    /// Keeps the failed size for a possible zap, then resets the size to 1 and saves it.
    /// </summary>
    public void ToFailedState() {
        pauseGO.SetActive(false);
        NBSoundManager.PlaySound("buzzer", 2.0f);
        orderFailView.UpdateWithBurger(burger);
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("OrderFailIn", 0.0f);
        gState = GameState.OrderFailed;

        Log.Out("ToFailedState!");

        //reset burgerSize
        failedOrder = activeOrder;
        failedBurgerSize = burgerSize;
        burgerSize = 1;
        AppController.appInstance.playerData.burgerSize = burgerSize;
        AppController.appInstance.SaveGame();
    }

    public void OrderCompleteDismissed() {
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("OrderCompleteOut", 0.0f);
        // NewOrder runs before the state returns to OrderStart, so FixedUpdate next updates the
        // fresh burger.
        NewOrder();
        gState = GameState.OrderStart;
    }

    public void OrderFailNextPressed() {
        OrderFailDismissed();

        FlurryPlugin.instance.LogEvent("ORDER_FAILED", "path", "Next");
    }

    /// <summary>
    /// forceOrder selects a specific next order, but saved progress in NewOrder takes priority over
    /// it.
    /// </summary>
    public void OrderFailDismissed(Order forceOrder = null) {
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("OrderFailOut", 0.0f);
        NewOrder(forceOrder);
        gState = GameState.OrderStart;
    }

    /// <summary>
    /// One zap resumes the failed burger; without enough zaps the buy panel opens.
    /// </summary>
    public void BunZapperTapped() {
        int zapCost = 1;
        if (AppController.appInstance.playerData.playerZaps >= zapCost) {
            
            FlurryPlugin.instance.LogEvent("ORDER_FAILED", "path", "Zap Used");

            AppController.appInstance.playerData.playerZaps -= zapCost;
            DoZap();
        }
        else {
            //show dialog
            FlurryPlugin.instance.LogEvent("ORDER_FAILED", "path", "Buy Zaps");

            ShowBuyZaps();
        }
    }

    /// <summary>
    /// Brings back the failed size and clears the emitter before resuming play. It sets
    /// timeSinceLastEmit to -2, below the -1 used in ToPlayState.
    /// </summary>
    private void DoZap() {
        // The failed landing already added this order's seconds, so the timer starts again.
        playSeconds = 0.0f;
        // Saves the zap deduction made by the caller.
        AppController.appInstance.SaveGame();
        burger.ZapBun();
        burgerSize = failedBurgerSize;

        NBSoundManager.PlaySound("zap");

        //Destroy all emitted ingredients
        emitter.Reset();
        emitter.timeSinceLastEmit = -2.0f;

        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("OrderFailZapped", 0.0f);
        gState = GameState.GamePlay;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        pauseGO.SetActive(true);
    }

    private void ShowBuyZaps() {
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("BuyZapsIn", 0.0f);
    }

    private void DismissBuyZaps() {
        Animator anim = gameObject.GetComponent<Animator>();
        anim.CrossFade("BuyZapsOut", 0.0f);
    }

    /// <summary>
    /// Shows loading and asks for a restart video; its completion callback resumes through DoZap.
    /// </summary>
    public void VideoRestartTapped() {
        Log.Out("VideoRestartTapped");

        FlurryPlugin.instance.LogEvent("ORDER_FAILED", "path", "Video Restart");

        NavController.showLoading();
        AppController.appInstance.TryShowRestartVideo(OnVideoRestartCompleted);
    }

    public void OnVideoRestartCompleted() {
        //zap if the video plays, regardless if it is a reward ad or not.
        DoZap();
    }

    /// <summary>
    /// Saved progress, if any, decides the order and size and is then deleted, so it is used only
    /// once. Otherwise every burgerSize divisible by 5 (5, 10, 15) is a sky burger, and the rest
    /// draw a random order for the player's rank that differs from the previous random one.
    /// </summary>
    void NewOrder(Order forceOrder=null) {
        //pull from player prefs in case we need to restart a burgerSize
        string prog = PlayerPrefs.GetString("orderProgress");
        int[] restartStack = new int[0];
        Log.Out("oProg: " + prog);
        // "3:7:1,4,2" yields order 3, size 7 and stack [1,4,2]; "-1:5:" yields the sky burger at
        // size 5 with an empty stack.
        if(prog.Length > 0) {
            string[] burgComps = prog.Split(':');
            int orderIndex = int.Parse(burgComps[0]);
            int restartBurgerSize = int.Parse(burgComps[1]);
            if(burgComps.Length > 2 && burgComps[2].Length > 0) {
                string[] ssArr = burgComps[2].Split(',');
                restartStack = new int[ssArr.Length];
                for(int i=0; i<ssArr.Length; i++) {
                    restartStack[i] = int.Parse(ssArr[i]);
                }
            }
            else {
                restartStack = new int[0];
            }

            //sky burger ==> orderInd -1
            if(orderIndex < 0) {
                forceOrder = OrderTable.skyBurger;
            }
            else {
                forceOrder = OrderTable.OrderAtIndex(orderIndex);
            }
            burgerSize = restartBurgerSize;
            PlayerPrefs.DeleteKey("orderProgress");
        }

        NBSoundManager.PlaySound("tear");

        neededTypes.Clear();
        if (forceOrder != null) {
            activeOrder = forceOrder;
        }
        else if (burgerSize % 5 == 0) {
            activeOrder = OrderTable.skyBurger;
            NBSoundManager.PlaySound("cheer");
            scoresRect.gameObject.SetActive(true);
        }
        else {
            scoresRect.gameObject.SetActive(false);
            activeOrder = OrderTable.RandomOrder(AppController.appInstance.playerData.playerRank);
            // Rerolls until the order differs from the last random choice.
            while (activeOrder == prevActiveOrder) {
                activeOrder = OrderTable.RandomOrder(AppController.appInstance.playerData.playerRank);
            }
            prevActiveOrder = activeOrder;
        }

        for (int i=0; i<activeOrder.Count; i++) {
            neededTypes.Add(activeOrder.IngTypeAtIndex(i));
        }
        if (activeOrder != OrderTable.skyBurger) {
            neededTypes.Add(IngType.TopBun);
        }
        Log.Out("NEW ORDER: " + activeOrder.name + ", size: " + burgerSize);

        burger.Reset(activeOrder, burgerSize);

        // Reset comes first, so restored progress is applied to an empty emitter.
        emitter.Reset();
        if(prog.Length > 0) {
            emitter.SetProgress(restartStack);
        }
        // Difficulty grows with size: at size 4 the fall speed is base + 0.75 and the emit
        // interval base - 0.1 s. The sky burger instead uses fixed offsets of +2.25 and -1/3 s.
        if (activeOrder == OrderTable.skyBurger) {
            emitter.fallSpeed = emitter.baseFallSpeed + 2.25f;
            emitter.emitRateSeconds = emitter.baseEmitRateSeconds - (1.0f/3);
        }
        else {
            emitter.fallSpeed = emitter.baseFallSpeed + (burgerSize - 1) * .25f;
            emitter.emitRateSeconds = emitter.baseEmitRateSeconds - (burgerSize - 1) * (1.0f/30);
        }

        resetTopHud();
        scrollY = 0.0f;
        
        perfectBurger = true;
        Log.Out("EMITTER: " + emitter);
        emitter.SetOrder(activeOrder);

        orderStartView.UpdateWithOrder(activeOrder, burgerSize);

        // The system sleep setting applies until play starts.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        System.GC.Collect();
    }

    private float lastGC;
    /// <summary>
    /// Scratch values for ScrollBG and Update, kept as fields and overwritten on every call.
    /// </summary>
    private float newY;
    private float pixelY;
    private Vector2 oldPos;
    private Vector2 anchorPos;
    private float newTargetX;
    private float txfactor;
    private Vector3 worldPos;
    private Vector3 inputPos = new Vector3();
}
