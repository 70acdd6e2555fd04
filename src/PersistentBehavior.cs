/*
 * Runs coroutines for static callers, captures screenshots, loads streaming-asset sprites into UI
 * images, and syncs player data with Google Play saved games. Static entry points call
 * CheckInstance first, so a hidden GameObject carrying this component exists to host their
 * coroutines. On resume it lists the saved games, loads the first one, and takes its data only if
 * it has more play time. AndroidCloudSave goes the other way: it captures the screen and uploads
 * the serialized player data. Saved-game results arrive through event handlers that the code
 * subscribes and unsubscribes around each request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;
using System.IO;
using System.Runtime.InteropServices;

public class PersistentBehavior : MonoBehaviour {
	/// <summary>
	/// Start and Update keep reassigning this, so the most recently updated component is the one
	/// used as coroutine host.
	/// </summary>
	static PersistentBehavior _instance = null;
	/// <summary>
	/// Shared by both screenshot routines; each StartScreenshot call replaces the callbacks of any
	/// earlier call.
	/// </summary>
	static Action<Texture2D> onScreenshotComplete;
	static Action onScreenshotTaken;

	/// <summary>
	/// Filled only when a load asks for caching, and entries stay until RemoveAssetFromCache
	/// removes them.
	/// </summary>
	static Dictionary<string,Sprite> streamingCache = new Dictionary<string, Sprite>();

	void Start () {
        _instance = this;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded +=  ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
	}

	void Update () {
        _instance = this;
	}

    static void CheckInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject ("PersistentBehavior");
            _instance = go.AddComponent<PersistentBehavior> ();
        }
    }

	public static void StartScreenshot(Action onTaken,Action<Texture2D> onCompleted) {
		CheckInstance ();
		Debug.Log ("StartScreenshot... _instance:" + _instance);
		onScreenshotTaken = onTaken;
		onScreenshotComplete = onCompleted;
		_instance.StartCoroutine (DoTakeScreenshot());
	}

	/// <summary>
	/// Waiting for end of frame lets ReadPixels copy the finished rendered frame; the taken
	/// callback runs before the complete callback, and neither is cleared afterwards.
	/// </summary>
	public static IEnumerator DoTakeScreenshot(){
		Debug.Log ("Waiting for end of frame...");
		yield return new WaitForEndOfFrame();
		var width = Screen.width;
		var height = Screen.height;
		Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		Screenshot.Apply();
		if (onScreenshotTaken != null) {
			onScreenshotTaken.Invoke ();
			
		}
		if (onScreenshotComplete != null) {			
			onScreenshotComplete.Invoke (Screenshot);
		}
	}
		
	/// <summary>
	/// Retries by starting a fresh copy of itself every half second until the file exists, is
	/// non-empty and readable, and decodes to the screen height; only then does it call the
	/// complete callback and clear it.
	/// </summary>
	public static IEnumerator WaitForScreenshotFile() {
		Debug.Log ("Wait 0.5 seconds...");
		yield return new WaitForSeconds (0.5f);
		Debug.Log ("Check if file exists...");
		Rect screenRect = new Rect (0, 0, Screen.width, Screen.height);
		Texture2D texture = new Texture2D ((int)screenRect.width, (int)screenRect.height, TextureFormat.RGB24, false);
		string imagePath = Application.persistentDataPath + "/screenshot.png";
		Debug.Log ("imagePath: " + imagePath);
		if (File.Exists (imagePath)) {
			Debug.Log ("File exists!");
			FileStream fs = new FileStream (imagePath, FileMode.Open, FileAccess.Read);
			Debug.Log ("File length: " + fs.Length + " canRead: " + fs.CanRead);
			if (fs.Length == 0 || fs.CanRead == false) {
				Debug.Log ("File length zero... start new coroutine");
				fs.Close ();
				// Each attempt allocates its own texture, so it is destroyed before the retry.
				Destroy (texture);
				CheckInstance ();
				_instance.StartCoroutine (WaitForScreenshotFile());
				yield break;
			}
			byte[] imageData = new byte[fs.Length];
			fs.Read (imageData, 0, (int)fs.Length);
			fs.Close ();
			texture.LoadImage (imageData);
			Debug.Log ("Texture height: " + texture.height + ", Screen height: " + Screen.height);
			if (texture.height != Screen.height) {
				Debug.Log ("Texture height mismatch... start new coroutine");
				Destroy (texture);
				CheckInstance ();
				_instance.StartCoroutine (WaitForScreenshotFile());
				yield break;
			}
			if (onScreenshotComplete != null) {
				Debug.Log ("Calling onComplete!");
				onScreenshotComplete.Invoke (texture);	
				onScreenshotComplete = null;
			}
		} else {
			Debug.Log ("File doesn't exist... start new coroutine");
			Destroy (texture);
			CheckInstance ();
			_instance.StartCoroutine (WaitForScreenshotFile());
		}
	}

	/// <summary>
	/// Runs on resume only; the handler unsubscribes itself, so each resume adds and removes one
	/// subscription.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false) {
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded +=  ActionAvailableGameSavesLoaded;
			GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames ();
		}
	}

	void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
		if(res.isSuccess) {
			// When the load fails or no saves are listed, nothing further happens.
			if(GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0) {
				//let's load up the first one
				GP_SnapshotMeta snapshot = GooglePlaySavedGamesManager.Instance.AvailableGameSaves[0];
				GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(snapshot.Title);
			}
		} else {
			
		}
	}
		
	void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {
		Debug.Log ("ActionGameSaveLoaded: " + result.message);
		if(result.isSuccess) {
			Log.Out ("Snapshot.Title: " +  result.Snapshot.meta.Title);
			Log.Out ("Snapshot.Description: " +  result.Snapshot.meta.Description);
			Log.Out ("Snapshot.CoverImageUrl): " +  result.Snapshot.meta.CoverImageUrl);
			Log.Out ("Snapshot.stringData: " +  result.Snapshot.stringData);
			Log.Out ("Snapshot.LastModifiedTimestamp: " +  result.Snapshot.meta.LastModifiedTimestamp);
			Log.Out ("Snapshot.bytes.Length: " +  result.Snapshot.bytes.Length);
			if (result.Snapshot.meta.Title == "SkyBurger") {
				PlayerData loadedPlayerData = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerData>(result.Snapshot.stringData);
				// Cloud data replaces local data only when it has strictly more play time; for
				// example, 500 cloud seconds against 300 local seconds is adopted, while equal
				// values keep local data.
				if (loadedPlayerData.playSeconds > AppController.appInstance.playerData.playSeconds) {
					AppController.appInstance.playerData = loadedPlayerData;
					// The copy taken is saved on the device too.
					PlayerPrefs.SetString("PLAYERDATA", result.Snapshot.stringData);
					PlayerPrefs.Save();
					AppController.triggleCloudDataChange ();
				} else {
				}				
			}

		}
	}

	/// <summary>
	/// Keeps the snapshot with the later modification time; on a tie the server snapshot wins.
	/// </summary>
	void ActionConflict(GP_SnapshotConflict result) {
		GP_Snapshot serverSnapshot = result.Snapshot;
		GP_Snapshot conflictingSnapshot = result.ConflictingSnapshot;

		GP_Snapshot resolverSnapshot = serverSnapshot;

		if(serverSnapshot.meta.LastModifiedTimestamp < conflictingSnapshot.meta.LastModifiedTimestamp) {
			resolverSnapshot = conflictingSnapshot;
		}

		result.Resolve(resolverSnapshot);
	}

	public static void RemoveAssetFromCache(string assetName) {
		streamingCache.Remove (assetName);
	}
	
	/// <summary>
	/// A cache hit is applied at once. With cache false, the asset is always reloaded, even if a
	/// cached copy exists.
	/// </summary>
	public static void OverrideWithStreamingAssetSprite(Image img, string assetName, bool cache = false) {
		if (cache && streamingCache.ContainsKey(assetName)) {
			img.overrideSprite = streamingCache[assetName];
			img.gameObject.SetActive (true);
			CanvasGroup group = img.gameObject.GetComponentInParent<CanvasGroup> ();
			if (group) {
				group.alpha = 1;
			}
			return;
		}
		CheckInstance ();
		_instance.StartCoroutine(BeginOverrideWithStreamingAssetSprite(img,assetName,cache));
	}

	private static IEnumerator BeginOverrideWithStreamingAssetSprite(Image img, string assetName, bool cache) {
		string assetPath = Application.streamingAssetsPath;
		string filePath = Path.Combine (assetPath, assetName);
		string pre = "file://";
		if (Application.platform == RuntimePlatform.Android) {
			pre = string.Empty;
		}
		WWW www = new WWW (pre + filePath);
		www.threadPriority = UnityEngine.ThreadPriority.High;
		yield return www;
		// On an error nothing is shown or cached; the image keeps what it had.
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.LogError (www.error);
			yield break;
		}

		Texture2D newTex = www.textureNonReadable;
		// The sprite covers the whole texture, with its pivot at the bottom-left corner.
		Sprite newSpr = Sprite.Create (newTex, new Rect (0, 0, newTex.width, newTex.height), Vector2.zero);
		if (cache) {
			// Loading the same name again replaces the cached sprite.
			streamingCache[assetName] = newSpr;
			Debug.Log ("Items in streaming cache: " + streamingCache.Count);
		}

		img.overrideSprite = newSpr;
		img.gameObject.SetActive (true);
		// Raising the parent CanvasGroup's alpha makes the image visible, the same as on the
		// cache-hit path.
		CanvasGroup group = img.gameObject.GetComponentInParent<CanvasGroup> ();
		if (group) {
			group.alpha = 1;
		}
	}

	public static void AndroidCloudSave() {
		CheckInstance ();
		_instance.StartCoroutine (_instance.MakeScreenshotAndSaveGameData ());
	}

	/// <summary>
	/// Captures the rendered frame as the cover image, serializes player data to JSON and creates a
	/// snapshot titled SkyBurger, the title ActionGameSaveLoaded accepts, with play seconds passed
	/// along. The result handler is subscribed before the request, and the screenshot is destroyed
	/// right after the call.
	/// </summary>
	private IEnumerator MakeScreenshotAndSaveGameData() {
		yield return new WaitForEndOfFrame();
		var width = Screen.width;
		var height = Screen.height;
		Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		Screenshot.Apply();
		string currentSaveName = "snapshotTemp-" + UnityEngine.Random.Range(1, 281).ToString ();
		string description = "Modified data at: " + System.DateTime.Now.ToString ("MM/dd/yyyy H:mm:ss");
		string json = Newtonsoft.Json.JsonConvert.SerializeObject(AppController.appInstance.playerData);
		GooglePlaySavedGamesManager.ActionGameSaveResult +=  ActionPlayGameSaveResult;
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot ("SkyBurger", "Cloud save", Screenshot, json, AppController.appInstance.playerData.playSeconds);
		Destroy (Screenshot);

	}
    
    /// <summary>
    /// Unsubscribes itself so each save request is reported once, then shows the outcome in the
    /// status bar.
    /// </summary>
    void ActionPlayGameSaveResult(GP_SpanshotLoadResult result) {
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionPlayGameSaveResult;
		Log.Out ("ActionGameSaveResult: " + result.message);
		if(result.isSuccess) {
			SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;			
		} else {
			SA_StatusBar.text = "Games Save Failed";
		}
	}
}
