/*
 * Keeps the game's shared state in one singleton that is created the first time appInstance is
 * used. Its constructor loads the saved PlayerData, opens the main menu, starts music, and wires
 * Android billing and analytics. Other code reads and changes playerData directly, then calls
 * SaveGame to store it as JSON in PlayerPrefs and, when enabled, in Google Play saved games.
 * Sign-in, leaderboards and achievements go through one-shot event handlers for Google Play or
 * Game Center, and purchases from either store end in GivePurchase. InitAds must run before any
 * rewarded video request, because the video flow uses the plugin it creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using Newtonsoft.Json;
using SponsorPay;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A thin wrapper over Debug.Log, used for most of the diagnostic output below.
/// </summary>
public class Log
{
	public static void Out (object msg)
	{
		Debug.Log (msg);
	}
}

public class AppController
{
	/// <summary>
	/// Makes Game Center setup subscribe its handlers at most once per instance.
	/// </summary>
	bool GCAuthAttempted = false;
	/// <summary>
	/// Set on the first InitAds call, so later calls return at once and never create a second
	/// plugin object.
	/// </summary>
	bool AdsInitted = false;
	/// <summary>
	/// Static, so Google Play sign-in is tried at most once per process, even when that attempt
	/// fails.
	/// </summary>
	public static bool PlayAuthAttempted = false;

	private static AppController _instance;

	public PlayerData playerData;
	private GameObject	sponsorPlayGO;
	private SponsorPayPlugin sponsorPayPlugin;
	/// <summary>
	/// Set by TryShowRestartVideo and invoked only when the video result is CLOSE_FINISHED. Each
	/// new request replaces the previous callback.
	/// </summary>
	Action OnRestartVideoCompleted;
	/// <summary>
	/// Maps player name to score for the sky leaderboard, friends only and all time. Either store's
	/// loader rebuilds it from scratch, and when two entries share a name the later score wins.
	/// </summary>
	public Dictionary<string, long> skyBoard;
	bool _gpGamesTryLogin = false;

	//Sky Burger leaderboard
	public static string skyBoardID = "CggI3OHMolEQAhAR";
	
	//Free Cash value
	public static int FreeCashBuxAmt = 50;


	/// <summary>
	/// Runs once, from the appInstance getter. A fixedDeltaTime of 1/180 gives three physics steps
	/// per frame at the 60 fps target.
	/// </summary>
	public AppController ()
	{
		Log.Out ("AppController init...");
		Application.targetFrameRate = 60;
		Time.fixedDeltaTime = 1.0f / 180;

		playerData = new PlayerData();

		// Replaces the PlayerData created just above whenever a saved copy exists in PlayerPrefs.
		LoadGame ();


		NavController.PushScene("MainMenu");

		NBSoundManager.Init();
		NBSoundManager.PlayMusicTrack(0);

		//FB init
		NBFB.Init();

		//In app setup
		AndroidInAppPurchaseManager.ActionProductPurchased += OnAndroidProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProcessingConsumeProduct;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnAndroidBillingConnected;
		// The three billing handlers are subscribed before loadStore, so the setup-finished event
		// reaches OnAndroidBillingConnected.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();

		InitAnalytics();
	}

	public static event CloudDataChangedHandler OnCloudDataChange;

	public delegate void CloudDataChangedHandler();

	//reference for your app
	public static AppController appInstance {
		get {
			// Creation is lazy, so the constructor's side effects (scene push, music, store load)
			// happen on whichever caller touches appInstance first.
			if (_instance == null) {
				_instance = new AppController();
			}
			
			return _instance;
		}
	}

	public void InitAds() {
		// TryShowRestartVideo uses sponsorPayPlugin, which is only assigned below, so this method
		// must have run before any video is requested.
		if (AdsInitted) { return; }
		AdsInitted = true;

		//Sponsorpay setup
		this.sponsorPlayGO = new GameObject("SponsorPlayObject");
		// Keeps the plugin host alive across scene loads, so its callbacks keep arriving after the
		// menu changes.
		GameObject.DontDestroyOnLoad(this.sponsorPlayGO);
		this.sponsorPlayGO.AddComponent<SponsorPayPluginMonoBehaviour>();
		this.sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		
		this.sponsorPayPlugin.Start("YOUR_SPONSORPAY_APP_ID",
		                            null,
		                            "YOUR_SPONSORPAY_SECURITY_TOKEN");

		this.sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
		this.sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
		this.sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
		this.sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived; 

	}

	//fire up optional analytic libs here
	public void InitAnalytics() {
		// Other platforms start no analytics session, and FREE_CASH events are still logged
		// through the same plugin.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin.instance.StartSession("YOUR_IOS_FLURRY_API_KEY");
		}
		
		if (Application.platform == RuntimePlatform.Android) {
			FlurryPlugin.instance.StartSession("YOUR_ANDROID_FLURRY_API_KEY");
		}
	}

	//social setup methods here
	public void AuthenticateSocial ()
	{
		AuthenticateGooglePlayServices ();
	}

	public void AuthenticateGooglePlayServices ()
	{
		if (PlayAuthAttempted) {
			return;
		}
		PlayAuthAttempted = true;

		// When already connected, no handler is subscribed here and leaderboards are not loaded
		// from this method.
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			
		} else {
			// The handler is subscribed before Connect, so the connection result is delivered to
			// ActionConnectionResultReceived.
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			Debug.Log("Connected!");
			// Leaderboards are loaded only after a successful connection, and OnLeaderBoardsLoaded
			// removes itself once it runs.
			GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
			SA_Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
		} else {
			//you have already started connectoon, and it failed

			Debug.Log("Cnnection failed with code: " + result.code.ToString());
		}
	}

	void OnLeaderBoardsLoaded (GooglePlayResult result) {
		// Removing the handler first keeps a later LoadLeaderBoards call from running it again.
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;

		if(result.isSuccess) {
			
			if (SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(skyBoardID) == null) {
				Debug.Log("Leader boards loaded," + skyBoardID + " not found in leader boards list");
			} else {

				GPLeaderBoard lb = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard (skyBoardID);
				skyBoard = new Dictionary<string, long>();
				// Only friends' all-time scores are copied, keyed by player name.
				foreach (GPScore score in lb.GetScoresList( GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS)) {
				
					skyBoard[score.Player.name] = score.LongScore;
					Log.Out ("Score: " + score.Player.name + ", " + score.LongScore);
				}

			}

			
		} else {
			//Failed to load lboards
			AndroidMessage.Create ("Leader-Boards Loaded error: ", result.message);
		}
	}

	/// <summary>
	/// Raises OnCloudDataChange only when at least one listener is subscribed, so the event is
	/// never invoked as null.
	/// </summary>
	public static void triggleCloudDataChange() {
		if (OnCloudDataChange != null) { OnCloudDataChange(); }
	}


	//Only use this after login and in iPhone
	public void AuthenticateGameCenter ()
	{
		if (GCAuthAttempted) { return; }

		// Both handlers are attached before Init, and the guard flag is set only afterwards.
		GameCenterManager.OnAuthFinished += OnAuthFinished;
		GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;
		GameCenterManager.Init ();
		GCAuthAttempted = true;
	}

	void OnAuthFinished (ISN_Result res)
	{
		if (res.IsSucceeded) {

			// On success, loads friends' sky scores into skyBoard via OnScoresListLoaded and turns
			// on the achievement banner.
			PullSkyBurgerHeights();
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
	}


	//report any score via this method
	public static void ReportScore (long score, string leaderboardID)
	{
		Log.Out ("Reporting score " + score + " on leaderboard " + leaderboardID);

		// Maps a store-style leaderboard ID to its Google Play ID. An unrecognised ID leaves
		// playID empty, yet the score is still submitted to Google Play on every platform.
		string playID = string.Empty;
		switch (leaderboardID) {
			case "com.cymetor.skyburger.rank":
				playID = "CggI3OHMolEQAhAL";
				break;
			case "com.cymetor.skyburger.highestorder":
				playID = string.Empty;
				break;
			case "com.cymetor.skyburger.wages":
				playID = "CggI3OHMolEQAhAM";
				break;
			case "com.cymetor.skyburger.worktime":
				playID = "CggI3OHMolEQAhAN";
				break;
			case "com.cymetor.skyburger.burgersserved":
				playID = "CggI3OHMolEQAhAO";
				break;
			case "com.cymetor.skyburger.bestburger":
				playID = "CggI3OHMolEQAhAP";
				break;

		}
		// Checked after the switch, so skyBoardID passes through unchanged as its own Google Play
		// ID.
		if (leaderboardID == skyBoardID) {
			playID = skyBoardID;
			NBUtils.Log("SKYBURGER!!!!!!!!!!!");
		}

		SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(playID, score);
	}

	static void OnScoreSubmited (ISN_Result result)
	{
		// One-shot handler: it unsubscribes itself before reporting the outcome.
		GameCenterManager.OnScoreSubmitted -= OnScoreSubmited;

		if (result.IsSucceeded) {
			Log.Out ("Score Submited: ");
		} else {
			Log.Out ("Score Submit Failed");
		}
	}

	public void PullSkyBurgerHeights()
	{
		// Requests friends' all-time scores for skyBoardID. The result arrives in
		// OnScoresListLoaded, which AuthenticateGameCenter subscribed.
		GameCenterManager.LoadScore(skyBoardID, 1, 20, GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
	}
	
	void OnScoresListLoaded (ISN_Result res) {
		if(res.IsSucceeded) {
			Debug.Log ("Scores loaded");

			GK_Leaderboard lb = GameCenterManager.GetLeaderboard(skyBoardID);
			// Rebuilt on every successful load, so scores from an earlier load or from the Google
			// Play path are discarded. Keys here are display names.
			skyBoard = new Dictionary<string, long>();
			foreach(GK_Score score in lb.GetScoresList( GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS)) {
				
				skyBoard[score.Player.DisplayName] = score.LongScore;
				Log.Out ("Score: " + score.Player.DisplayName + ", " + score.LongScore);
			}
			
		} else {
			Log.Out ("Failed to load scores");
		}
	}

	//achievements
	public static void SubmitAchievement(string achID) {
		Log.Out ("SubmitAchievement: " + achID);
		
		// Works like ReportScore: the store-style ID picks a Google Play ID, an unknown ID stays
		// empty, and the unlock is always sent to Google Play.
		string playID = string.Empty;
		
		switch (achID) {
			case "com.cymetor.skyburger.moneybags":
				playID = "CggI3OHMolEQAhAB";
				break;
			case "com.cymetor.skyburger.lunarlander":
				playID = "CggI3OHMolEQAhAC";
				break;
			case "com.cymetor.skyburger.speedstacker":
				playID = "CggI3OHMolEQAhAD";
				break;
			case "com.cymetor.skyburger.goldburger":
				playID = "CggI3OHMolEQAhAE";
				break;
			case "com.cymetor.skyburger.employeeofthemonth":
				playID = "CggI3OHMolEQAhAF";
				break;
			case "com.cymetor.skyburger.overtime":
				playID = "CggI3OHMolEQAhAG";
				break;
			case "com.cymetor.skyburger.customersatisfaction":
				playID = "CggI3OHMolEQAhAH";
				break;
			case "com.cymetor.skyburger.yearoftheburger":
				playID = "CggI3OHMolEQAhAI";
				break;
			case "com.cymetor.skyburger.burgerzen":
				playID = "CggI3OHMolEQAhAJ";
				break;	
		}
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(playID);
	}

	/// <summary>
	/// Remembers onSuccess, then asks the ad plugin for offers. The reply goes to
	/// OnSPBrandEngageResponseReceived, which plays the video or shows VideoError.
	/// </summary>
	public void TryShowRestartVideo(Action onSuccess) {

		OnRestartVideoCompleted = onSuccess;

		this.sponsorPayPlugin.RequestBrandEngageOffers("Order Restart",false);
	}

	void VideoError () {
		// Hides the loading overlay that FreeCashTapped showed before telling the player no video
		// can be played.
		NavController.hideLoading();
		NavController.ShowDialog( string.Empty, Language.Get("TXT_VIDEOERROR"), string.Empty, Language.Get("BTNLBL_CONTINUE"), null, null);
	}

	
		
	public void OnNativeExceptionReceivedFromSDK (string message)
	{
		Log.Out ("!!! NativeExceptionReceivedFromSDK");
		Log.Out (message);
	}
	
	public void OnSPBrandEngageResponseReceived (bool offersAvailable)
	{
		Log.Out ("!!! OnSPBrandEngageResponseReceived");
		Log.Out (offersAvailable);

		// Offers available starts playback, whose result comes back in OnMBEResultReceived; no
		// offers counts as an error.
		if (offersAvailable) {
			this.sponsorPayPlugin.StartBrandEngage();
		} else {
			VideoError();
		}
	}
	
	public void OnSPBrandEngageErrorReceived (string message)
	{
		Log.Out ("!!! NativeExceptionReceivedFromSDK");
		Log.Out (message);

		VideoError();
	}
	
	public void OnMBEResultReceived (string message)
	{
		// The overlay is hidden for every result, but only CLOSE_FINISHED runs the stored reward
		// callback. Any other message, ERROR included, grants nothing.
		NavController.hideLoading();

		if (message == "CLOSE_FINISHED") {
			Log.Out ("Video Offer completed!");
			OnRestartVideoCompleted.Invoke();
		} else if (message == "ERROR") {
			Log.Out ("!!! OnMBEResultReceived ERROR");
		}
	}

	void OnCloudInitAction (ISN_Result result) {
		if(result.IsSucceeded) {
			// Asks for the PLAYERDATA key; the answer arrives in OnCloudDataReceivedAction.
			ISN_Singleton<global::iCloudManager>.Instance.requestDataForKey("PLAYERDATA");
		}
	} 


	void  OnCloudDataReceivedAction (iCloudData data) {
		Log.Out ("OnCloudDataReceivedAction: key " + data.key);

		// Empty data leaves the current playerData untouched.
		if (data.IsEmpty) {
		} else if (data.key == "PLAYERDATA") {
			Log.Out (data.stringValue);
			// Replaces the whole PlayerData object. Changes not saved locally are lost, and
			// PlayerPrefs keeps the old copy until the next SaveGame.
			playerData = JsonConvert.DeserializeObject<PlayerData>(data.stringValue);
			if (OnCloudDataChange != null) { Debug.Log("OnCloudDataChange!"); OnCloudDataChange(); }
		}
	}

	//In App purchase events

	//Called when StoreKit Initialization is complete
	static void OnStoreKitInitComplete(ISN_Result result) {
		// One-shot handler: it unsubscribes before logging the product list.
		IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
		if(result.IsSucceeded) {
			Debug.Log ("Inited successfully, Available products count: " + ISN_Singleton<IOSInAppPurchaseManager>.Instance.Products.Count);

			foreach(IOSProductTemplate tpl in ISN_Singleton<IOSInAppPurchaseManager>.Instance.Products) {
				Debug.Log ("Product: " + tpl.Id + " avail: " + tpl.IsAvaliable);
			}
		} else {
			Debug.Log ("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
		}
	}

	// This event is fired when billing transaction is finished. 
	// Result will contain transaction object, with all transation details
	//
	// handle PURCHASED state to add product content
	// handle FAILED to hadle transaction error
	// handle RESTORED event to add product content
	static void OnTransactionComplete(IOSStoreKitResult response) {
		Log.Out ("OnTransactionComplete: " + response.ProductIdentifier);
		Log.Out ("OnTransactionComplete: state: " + response.State);

		NavController.hideLoading();

		// Purchased and Restored both grant the product, Deferred does nothing until a later state
		// arrives, and Failed shows an error dialog.
		switch(response.State) {
			case InAppPurchaseState.Purchased:
				GivePurchase(response.ProductIdentifier);			
				break;
				
			case InAppPurchaseState.Deferred:
				break;
			case InAppPurchaseState.Failed:
				Log.Out ("Transaction failed with error, code: " + response.Error.Code);
				Log.Out ("Transaction failed with error, description: " + response.Error.Description);
				NavController.ShowDialog(string.Empty, Language.Get("TXT_IAPERROR"), string.Empty, Language.Get("BTNLBL_CONTINUE"), null, null);
				break;
			case InAppPurchaseState.Restored:
				GivePurchase(response.ProductIdentifier);
				break;

		}
	}

	/// <summary>
	/// Adds zaps by product: zaps0 gives 10, zaps1 gives 50, zaps2 gives 200. An unknown ID adds 0
	/// but still saves.
	/// </summary>
	static void GivePurchase (string prodID) {
		
		int cnt = 0;
		switch (prodID) {
			case "com.cymetor.skyburger.zaps0":
				cnt = 10;
				break;
			case "com.cymetor.skyburger.zaps1":
				cnt = 50;
				break;
			case "com.cymetor.skyburger.zaps2":
				cnt = 200;
				break;
		}
		
		appInstance.playerData.playerZaps += cnt;
		appInstance.SaveGame();
	}	
	
	//IAB stuff
	static void OnAndroidBillingConnected(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnAndroidBillingConnected;
		if(result.isSuccess) {
			// Product details are requested only after billing setup succeeds; either way the
			// setup handler has already unsubscribed.
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();			
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnAndroidRetriveProductsFinished;
		} 
		Log.Out ("Connection Response: " + result.response.ToString() + " " + result.message);
	}

	static void OnAndroidRetriveProductsFinished(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnAndroidRetriveProductsFinished;
		Log.Out ("Connection Responce: " + result.response.ToString() + " " + result.message);
	}

	static void OnAndroidProductPurchased (BillingResult result) {
		if (result.isSuccess) {

			// A successful purchase is consumed first; content is granted only later, in
			// OnAndroidProcessingConsumeProduct.
			OnAndroidProcessingPurchasedProduct(result.purchase);
		}
		Log.Out ("Purchased Response: " + result.response.ToString() + " " + result.message);
	}

	static void OnAndroidProcessingPurchasedProduct (GooglePurchaseTemplate purchase) {
		
		//for consumable products, you need to consume purchase
		//if success OnProductConsumed wil be called with updated invnetory state
		//we shoul use SKU, but NOT sha - since the same item can be purchased again and again
		SA_Singleton<AndroidInAppPurchaseManager>.instance.consume (purchase.SKU);
	}

	static void OnAndroidProcessingConsumeProduct (BillingResult result) {
		if (result.isSuccess) {
			// Content is granted only after the consume succeeds, keyed by the SKU, so buying the
			// same product again grants again.
			GivePurchase(result.purchase.SKU);
			//product sucsesfully consumed, now we need to provide content for our user
		}
		Log.Out ("Consume Response: " + result.response.ToString() + " " + result.message);
	}

	//nav methods
	public void PushScene (string sceneName)
	{
		NavController.PushScene(sceneName);
	}

	public void PopScene ()
	{
		NavController.PopScene ();
	}

	//methods for accessing player info

	public string PlayerRankString ()
	{
		return "RANK_0";
	}
	
	public string PlayerBuxString ()
	{
		// Shows cents as currency in the current culture's N2 format; for example 50000 cents
		// becomes 500.00.
		return ((double)playerData.playerCents / 100).ToString("N2");
	}
	
	//Loading / Saving

	public void SaveGame()
	{
		//json save to local playerprefs
		string jsonPD = JsonConvert.SerializeObject(playerData);
		Log.Out ("PLAYERDATA: " + jsonPD);
		// LoadGame reads this same PLAYERDATA key, and PlayerPrefs.Save writes it to disk at once.
		PlayerPrefs.SetString("PLAYERDATA", jsonPD);
		PlayerPrefs.Save();

		// The cloud copy is written only when the saved games manager is enabled.
		if (SA_Singleton<GooglePlaySavedGamesManager>.Instance.enabled) {
			PersistentBehavior.AndroidCloudSave();
		}
	}
	
	public void LoadGame()
	{
		// With no saved data, the player starts from the PlayerData defaults.
		if (!PlayerPrefs.HasKey("PLAYERDATA")) {
			playerData = new PlayerData();
			return;
		}

		string str = PlayerPrefs.GetString("PLAYERDATA");
		// Any field missing from the stored JSON keeps its PlayerData default after
		// deserialization.
		playerData = JsonConvert.DeserializeObject<PlayerData>(str);
	}
	
	//Promotion levels
	public void CheckPlayerLevel()
	{
		
		// Progress is lifetime cents minus the threshold of the current level, compared with the
		// threshold of the next level. Example: rank 2 with 8000 lifetime cents gives 8000 − 1000
		// = 7000, which is at least CentsForLvl(3) = 6000, so rank becomes 3.
		long lifetimeCents  = playerData.totalCentsEarned;
		Log.Out ("Total Cents Earned: " + lifetimeCents);
		int curLvl  = playerData.playerRank;
		Log.Out ("curLvl: " + curLvl);

		int nextLvl = curLvl + 1;

		long extraCents = lifetimeCents - CentsForLvl(curLvl);
		Log.Out ("extra cents: " + extraCents);
		long centsNeeded = CentsForLvl(nextLvl);
		Log.Out ("centsNeeded: " + centsNeeded);
		
		// At most one level is gained per call, even when the surplus would cover several.
		if ( extraCents >= centsNeeded) {

			playerData.playerRank = nextLvl;
			playerData.playerZaps += 3;
						
			string lvlupTitle = Language.Get("LBL_CONGRATULATIONS");
			// The localized text carries 99 as the spot where the new level number goes; the
			// burger and custom counts below use the same marker.
			string lvlupMsg = Language.Get("TXT_LEVELUPMAIN").Replace("99", nextLvl.ToString());
			
			int burgerCount = OrderTable.UnlockedCountForLevel(nextLvl);
			int customCharCount = Female.UnlockedItemsForLevel(nextLvl) + 	Male.UnlockedItemsForLevel(nextLvl);
			int customTruckCount = Truck.UnlockedItemsForLevel(nextLvl);
			int customCount = customCharCount + customTruckCount;
			
			// Badge counts are overwritten with the items unlocked at this level, not added to
			// earlier counts.
			AppController.appInstance.SetCustomCharBadgeCount(customCharCount);
			AppController.appInstance.SetCustomTruckBadgeCount(customTruckCount);
			
			if (burgerCount > 0) {
				lvlupMsg += "\n\n" + Language.Get("TXT_LEVELUPBURGERS").Replace("99", burgerCount.ToString());
			}
			
			if(customCount > 0){
				lvlupMsg += "\n\n" + Language.Get("TXT_LEVELUPCUSTOM").Replace("99", customCount.ToString());
			}
			
			NavController.ShowDialog( lvlupTitle, lvlupMsg, string.Empty, Language.Get("BTNLBL_CONTINUE"), null, null);
			NBSoundManager.PlaySound("cheer");
			
			//report scores
			
			ReportScore (playerData.playerRank,	"com.cymetor.skyburger.rank");
		}
	}
	
	public static long CentsForLvl (int lvl) {
		// After decrementing, the result is 1000 × trunc((lvl²/2)²) + 1000 × lvl. Truncation
		// happens before the ×1000. Examples: level 1 gives 0, level 2 gives 1000, level 3 gives
		// 4000 + 2000 = 6000, level 4 gives 20 × 1000 + 3000 = 23000.
		lvl --;
		return 1000 * (long)Math.Pow((double)(lvl * lvl) / 2, 2) + (1000 * lvl);
	}
	
	//HUD badge count

	public void SetCustomCharBadgeCount(int c)
	{
		// Badge counts live in PlayerPrefs, outside PlayerData, so they are not part of the JSON
		// save.
		PlayerPrefs.SetInt("customCharBadgeCount", c);
	}

	public void SetCustomTruckBadgeCount(int c)
	{
		PlayerPrefs.SetInt("customTruckBadgeCount", c);
	}
	
	public int GetCustomCharBadgeCount()
	{
		return PlayerPrefs.GetInt("customCharBadgeCount", 0);
	}
	
	public int GetCustomTruckBadgeCount()
	{
		return PlayerPrefs.GetInt("customTruckBadgeCount", 0);
	}
	
	public int GetCustomTotalBadgeCount()
	{
		return GetCustomCharBadgeCount() + GetCustomTruckBadgeCount();
	}
	
	//upgrade from standard iOS to 2.0

	public void grantOldCashIfNeeded () {
		// Runs only while SBUpgraded is false and the older playerInfos key holds text, so the
		// grant happens at most once per player.
		if (PlayerPrefs.HasKey("playerInfos") && !playerData.SBUpgraded) {
			if(PlayerPrefs.GetString("playerInfos") != string.Empty) {
				//we haz existing
				playerData.SBUpgraded = true;
				string[] delim = new string[] { "||" };
				// Records are separated by || and fields by ::. The third field is read as a
				// score, and the highest score, rounded, is kept.
				String[] splitNames = PlayerPrefs.GetString("playerInfos").Split(delim, StringSplitOptions.None);
				int highScore = 0;
				for(int i = 0; i < splitNames.Length; i++) {
					if(splitNames.Length > i && splitNames[i] != string.Empty) {
						string[] delim2 = new string[] { "::" };

						string[] fields = splitNames[i].Split(delim2, StringSplitOptions.None);
						if (fields.Length > 2) {
							// Records with fewer than three fields are skipped.
							float score = float.Parse(fields[2]);
							NBUtils.Log ("Old Score " + score);
							if (score > highScore ) {
								highScore = (int)Math.Round(score,0);
							}
							NBUtils.Log ("Old Score " + score);
						}
					}
				}

				//give old cash
				if (highScore > 0) {
					// Caps the score at 1,000,000, so the grant is at most 10,000,000 cents.
					// Example: a best score of 40 adds 400 cents.
					if (highScore > 1000000) {
						highScore = 1000000;
					}
					appInstance.playerData.playerCents += highScore*10;
					appInstance.SaveGame();
					NavController.ShowDialog(string.Empty, Language.Get("TXT_OLDMONEY"), string.Empty, Language.Get("BTNLBL_NEXT"), null, null);
				}
			}
		}
	}

	//Handling free video cash
	public void FreeCashTapped(string location) {
		// Starts the rewarded video flow: logs the tap location, shows a loading overlay, and
		// passes OnFreeCashCompleted as the reward callback.
		Log.Out("VideoRestartTapped");
		
		FlurryPlugin.instance.LogEvent("FREE_CASH", "location", location);
		
		NavController.showLoading();
		appInstance.TryShowRestartVideo(OnFreeCashCompleted);
		
	}
	
	/// <summary>
	/// Reached only through OnMBEResultReceived after a finished video. With FreeCashBuxAmt at 50,
	/// it adds 5000 cents, shown as 50.00.
	/// </summary>
	public void OnFreeCashCompleted() {
		//amount to give is defined up top
		playerData.playerCents += FreeCashBuxAmt * 100;
		appInstance.SaveGame();
		GC.Collect();
	}

	//helpers for the review request
	public static void CheckReviewRequest () {
		// Once rr_block is set, the review prompt never shows again.
		if (PlayerPrefs.HasKey("rr_block")) {
			return;
		}
		
		//check the app version if the review has changed
		string oldver = string.Empty;
		
		if(PlayerPrefs.HasKey("rr_ver")) {
			oldver = PlayerPrefs.GetString("rr_ver");
		}
		
		
		//display a call to action message to the player
		long t = 0;
		if(PlayerPrefs.HasKey("rr_time")) {
			t = long.Parse(PlayerPrefs.GetString("rr_time"));
		}
		
		// With no stored time, or after the app version changes, the prompt is scheduled again for
		// 48 hours later.
		if(t == 0 || oldver != AppUtil.VersionString()){
			t = DateTime.UtcNow.Ticks + 1728000000000; // 48 hours from now
			
			PlayerPrefs.SetString("rr_ver", AppUtil.VersionString());
			PlayerPrefs.SetString("rr_time", t.ToString());
		}
		
		// After the prompt shows, rr_time becomes long.MaxValue, so it cannot show again until the
		// version changes.
		if(DateTime.UtcNow.Ticks > t) {
			NavController.ShowDialog(string.Empty, Language.Get("TXT_REVIEWREQUEST"), Language.Get("BTNLBL_NO"), Language.Get("BTNLBL_YES"), 
				ReviewRequestResponse, null);
			
			PlayerPrefs.SetString("rr_time", long.MaxValue.ToString());
		}
	}
	
	public static void ReviewRequestResponse (int buttonIndex) {
		// Button index 1 opens the platform's store page. Any other index sets rr_block, and
		// platforms other than Android and iPhone open nothing.
		if (buttonIndex == 1) { //review
			string url = null;
			
			switch(Application.platform) {
				case RuntimePlatform.Android:
					url = "market://details?id=com.velrebex.SkyBurger";
					break;
				case RuntimePlatform.IPhonePlayer:
					url = "https://itunes.apple.com/us/app/sky-burger-build-match-food/id311972587?mt=8";
					break;
			}
			
			if(url != null){
				Application.OpenURL(url);
			}
			
		} else { //don't review 
			PlayerPrefs.SetString("rr_block", "yes"); //blocked
		}
	}
}

/// <summary>
/// Serialized whole with Newtonsoft, so every public field is saved and restored. A new player
/// starts with 50000 cents (500.00), rank 1 and 3 zaps.
/// </summary>
public class PlayerData
{
	public long playerCents = 50000;
	public int playerRank = 1;
	public int playerZaps = 3;
	public long playSeconds = 0;
	public long totalCentsEarned = 0;
	public int totalBurgers = 0;
	public int bestBurgerCents = 0;
	public int touchControls = 0;
	public string playerID;
	public bool playerRegistered = false;
	public float tiltSense = 1.5f;
	public bool SBUpgraded = false;
	
	public int burgerSize = 1;
	public int female = 1;
	public string playerSalt = string.Empty;
	public int highestOrder = 1;
	
	public string playerFB;

	public Dictionary<string, string> FemaleEquipped;
	public Dictionary<string, string[]> FemaleOwnedItems;
	public Dictionary<string, string> MaleEquipped;
	public Dictionary<string, string[]> MaleOwnedItems;
	public Dictionary<string, string> TruckEquipped;
	public Dictionary<string, string[]> TruckOwnedItems;
	
	public PlayerData ()
	{}
}
