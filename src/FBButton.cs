/*
 * Hides its object once a Facebook login is signalled, unless AlwaysShow is set, and shows it
 * again on logout.
 */
using UnityEngine;
using Facebook.Unity;

public class FBButton : MonoBehaviour {

	public bool AlwaysShow = false;
	// Use this for initialization
	void Start () {
		NBFB.SignalFBAuth += HandleFBAuth;
		NBFB.SignalFBLogout += HandleFBLogout;
		if (FB.IsLoggedIn) {
			HandleFBAuth();
		}
	}

	/// <summary>
	/// The handlers stay subscribed while the object is inactive, which lets a logout re-show it.
	/// They are removed only here.
	/// </summary>
	void OnDestroy() {
		NBFB.SignalFBAuth -= HandleFBAuth;
		NBFB.SignalFBLogout -= HandleFBLogout;
	}

	public void HandleFBAuth() {
		NBUtils.Log("Should remove FB");
		if (!AlwaysShow) {
			gameObject.SetActive(false);
		}
	}
	
	public void HandleFBLogout() {
		NBUtils.Log("Should ad FB");
		gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
