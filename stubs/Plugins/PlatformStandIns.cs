// Settings and shared helpers of the platform service stand-ins (Google Play, Game Center, billing, video, sign-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class PlatformStandIns
{
	public static string Folder;
	public static string PlayerName = "Player";
	public static bool VideoOffers = true;

	internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

	internal static string Dir { get { return Folder ?? Path.Combine(Application.persistentDataPath, "services"); } }

	// Finds the root object holding T, or makes a kept one.
	internal static T Kept<T>() where T : MonoBehaviour
	{
		foreach (GameObject go in EngineHost.RootObjects()) {
			T t = go.GetComponent<T>();
			if (t != null) return t;
		}
		GameObject o = new GameObject(typeof(T).Name);
		UnityEngine.Object.DontDestroyOnLoad(o);
		return o.AddComponent<T>();
	}

	// Services answer asynchronously: run the answer from a coroutine on the host, a later frame.
	internal static void Later(MonoBehaviour host, float seconds, Action answer)
	{
		host.StartCoroutine(Wait(seconds, answer));
	}

	static IEnumerator Wait(float seconds, Action answer)
	{
		if (seconds > 0) yield return new WaitForSeconds(seconds);
		else yield return null;
		answer();
	}

	// Leaderboards file: {boardId: {playerName: score}}.
	internal static Dictionary<string, Dictionary<string, long>> ReadBoards()
	{
		string path = Path.Combine(Dir, "leaderboards.json");
		if (!File.Exists(path)) return new Dictionary<string, Dictionary<string, long>>();
		return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, long>>>(File.ReadAllText(path));
	}

	internal static void WriteBoards(Dictionary<string, Dictionary<string, long>> boards)
	{
		Directory.CreateDirectory(Dir);
		File.WriteAllText(Path.Combine(Dir, "leaderboards.json"), JsonSerializer.Serialize(boards));
	}
}
