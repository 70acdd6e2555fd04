/*
 * Customization menu. Start shows or hides the truck and character badges based on their counts,
 * then starts ads. CustomizePlayer opens the male or female screen from the saved flag. Sharing
 * hides the buttons, takes a screenshot, brings the buttons back once the image is captured, and
 * shares it with a store link.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeScreen : MonoBehaviour {

	public Button shareButton;
	public Button truckButton;
	public Button playerButton;

	public GameObject truckBadge;
	public GameObject playerBadge;

	// Use this for initialization
	void Start () {
		AppNavigation.LocalizeTexts (gameObject);

		int truckBadgeCount = AppController.appInstance.GetCustomTruckBadgeCount ();
		// A count of zero hides the badge; any other count is shown in its child text.
		if (truckBadgeCount == 0) {
			truckBadge.SetActive(false);
		} else {
			truckBadge.GetComponentInChildren<Text>().text = truckBadgeCount.ToString();
		}

		int charBadgeCount = AppController.appInstance.GetCustomCharBadgeCount ();
		if (charBadgeCount == 0) {
			playerBadge.SetActive(false);
		} else {
			playerBadge.GetComponentInChildren<Text>().text = charBadgeCount.ToString();
		}
		
		AppController.appInstance.InitAds ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CustomizePlayer()
	{
		if (AppController.appInstance.playerData.female == 1) {
			AppController.appInstance.PushScene("CustomizeFemale");
		} else {
			AppController.appInstance.PushScene("CustomizeMale");
		}
	}

	public void ShareTapped()
	{
		Log.Out ("ShareTapped!");
		FlurryPlugin.instance.LogEvent ("SHARE", "screen", "Customize");
		ShowButtons (false);
		// The first callback runs once the capture is done so the buttons come back; the second
		// receives the texture to share.
		PersistentBehavior.StartScreenshot (ScreenShotTaken, ScreenShotDone);
	}
	
	void ScreenShotTaken() {
		Log.Out ("ScreenShotTaken!");
		ShowButtons (true);
	}
	
	void ScreenShotDone(Texture2D capTexture) {
		Log.Out ("ScreenShotDone!");
		
		string postSubject = Language.Get ("GAME_TITLE");
		string postMessage = Language.Get ("TXT_CUSTOMIZESHARE");
		// The "#URL" placeholder in the localized message is replaced with the store page link.
		postMessage = postMessage.Replace ("#URL", "https://play.google.com/store/apps/details?id=com.velrebex.SkyBurger");
		
		AndroidSocialGate.StartShareIntent(postSubject, postMessage, capTexture, "");
	}

	void ShowButtons(bool show)
	{
		this.shareButton.gameObject.SetActive (show);
		this.truckButton.gameObject.SetActive (show);
		this.playerButton.gameObject.SetActive (show);
	}
}
