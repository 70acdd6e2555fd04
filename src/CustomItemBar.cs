/*
 * Horizontal, scrollable bar of item buttons for the selected category. Start reads its own grid
 * and rect, sizes cells from the bar height and removes buttons placed in the editor. Clear and
 * AddItem rebuild the bar for each category, and SetEquipped moves the equipped mark. Taps go
 * through SetSelected to the CustomizationController in cc, and resizeRect widens the bar after
 * layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CustomItemBar : MonoBehaviour {

	GridLayoutGroup gridLayout;
	RectTransform rectTrans;

	public CustomizationController cc;

	float buttonHeight;
	float buttonWidth;
	float padding;

	GameObject selected;
	GameObject equipped;

	// Use this for initialization
	void Start () {
		gridLayout = gameObject.GetComponent<GridLayoutGroup> ();
		rectTrans = gameObject.GetComponent<RectTransform> ();
		Log.Out ("Start rectTrans: " + rectTrans);
		float barHeight = rectTrans.rect.height;
		Log.Out ("item bar height: "+barHeight);
		// Example: a bar 100 pixels tall gives 10 pixels of padding and cells of 70 by 100.
		padding = barHeight / 10f;
		buttonHeight = barHeight;
		buttonWidth = buttonHeight * 0.7f;
		gridLayout.padding.left = (int)padding;
		gridLayout.cellSize = new Vector2 (buttonWidth, buttonHeight);

		// destroy pre-editor objects
		ItemButton[] itemButtons = gameObject.GetComponentsInChildren<ItemButton> ();
		Log.Out("Found "+itemButtons.Length+" existing item buttons...");
		foreach (ItemButton itemButton in itemButtons) {
			Destroy(itemButton.gameObject);
		}
	}

	public void SetSelected(GameObject btn)
	{
		// Unlike the category bar, nothing is deselected here. Every tap bounces and is reported,
		// even a repeat tap on the same button.
		PlayController.bounce (btn.transform, 0.85f);
		
		selected = btn;
		cc.ItemSelected (btn);
	}

	public void SetEquipped(string itemId)
	{
		// The previous button is unmarked first. If no button matches itemId, nothing ends up
		// marked and equipped still points at the old button.
		if (equipped != null) {
			equipped.GetComponent<ItemButton>().SetEquipped(false);
		}
		
		ItemButton[] itemButtons = gameObject.GetComponentsInChildren<ItemButton> ();
		
		foreach (ItemButton itemButton in itemButtons) {
			// Every match is marked, and equipped keeps the last one.
			if (itemButton.itemInfo.itemID == itemId)
			{
				itemButton.SetEquipped(true);
				equipped = itemButton.gameObject;
			}
		}
	}

	public void AddItem(CustomItemInfo itemInfo, string catKey, bool owned=false, bool equipped=false)
	{
		Log.Out ("AddItem: " + itemInfo.itemID);
		Object objPrefab = Resources.Load ("Prefabs/ItemButton");
		
		GameObject currCell = (Instantiate (objPrefab) as GameObject);
		currCell.name = itemInfo.itemID;
		
		currCell.transform.SetParent (this.gameObject.transform, false);
		
		ItemButton ib = currCell.GetComponent<ItemButton> ();
		ib.UpdateWithInfo (itemInfo, catKey, this);
		// The equipped flag counts only for owned items. this.equipped is needed because the
		// parameter has the same name as the field.
		if (owned) {
			ib.SetOwned(true);
			if (equipped)
			{
				ib.SetEquipped(true);
				this.equipped = currCell;
			}
		}
	}

	public void Clear()
	{
		ItemButton[] itemButtons = gameObject.GetComponentsInChildren<ItemButton> ();
		Log.Out("Found "+itemButtons.Length+" clearing item buttons...");

		foreach (ItemButton itemButton in itemButtons) {
			// Buttons are destroyed at once rather than at the end of the frame. That way the
			// AddItem calls made right after Clear, and later scans of the children, see only the
			// new buttons.
			DestroyImmediate(itemButton.gameObject);
		}

		resizeRect ();

		// A ScrollRect is required on the parent. Stopping its velocity and zeroing the position
		// moves the list back to its start.
		ScrollRect sr = base.transform.parent.gameObject.GetComponent<ScrollRect>();
		sr.velocity = Vector2.zero;
		rectTrans.anchoredPosition = Vector2.zero;
	}

	public void resizeRect()
	{
		StartCoroutine (delayedResizeStart ());
	}

	void delayedResizeRect()
	{
		ItemButton[] itemButtons = gameObject.GetComponentsInChildren<ItemButton> ();
		Log.Out ("item btns.Length: " + itemButtons.Length);

		if (itemButtons.Length == 0) {
			// With no buttons the bar shrinks to zero width. Otherwise anchorMax.x is the needed
			// width divided by the parent width, at least 1.
			this.rectTrans.anchorMax = new Vector2 (0, this.rectTrans.anchorMax.y);
		} else {
			RectTransform firstItem = itemButtons[0].gameObject.GetComponent<RectTransform>();
			RectTransform lastItem = itemButtons[itemButtons.Length-1].gameObject.GetComponent<RectTransform>();
			RectTransform contRect = gameObject.transform.parent.GetComponent<RectTransform>();
			
			float contPixWidth = contRect.rect.width;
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
		// Lets the grid layout place newly added buttons before they are measured.
		yield return new WaitForEndOfFrame ();
		this.delayedResizeRect ();
	}

	void Update () {
	
	}
}
