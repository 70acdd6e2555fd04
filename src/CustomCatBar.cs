/*
 * Horizontal bar of category buttons. Start sizes the grid cells from the bar's height and removes
 * buttons placed in the editor. AddCategory builds one button per category from a prefab and
 * selects the first one it adds. Each new selection is reported to the CustomizationController in
 * cc, so cc must be set before the first AddCategory call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CustomCatBar : MonoBehaviour {

	public GridLayoutGroup gridLayout;
	public RectTransform rectTrans;

	public CustomizationController cc;

	float buttonSize;
	float padding;

	GameObject selected;

	// Use this for initialization
	void Start () {
		float barHeight = rectTrans.rect.height;
		Log.Out ("cat bar height: "+barHeight);
		// Example: a bar 100 pixels tall gives 10 pixels of padding and square cells of 80 by 80.
		padding = barHeight / 10f;
		buttonSize = barHeight - (padding * 2);
		gridLayout.padding.left = (int)padding;
		gridLayout.cellSize = new Vector2 (buttonSize, buttonSize);

		// destroy pre-editor objects
		CatButton[] catButtons = gameObject.GetComponentsInChildren<CatButton> ();
		Log.Out("Found "+catButtons.Length+" existing cat buttons...");
		foreach (CatButton catButton in catButtons) {
			Destroy(catButton.gameObject);
		}
	}

	public void SetSelected(GameObject btn)
	{
		// No bounce on the first selection, which AddCategory makes on its own. After that, the
		// tapped button bounces even when it is already selected.
		if (selected != null) {
			PlayController.bounce(btn.transform, 0.75f);
		}

		if (selected == btn) {
			Log.Out ("Category already selected...");
			return;
		} else {
			if (selected != null) {
				selected.GetComponent<CatButton>().SetSelected(false);
			}
		}

		// Only a new button gets here. The old one was reset above, so just one button shows the
		// selected sprite.
		selected = btn;
		selected.GetComponent<CatButton> ().SetSelected (true);

		cc.CategorySelected (btn);
	}

	public void SetEquipped(string folder, string itemId)
	{
		// An itemId of "none" gives the icon path "none.png.bytes". A category must be selected,
		// because the selected button's icon is replaced.
		string iconPath = "none";

		if (itemId != "none") {
			iconPath = folder + "/icons/" + this.SelectedCatId() + "-" + itemId;
			Log.Out("new equipped item icon path: "+iconPath);

		}

		PersistentBehavior.OverrideWithStreamingAssetSprite (this.selected.GetComponent<CatButton>().icon, iconPath + ".png.bytes", false);
	}

	public string SelectedCatId()
	{
		if (selected == null) {
			return null;
		} else {
			return selected.GetComponent<CatButton>().catInfo.catID;
		}
	}

	public string SelectedCatName()
	{
		if (selected == null) {
			return null;
		} else {
			return Language.Get(selected.GetComponent<CatButton>().catInfo.nametag);
		}
	}

	public void AddCategory(CustomCatInfo catInfo, string iconPath)
	{
		Object objPrefab = Resources.Load ("Prefabs/CatButton");
		
		GameObject currCell = (Instantiate (objPrefab) as GameObject);
		currCell.name = Language.Get (catInfo.nametag);
		
		currCell.transform.SetParent (this.gameObject.transform, false);

		CatButton cb = currCell.GetComponent<CatButton> ();
		cb.UpdateWithInfo (catInfo, iconPath, this);

		if (selected == null) {
			SetSelected(currCell);
		}
	}

	public void resizeRect()
	{
		StartCoroutine (delayedResizeStart ());
	}

	/// <summary>
	/// Sets anchorMax.x to the width the bar needs as a fraction of its parent's width, never below
	/// 1. With no buttons it becomes 0.
	/// </summary>
	void delayedResizeRect()
	{
		CatButton[] catButtons = gameObject.GetComponentsInChildren<CatButton> ();
		Log.Out ("cat btns.Length: " + catButtons.Length);

		if (catButtons.Length == 0) {
			this.rectTrans.anchorMax = new Vector2 (0, this.rectTrans.anchorMax.y);
		} else {
			RectTransform firstItem = catButtons[0].gameObject.GetComponent<RectTransform>();
			RectTransform lastItem = catButtons[catButtons.Length-1].gameObject.GetComponent<RectTransform>();
			RectTransform contRect = gameObject.transform.parent.GetComponent<RectTransform>();
			
			float contPixWidth = contRect.rect.width;
			// The span runs from the first button's left position to the last button's right edge,
			// plus a 40-pixel margin. Example: parent width 800, first button at x 100, last at x
			// 1000 and 120 wide gives 1060, so anchorMax.x becomes 1.325. Any span under 800 is
			// clamped to 1.
			float barPixWidth = lastItem.transform.position.x + lastItem.rect.size.x - firstItem.transform.position.x + 40;
			float barPercentWidth = barPixWidth / contPixWidth;
			
			if (barPercentWidth < 1) {
				barPercentWidth = 1;
			}
			
			Log.Out ("item contPixWidth: " + contPixWidth);
			Log.Out ("item barPixWidth: " + barPixWidth);
			Log.Out ("item barPercentWidth: " + barPercentWidth);
			Log.Out ("item rectTrans: " + rectTrans);
			this.rectTrans.anchorMax = new Vector2 (barPercentWidth, this.rectTrans.anchorMax.y);
		}
	}

	IEnumerator delayedResizeStart() {
		Log.Out ("Waiting for end of frame...");
		// Waiting lets the grid layout place the buttons before their positions are read.
		yield return new WaitForEndOfFrame ();
		this.delayedResizeRect ();
	}

	void Update () {
	
	}
}
