using UnityEngine;

public class LoadingController : MonoBehaviour {
	// game object
	CanvasGroup cg;

	// string for scene to load once the fading is done.
	public string sceneToLoad;

	// Use this for initialization
	void Start () {
		cg = GetComponentInChildren<CanvasGroup>();
		cg.alpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
		float alpha = cg.alpha;

		// Alpha eases toward 1, closing a third of the gap per frame at 60 fps, scaled by frame
		// time.
		alpha += ((1f-alpha)/3.0f)*60f*Time.deltaTime;

		cg.alpha = alpha;

		// The scene is started once alpha passes 0.9, and the name is then cleared so it is not
		// loaded twice.
		if (alpha > 0.9 && sceneToLoad != null && sceneToLoad.Length > 0) {
			Application.LoadLevelAsync(sceneToLoad);
			// clear out so it can only do this once
			sceneToLoad = null;
		}
	}
}
