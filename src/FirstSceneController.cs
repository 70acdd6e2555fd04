/*
 * Turns off landscape autorotation and loads the MainMenu scene as soon as the display is
 * portrait. This happens at once in Start when the screen is taller than wide; otherwise Update
 * waits until the orientation becomes known and forces portrait first if needed.
 */
using UnityEngine;

public class FirstSceneController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log("FIRST SCENE CONTROLLER START: " + Screen.orientation);
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		// A screen taller than wide counts as portrait even while the orientation is still
		// unknown.
		if (Screen.height > Screen.width) {
			Debug.Log("Loading MainMenu Immediately...");
			Application.LoadLevel("MainMenu");
		}
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log("Screen.orientation: " + Screen.orientation);
		// orientation starts out unknown, then is explicitly set.
		if (Screen.orientation != ScreenOrientation.Unknown) {
			if (Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown) {
				Debug.Log("FORCED ORIENTATION TO PORTRAIT...");
				Screen.orientation = ScreenOrientation.Portrait;
			}

			Debug.Log("Known orientation: " + Screen.orientation);
			if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
				Debug.Log("Loading MainMenu...");
				Application.LoadLevel("MainMenu");
			}
		}
	}
}
