// Stand-in for Stan's Assets' iOS Native plug-in: Game Center sign-in and scores, StoreKit and iCloud (compiled for AppController's iOS path).
using System;
using System.Collections.Generic;
using UnityEngine;

public class ISN_Singleton<T> : SA_Singleton<T> where T : MonoBehaviour { }

public class ISN_Error
{
	public int Code;
	public string Description;
}

public class ISN_Result
{
	public bool IsSucceeded;
	public ISN_Error Error;
}

public enum GK_TimeSpan { ALL_TIME }
public enum GK_CollectionType { FRIENDS }

public class GK_Player
{
	public string DisplayName;
}

public class GK_Score
{
	public GK_Player Player;
	public long LongScore;
}

public class GK_Leaderboard
{
	internal Dictionary<string, long> scores;

	public List<GK_Score> GetScoresList(GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		List<GK_Score> list = new List<GK_Score>();
		foreach (KeyValuePair<string, long> s in scores) list.Add(new GK_Score { Player = new GK_Player { DisplayName = s.Key }, LongScore = s.Value });
		return list;
	}
}

// Reads the same leaderboards file as the Google Play stand-in.
public class GameCenterManager : ISN_Singleton<GameCenterManager>
{
	public static event Action<ISN_Result> OnAuthFinished;
	public static event Action<ISN_Result> OnScoresListLoaded;
	public static event Action<ISN_Result> OnScoreSubmitted;

	static Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

	/// <summary>
	/// This always signs in with no Game Center prompt, while the real call can fail.
	/// </summary>
	public static void Init()
	{
		PlatformStandIns.Later(Instance, 0, () => {
			Debug.Log("[game center] signed in as " + PlatformStandIns.PlayerName);
			if (OnAuthFinished != null) OnAuthFinished(new ISN_Result { IsSucceeded = true });
		});
	}

	/// <summary>
	/// The from, to, time span and collection arguments are ignored, so every stored score comes
	/// back, while Game Center returns only the requested range.
	/// </summary>
	public static void LoadScore(string id, int from, int to, GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		boards = PlatformStandIns.ReadBoards();
		Debug.Log("[game center] scores of " + id);
		PlatformStandIns.Later(Instance, 0, () => {
			if (OnScoresListLoaded != null) OnScoresListLoaded(new ISN_Result { IsSucceeded = true });
		});
	}

	// An unknown board gives an empty list.
	public static GK_Leaderboard GetLeaderboard(string id)
	{
		return new GK_Leaderboard { scores = boards.ContainsKey(id) ? boards[id] : new Dictionary<string, long>() };
	}
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSProductTemplate
{
	public string Id;
	public bool IsAvaliable;
}

public class IOSStoreKitResult
{
	public string ProductIdentifier;
	public InAppPurchaseState State;
	public ISN_Error Error;
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
	public static event Action<ISN_Result> OnStoreKitInitComplete;
	public List<IOSProductTemplate> Products = new List<IOSProductTemplate>();
}

public class iCloudData
{
	public string key;
	public string stringValue;
	public bool IsEmpty { get { return stringValue == null; } }
}

public class iCloudManager : ISN_Singleton<iCloudManager>
{
	/// <summary>
	/// This only logs, and no iCloud value is fetched or returned.
	/// </summary>
	public void requestDataForKey(string key)
	{
		Debug.Log("[icloud] request " + key);
	}
}
