// Stand-in for the Facebook SDK for Unity: init and sign-in as a user made from PlatformStandIns.PlayerName.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }

	class LoginResult : ILoginResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
	}

	// Hosts the coroutines that answer on later frames.
	class FacebookHost : MonoBehaviour { }

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// authResponse and onHideUnity are ignored here.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			IsInitialized = true;
			Debug.Log("[facebook] initialized");
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("[facebook] app activated");
		}

		/// <summary>
		/// Login here never shows a dialog and always succeeds, with a user id hashed from the
		/// player name, unlike the Facebook SDK.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("[facebook] login requested (" + string.Join(", ", permissions) + ")");
			PlatformStandIns.Later(PlatformStandIns.Kept<FacebookHost>(), 0, () => {
				long n = 0;
				foreach (char c in PlatformStandIns.PlayerName) n = (n * 31 + c) % 1000000007;
				string id = "fb" + n;
				AccessToken.CurrentAccessToken = new AccessToken { UserId = id };
				Debug.Log("[facebook] logged in as " + PlatformStandIns.PlayerName + " (" + id + ")");
				if (callback != null) callback(new LoginResult { RawResult = "{\"user_id\":\"" + id + "\"}" });
			});
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Debug.Log("[facebook] logged out");
		}
	}
}
