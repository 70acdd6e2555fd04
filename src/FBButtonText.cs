/*
 * Switches the Text on its own object between the localized connect and disconnect labels as
 * Facebook login and logout are signalled, and checks the current login state once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;


public class FBButtonText : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		NBFB.SignalFBAuth += HandleFBAuth;
		NBFB.SignalFBLogout += HandleFBLogout;
		if (FB.IsLoggedIn) {
			HandleFBAuth();
		} else {
			gameObject.GetComponent<Text>().text = Language.Get("BTNLBL_CONNECT");
		}
	}

	/// <summary>
	/// Unsubscribes so the signals stop reaching a destroyed Text.
	/// </summary>
	void OnDestroy() {
		NBFB.SignalFBAuth -= HandleFBAuth;
		NBFB.SignalFBLogout -= HandleFBLogout;
	}
	
	public void HandleFBAuth() {
		NBUtils.Log("FB Text update to disconnect");
		gameObject.GetComponent<Text>().text = Language.Get("BTNLBL_DISCONNECT");
	}
	
	public void HandleFBLogout() {
		NBUtils.Log("Should ad FB");
		gameObject.GetComponent<Text>().text = Language.Get("BTNLBL_CONNECT");
	}
	// Update is called once per frame
	void Update () {
		
	}
}
