using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Talks to the game's sync server: gets the player's id (the F-CODE) once and records the
/// Facebook id. Failures are logged and the game goes on.
/// </summary>
public static class NBSync
{
	/// <summary>
	/// The server's base URL; when not set, Init reads it from Resources/Text/syncserver.
	/// </summary>
	public static string serverURL;

	private static Runner runner;
	private static bool registering = false;

	public static void Init()
	{
		if (runner != null) {
			return;
		}
		if (serverURL == null) {
			TextAsset txt = Resources.Load<TextAsset>("Text/syncserver");
			if (txt != null) {
				serverURL = txt.text.Trim();
			}
		}
		GameObject go = new GameObject("NB Sync");
		GameObject.DontDestroyOnLoad(go);
		runner = go.AddComponent<Runner>();
	}

	public static string playerFB {
		get { return AppController.appInstance.playerData.playerFB; }
	}

	/// <summary>
	/// Asks the server for a player id unless the player already has one.
	/// </summary>
	public static void getPlayerIDIfNeeded()
	{
		PlayerData pd = AppController.appInstance.playerData;
		if (registering || (pd.playerRegistered && !string.IsNullOrEmpty(pd.playerID))) {
			return;
		}
		registering = true;
		Get("register", delegate(string body) {
			registering = false;
			if (body == null) {
				return;
			}
			string id = body.Trim();
			if (id.Length == 0) {
				Debug.Log("NBSync register: empty id");
				return;
			}
			AppController.appInstance.playerData.playerID = id;
			AppController.appInstance.playerData.playerRegistered = true;
			AppController.appInstance.SaveGame();
			Debug.Log("NBSync registered player " + id);
		});
	}

	public static void registerFBID(string fbid)
	{
		WithPlayerID(delegate(string id) {
			Get("fb?id=" + Uri.EscapeDataString(id) + "&fb=" + Uri.EscapeDataString(fbid), delegate(string body) {
				if (body != null) {
					AppController.appInstance.playerData.playerFB = fbid;
					AppController.appInstance.SaveGame();
				}
			});
		});
	}

	/// <summary>
	/// Runs then with the player's id as soon as there is one (at once if there already is).
	/// </summary>
	internal static void WithPlayerID(Action<string> then)
	{
		runner.StartCoroutine(WaitForID(then));
	}

	private static IEnumerator WaitForID(Action<string> then)
	{
		while (string.IsNullOrEmpty(AppController.appInstance.playerData.playerID)) {
			yield return null;
		}
		then(AppController.appInstance.playerData.playerID);
	}

	/// <summary>
	/// GETs serverURL + path; done gets the body, or null after a failure (which is logged).
	/// </summary>
	internal static void Get(string path, Action<string> done)
	{
		runner.StartCoroutine(Request(path, done));
	}

	private static IEnumerator Request(string path, Action<string> done)
	{
		WWW www = new WWW(serverURL + path);
		yield return www;
		string body = null;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("NBSync " + path + " failed: " + www.error);
		} else {
			body = www.text;
		}
		try {
			done(body);
		} catch (Exception e) {
			Debug.Log("NBSync " + path + " failed: " + e.Message);
		}
	}

	private class Runner : MonoBehaviour
	{
	}
}

/// <summary>
/// Fetches the items other players or the server sent to this player; each is delivered once.
/// </summary>
public static class NBSyncItems
{
	public static Action<List<NBSyncItem>> SignalSyncItemsRecieved;

	public static void Init()
	{
		NBSync.Init();
	}

	/// <summary>
	/// Asks for the player's items (after registration if the player has no id yet) and raises
	/// SignalSyncItemsRecieved with them.
	/// </summary>
	public static void getSyncItems()
	{
		NBSync.WithPlayerID(delegate(string id) {
			NBSync.Get("items?id=" + Uri.EscapeDataString(id), delegate(string body) {
				if (body == null) {
					return;
				}
				List<NBSyncItem> items = JsonConvert.DeserializeObject<List<NBSyncItem>>(body);
				if (items == null) {
					Debug.Log("NBSync items: empty body");
					return;
				}
				if (SignalSyncItemsRecieved != null) {
					SignalSyncItemsRecieved(items);
				}
			});
		});
	}
}

/// <summary>
/// One item sent to the player: itemStr is "type:amount" ("z:5" zaps, "c:20" money), itemFrom
/// who sent it.
/// </summary>
public class NBSyncItem
{
	public string itemStr;
	public string itemFrom;
}
