/*
 * Shows one modal dialog built from a DlgStub. LoadStub fills the labels, hides buttons whose text
 * is empty, centres a lone remaining button and optionally loads a picture. A button tap starts
 * the fade-out animations and reports index 0 for left or 1 for right to the stub. After a short
 * wait the dialog is dequeued from NavController and this object is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DialogController : MonoBehaviour {

	public Text titleLabel;
	public Text bodyLabel;


	public Text leftButtonLabel;
	public Text rightButtonLabel;
	public GameObject leftButtonObj;
	public GameObject rightButtonObj;
	
	public GameObject bgButton;
	public GameObject panel;
	
	public DlgStub stub;
	
	private Animator bgAnimator;
	private Animator panelAnimator;
	private bool dismissed = false;
	
	public Image sprite;

   void Start() {
		bgAnimator = bgButton.GetComponent<Animator>();
		panelAnimator = panel.GetComponent<Animator>();
		Log.Out("Screen width: " + Screen.width);
		// Caps the body text size by screen width, e.g. a width of 1080 pixels gives 54.
		bodyLabel.resizeTextMaxSize = (int)Mathf.Round(Screen.width / 20.0f);
		Log.Out("Dialog Start");
   }

   void Update() {

   }

	public void LoadStub(DlgStub stb) {
		stub = stb;
		titleLabel.text = stub.title;
		bodyLabel.text = stub.body;
		leftButtonLabel.text = stub.leftOption;
		rightButtonLabel.text = stub.rightOption;

		// kill buttons if no string
		if (stub.rightOption == string.Empty && stub.leftOption == string.Empty) {
			rightButtonObj.SetActive(false);
			leftButtonObj.SetActive(false);
		} else if (stub.rightOption == string.Empty) {
			rightButtonObj.SetActive(false);
			RectTransform rt = leftButtonObj.GetComponent<RectTransform>();
			// The lone button keeps its anchor width but is centred on 0.5, e.g. anchors 0.05 to
			// 0.45 become 0.3 to 0.7.
			float w = rt.anchorMax.x - rt.anchorMin.x;
			rt.anchorMin = new Vector2(0.5f - (w / 2.0f), rt.anchorMin.y);
			rt.anchorMax = new Vector2(0.5f + (w / 2.0f), rt.anchorMax.y);
		} else if (stub.leftOption == string.Empty) {
			leftButtonObj.SetActive(false);
			RectTransform rt = rightButtonObj.GetComponent<RectTransform>();
			float w = rt.anchorMax.x - rt.anchorMin.x;
			rt.anchorMin = new Vector2(0.5f - (w / 2.0f), rt.anchorMin.y);
			rt.anchorMax = new Vector2(0.5f + (w / 2.0f), rt.anchorMax.y);
		}

		if (stub.spritePath != null) {
			// The extension is appended to the stub's path before the streaming-asset load. A null
			// path leaves the picture inactive.
			string spritePath = stub.spritePath + ".png.bytes";
			PersistentBehavior.OverrideWithStreamingAssetSprite(sprite, spritePath, false);
			sprite.gameObject.SetActive(true);
		}
		panel.GetComponent<CanvasGroup>().alpha = 0;
		Log.Out("Dialog Loaded Stub");
	}
	
	public void LeftButtonTapped() {
		// A tap during the fade-out is ignored, so the choice is reported once.
		if (dismissed) { return; }
		dismiss();
		stub.InvokeSelection(0);
	}

	
	public void RightButtonTapped() {
		if (dismissed) { return; }
		dismiss();
		stub.InvokeSelection(1);
	}

	void dismiss() {
		Log.Out("DLG dismiss()");
		dismissed = true;

		bgAnimator.CrossFade("DialogBGFadeOut", 0);
		panelAnimator.CrossFade("DlgPanelAway", 0);
		// The zero-length cross-fades start the exit animations at once, and destruction waits
		// about 0.167 seconds so they can play.
		StartCoroutine(WaitThenDestroy(0.5f / 3f));
	}

	private IEnumerator WaitThenDestroy(float time) {
		yield return new WaitForSeconds(time);
		Log.Out("DESTROY DLG");
		NavController.DequeueDialog();
		Destroy(gameObject);
	}
}
