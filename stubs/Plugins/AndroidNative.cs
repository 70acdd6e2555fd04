// Stand-in for Stan's Assets' Android Native plug-in: Google Play sign-in, leaderboards, achievements, saved games, billing, share and messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance { get { return Instance; } }

	public static T Instance {
		get {
			if (_instance == null) _instance = PlatformStandIns.Kept<T>();
			return _instance;
		}
	}
}

// ---- Google Play sign-in

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
	public int code;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>
	/// Sign-in in this stub always succeeds and answers later with no account prompt, whereas
	/// Google Play sign-in can fail or be canceled by the player.
	/// </summary>
	public void Connect()
	{
		Debug.Log("[google play] signing in");
		State = GPConnectionState.STATE_CONNECTING;
		PlatformStandIns.Later(this, 0, () => {
			State = GPConnectionState.STATE_CONNECTED;
			Debug.Log("[google play] signed in as " + PlatformStandIns.PlayerName);
			if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true });
		});
	}
}

// ---- Leaderboards and achievements

public class GooglePlayResult
{
	public bool isSuccess;
	public string message;
}

public class GooglePlayerTemplate
{
	public string name;
}

public class GPScore
{
	public GooglePlayerTemplate Player;
	public long LongScore;
}

public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { FRIENDS }

public class GPLeaderBoard
{
	internal Dictionary<string, long> scores;

	// Every player who shares the services folder counts as a friend.
	public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		List<GPScore> list = new List<GPScore>();
		foreach (KeyValuePair<string, long> s in scores) list.Add(new GPScore { Player = new GooglePlayerTemplate { name = s.Key }, LongScore = s.Value });
		return list;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

	Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

	public GooglePlayerTemplate player { get { return new GooglePlayerTemplate { name = PlatformStandIns.PlayerName }; } }

	public void LoadLeaderBoards()
	{
		boards = PlatformStandIns.ReadBoards();
		Debug.Log("[google play] loaded " + boards.Count + " leaderboards");
		PlatformStandIns.Later(this, 0, () => {
			if (ActionLeaderboardsLoaded != null) ActionLeaderboardsLoaded(new GooglePlayResult { isSuccess = true, message = "OK" });
		});
	}

	public GPLeaderBoard GetLeaderBoard(string id)
	{
		return boards.ContainsKey(id) ? new GPLeaderBoard { scores = boards[id] } : null;
	}

	public void SubmitScoreById(string id, long score)
	{
		if (string.IsNullOrEmpty(id)) {
			Debug.Log("[google play] no leaderboard has the id \"" + id + "\": score " + score + " not kept");
			return;
		}
		Debug.Log("[google play] score " + id + " " + score);
		Dictionary<string, Dictionary<string, long>> all = PlatformStandIns.ReadBoards();
		if (!all.ContainsKey(id)) all[id] = new Dictionary<string, long>();
		long best;
		if (all[id].TryGetValue(PlatformStandIns.PlayerName, out best) && best >= score) return;
		all[id][PlatformStandIns.PlayerName] = score;
		PlatformStandIns.WriteBoards(all);
	}

	/// <summary>
	/// This only logs and no achievement is recorded, unlike Google Play, which unlocks it for the
	/// signed-in player.
	/// </summary>
	public void UnlockAchievementById(string id)
	{
		Debug.Log("[google play] achievement " + id);
	}

	/// <summary>
	/// This only logs and no leaderboard screen opens, unlike Google Play, which shows its own
	/// leaderboards UI.
	/// </summary>
	public void ShowLeaderBoardsUI()
	{
		Debug.Log("[google play] leaderboards UI");
	}
}

// ---- Saved games: one snapshot per account and title in Folder/snapshots/<PlayerName>/<title>.json

public class GP_SnapshotMeta
{
	public string Title;
	public string Description;
	public string CoverImageUrl = string.Empty;
	public long LastModifiedTimestamp;
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public string stringData;
	public byte[] bytes;
	internal long playedTime;
	internal string device;
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	public GP_Snapshot Snapshot;
}

public class GP_SnapshotConflict
{
	public GP_Snapshot Snapshot;
	public GP_Snapshot ConflictingSnapshot;

	public void Resolve(GP_Snapshot chosen)
	{
		Debug.Log("[google play] conflict on " + chosen.meta.Title + " resolved with the copy from " + (chosen == Snapshot ? "the server" : "this device"));
		GooglePlaySavedGamesManager.Instance.Write(chosen);
	}
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SnapshotConflict> ActionConflict;
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

	// The data folder is one device of the account.
	static string Device { get { return Application.persistentDataPath; } }
	// Modified time of each title as this device last loaded or saved it.
	static readonly Dictionary<string, long> seen = new Dictionary<string, long>();

	class SnapshotFile { public string title, description, data, device; public long playedTime, modified; }

	public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

	static string AccountDir { get { return Path.Combine(PlatformStandIns.Dir, "snapshots", PlatformStandIns.PlayerName); } }

	static bool SignedIn { get { return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED; } }

	static GP_Snapshot Read(string title)
	{
		string path = Path.Combine(AccountDir, title + ".json");
		if (!File.Exists(path)) return null;
		SnapshotFile f = JsonSerializer.Deserialize<SnapshotFile>(File.ReadAllText(path), PlatformStandIns.Json);
		GP_Snapshot s = new GP_Snapshot { stringData = f.data, bytes = System.Text.Encoding.UTF8.GetBytes(f.data ?? ""), playedTime = f.playedTime, device = f.device };
		s.meta.Title = f.title;
		s.meta.Description = f.description;
		s.meta.LastModifiedTimestamp = f.modified;
		return s;
	}

	void Answer(Func<Action<GP_SpanshotLoadResult>> ev, GP_Snapshot snapshot, string message)
	{
		GP_SpanshotLoadResult r = new GP_SpanshotLoadResult { isSuccess = snapshot != null, message = message, Snapshot = snapshot };
		PlatformStandIns.Later(this, 0, () => { Action<GP_SpanshotLoadResult> e = ev(); if (e != null) e(r); });
	}

	internal void Write(GP_Snapshot s)
	{
		s.meta.LastModifiedTimestamp = DateTime.UtcNow.Ticks;
		s.device = Device;
		SnapshotFile f = new SnapshotFile { title = s.meta.Title, description = s.meta.Description, data = s.stringData, device = Device, playedTime = s.playedTime, modified = s.meta.LastModifiedTimestamp };
		Directory.CreateDirectory(AccountDir);
		File.WriteAllText(Path.Combine(AccountDir, s.meta.Title + ".json"), JsonSerializer.Serialize(f, PlatformStandIns.Json));
		seen[s.meta.Title] = s.meta.LastModifiedTimestamp;
		Debug.Log("[google play] saved snapshot " + s.meta.Title + " for " + PlatformStandIns.PlayerName);
		Answer(() => ActionGameSaveResult, s, "Snapshot saved");
	}

	public void LoadAvailableSavedGames()
	{
		bool ok = SignedIn;
		AvailableGameSaves = new List<GP_SnapshotMeta>();
		if (ok && Directory.Exists(AccountDir))
			foreach (string path in Directory.GetFiles(AccountDir, "*.json")) AvailableGameSaves.Add(Read(Path.GetFileNameWithoutExtension(path)).meta);
		Debug.Log("[google play] " + (ok ? AvailableGameSaves.Count + " saved games" : "saved games list failed: not signed in"));
		PlatformStandIns.Later(this, 0, () => {
			if (ActionAvailableGameSavesLoaded != null) ActionAvailableGameSavesLoaded(new GooglePlayResult { isSuccess = ok, message = ok ? "OK" : "Not signed in" });
		});
	}

	public void LoadSpanshotByName(string title)
	{
		GP_Snapshot s = SignedIn ? Read(title) : null;
		if (s != null) seen[title] = s.meta.LastModifiedTimestamp;
		string message = s != null ? "Snapshot loaded" : SignedIn ? "No snapshot named " + title : "Not signed in";
		Debug.Log("[google play] load snapshot " + title + ": " + message);
		Answer(() => ActionGameSaveLoaded, s, message);
	}

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime)
	{
		Debug.Log("[google play] save snapshot " + name + " (cover " + coverImage.width + "x" + coverImage.height + ", played " + playedTime + ")");
		if (!SignedIn) {
			Debug.Log("[google play] save failed: not signed in");
			Answer(() => ActionGameSaveResult, null, "Not signed in");
			return;
		}
		GP_Snapshot mine = new GP_Snapshot { stringData = data, bytes = System.Text.Encoding.UTF8.GetBytes(data), playedTime = playedTime };
		mine.meta.Title = name;
		mine.meta.Description = description;
		mine.meta.LastModifiedTimestamp = DateTime.UtcNow.Ticks;
		GP_Snapshot stored = Read(name);
		long last;
		seen.TryGetValue(name, out last);
		if (stored != null && stored.device != Device && stored.meta.LastModifiedTimestamp != last) {
			Debug.Log("[google play] snapshot " + name + " conflict: another device saved it");
			GP_SnapshotConflict c = new GP_SnapshotConflict { Snapshot = stored, ConflictingSnapshot = mine };
			PlatformStandIns.Later(this, 0, () => { if (ActionConflict != null) ActionConflict(c); });
			return;
		}
		Write(mine);
	}
}

// ---- Billing: never takes money; only a test's own CompleteTestPurchase makes a purchase go through

public class GoogleProductTemplate
{
	public string SKU;
	public string LocalizedPrice;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class BillingResult
{
	public bool isSuccess;
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public bool IsInventoryLoaded;
	public AndroidInventory Inventory = new AndroidInventory();
	// Purchases completed by a test and not yet consumed.
	readonly List<string> owned = new List<string>();

	// Billing response codes: 0 OK, 1 user canceled, 8 item not owned.
	void Answer(Func<Action<BillingResult>> ev, bool ok, int response, string message, string sku)
	{
		BillingResult r = new BillingResult { isSuccess = ok, response = response, message = message, purchase = sku == null ? null : new GooglePurchaseTemplate { SKU = sku } };
		PlatformStandIns.Later(this, 0, () => { Action<BillingResult> e = ev(); if (e != null) e(r); });
	}

	public void loadStore()
	{
		Debug.Log("[billing] connected");
		Answer(() => ActionBillingSetupFinished, true, 0, "Setup successful", null);
	}

	/// <summary>
	/// The product list here is fixed in code with fixed prices, whereas Google Play returns the
	/// products set up in the store, priced in the player's currency.
	/// </summary>
	public void retrieveProducDetails()
	{
		Debug.Log("[billing] products requested");
		PlatformStandIns.Later(this, 0, () => {
			Inventory.Products = new List<GoogleProductTemplate> {
				new GoogleProductTemplate { SKU = "com.cymetor.skyburger.zaps0", LocalizedPrice = "$0.99" },
				new GoogleProductTemplate { SKU = "com.cymetor.skyburger.zaps1", LocalizedPrice = "$3.99" },
				new GoogleProductTemplate { SKU = "com.cymetor.skyburger.zaps2", LocalizedPrice = "$9.99" },
			};
			IsInventoryLoaded = true;
			Debug.Log("[billing] " + Inventory.Products.Count + " products loaded");
			if (ActionRetrieveProducsFinished != null) ActionRetrieveProducsFinished(new BillingResult { isSuccess = true, response = 0, message = "Products loaded" });
		});
	}

	/// <summary>
	/// In this stub every purchase fails with response 1, as a canceled one would, while Google
	/// Play billing would show its payment dialog.
	/// </summary>
	public void Purchase(string sku)
	{
		Debug.Log("[billing] purchase " + sku + ": payment not made");
		Answer(() => ActionProductPurchased, false, 1, "payment not made (billing stand-in)", sku);
	}

	// Called only by tests: the purchase of sku goes through.
	public void CompleteTestPurchase(string sku)
	{
		Debug.Log("[billing] test purchase " + sku + " completed");
		owned.Add(sku);
		Answer(() => ActionProductPurchased, true, 0, "Purchase completed (test)", sku);
	}

	public void consume(string sku)
	{
		bool ok = owned.Remove(sku);
		Debug.Log("[billing] consume " + sku + (ok ? "" : ": not owned"));
		Answer(() => ActionProductConsumed, ok, ok ? 0 : 8, ok ? "Consumed" : "Item not owned", sku);
	}
}

// ---- Share, messages, status bar

public static class AndroidSocialGate
{
	/// <summary>
	/// This only logs, while Android would open its share chooser.
	/// </summary>
	public static void StartShareIntent(string subject, string message, Texture2D texture, string packageNamePattern)
	{
		Debug.Log("[share] " + subject + " | " + message + " | image " + (texture == null ? "none" : texture.width + "x" + texture.height));
	}
}

public static class AndroidMessage
{
	public static void Create(string title, string message)
	{
		Debug.Log("[message] " + title + " " + message);
	}
}

public static class SA_StatusBar
{
	public static string text { set { Debug.Log("[status bar] " + value); } }
}
