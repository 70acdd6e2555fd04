using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;


public class NBFB : MonoBehaviour
{
    // Variables
    private bool _NBSyncEnabled = false;
    
    public static NBFB instance;

    // Signals

    private System.Action<bool> _onLoginComplete;
	public static Action SignalFBAuth;

	// Flags
	// Determine if FB has been authenticated
	private bool _fbAuth = false;
	// Determine if Logout signal should be sent
	private bool _watchLogout = false;
	public static Action SignalFBLogout;


	private static GameObject _gameObject = null;
	// Statics

	public static void Init()
	{
		_gameObject = new GameObject("NB FB");
		DontDestroyOnLoad (_gameObject);
		instance = _gameObject.AddComponent<NBFB>();

	}

	void Awake()
	{
		// Init FB Stuff
		if (!FB.IsInitialized)
		{
			// The SDK is started only once, even if another component is created later.
			FB.Init(OnInitComplete, OnHideUnity, null);
		} else {
			FB.ActivateApp();
		}

	}


    /// <summary>
    /// Init() must run first, because this dereferences instance.
    /// </summary>
    public static void Login(System.Action<bool> onComplete)
    {
        // Set Login callback
        instance._onLoginComplete = onComplete;
		// Login
		FB.LogInWithReadPermissions (new List<string> () {"public_profile", "email", "user_friends"}, instance.HandleLoginResult);
    }

	public static void Logout()
	{
		// Set Logout Callback
		instance._watchLogout = true;
		// Logout
		FB.LogOut ();
	}



	private void OnInitComplete()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
            NBUtils.Log("FB Init OK");
		}
		else
		{
			Log.Out("Failed to Initialize the Facebook SDK");
		}
	}

	void Update()
	{
		// Detect Change in status
		if (FB.IsInitialized && !_fbAuth && FB.IsLoggedIn) {
            NBUtils.Log ("FB Authenticated");
			// If there is an action to be sent, send it	
			if (SignalFBAuth != null) {
				SignalFBAuth ();
			}


            NBUtils.Log ("FBSaveID: " + NBSync.playerFB);
            NBUtils.Log ("FBID: " + AccessToken.CurrentAccessToken.UserId);
            NBUtils.Log ("FBEnabled: " + _NBSyncEnabled);
            // The account ID is only registered when sync is enabled and it differs from the saved
            // one, so it is not re-registered on every sign-in.
            if (_NBSyncEnabled && AccessToken.CurrentAccessToken.UserId != NBSync.playerFB) {
                NBSync.registerFBID( AccessToken.CurrentAccessToken.UserId );
            }

			// Setting this after the signal means the block runs once per sign-in rather than
			// every frame; a sign-out clears it again.
			_fbAuth = true;
					

		}

		// Detect Logout
		if (FB.IsInitialized && _watchLogout && !FB.IsLoggedIn) {
			// If there is an action to be sent, send it	
			if (SignalFBLogout != null) {
				SignalFBLogout ();
			}

			// The sign-out signal fires only after Logout() armed this flag, so a session that
			// ends in another way sends no signal.
			_watchLogout = false;
			_fbAuth = false;
		}

	}

	private void OnHideUnity(bool isGameShown)
	{
		NBUtils.Log("FB Is game shown: " + isGameShown);

	}

    protected void HandleLoginResult(IResult result)
    {

		// NO RESULT
        if (result == null)
        {
            if (_onLoginComplete != null)
            {
                _onLoginComplete(false);
            }
            return;
        }

        // ERROR
        if (!string.IsNullOrEmpty(result.Error))
        {
            NBUtils.Log("FB Login Error Response:\n" + result.Error);
        }

        // CANCEL
        else if (result.Cancelled)
        {
            NBUtils.Log("FB Login Cancelled Response:\n" + result.RawResult);

        }

        // SUCCESS
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            NBUtils.Log("FB Login Success Response:\n" + result.RawResult);

            if (_onLoginComplete != null)
            {
                _onLoginComplete(true);

            }
            // Every successful login logs the analytics event.
            FlurryPlugin.instance.LogEvent("FB_LOGIN");
            return;
        }

		// UNKNOWN
        else
        {
            NBUtils.Log("FB Login Empty Response\n");
        }

		// ELSE
        if (_onLoginComplete != null)
        {
            // Error, cancel and empty responses all end here and report false.
            _onLoginComplete(false);
        }
    }


}
