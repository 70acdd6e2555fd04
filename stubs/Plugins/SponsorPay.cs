// Stand-in for the SponsorPay plug-in: rewarded video offers, answered on later frames.
using System;
using UnityEngine;

namespace SponsorPay
{
	public class SponsorPayPluginMonoBehaviour : MonoBehaviour
	{
		public static SponsorPayPlugin PluginInstance;

		void Awake()
		{
			PluginInstance = new SponsorPayPlugin(this);
		}
	}

	public class SponsorPayPlugin
	{
		public event Action<string> OnNativeExceptionReceived;
		public event Action<bool> OnBrandEngageRequestResponseReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
		public event Action<string> OnBrandEngageResultReceived;

		readonly MonoBehaviour host;

		internal SponsorPayPlugin(MonoBehaviour host)
		{
			this.host = host;
		}

		/// <summary>
		/// The user id and token go unused here.
		/// </summary>
		public void Start(string appId, string userId, string securityToken)
		{
			Debug.Log("[video] started for app " + appId);
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			Debug.Log("[video] offers requested (" + currencyName + ")");
			PlatformStandIns.Later(host, 0, () => {
				bool available = PlatformStandIns.VideoOffers;
				Debug.Log("[video] offers available: " + available);
				if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(available);
			});
		}

		/// <summary>
		/// No video plays here, and the result is always CLOSE_FINISHED, as if the player watched
		/// to the end.
		/// </summary>
		public void StartBrandEngage()
		{
			Debug.Log("[video] playing");
			PlatformStandIns.Later(host, 2f, () => {
				Debug.Log("[video] finished: CLOSE_FINISHED");
				if (OnBrandEngageResultReceived != null) OnBrandEngageResultReceived("CLOSE_FINISHED");
			});
		}
	}
}
