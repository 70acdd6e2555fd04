/*
 * Links the two bars to a screen controller. Start gives both bars a reference to this object.
 * Each selection is turned into its category or item data and passed to the OnCategorySelect or
 * OnItemSelect callback.
 */
using UnityEngine;

public class CustomizationController : MonoBehaviour {

	public CustomCatBar categoryBar;
	public CustomItemBar itemBar;

	public System.Action<CustomCatInfo> OnCategorySelect;
	public System.Action<CustomItemInfo> OnItemSelect;

	// Use this for initialization
	void Start () {
		categoryBar.cc = this;
		itemBar.cc = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CategorySelected(GameObject catBtnObj)
	{
		CatButton catBtn = catBtnObj.GetComponent<CatButton> ();
		Log.Out ("CustomizationController: cat selected: " + catBtn);
		// OnCategorySelect must be assigned before the first selection; invoking an unassigned
		// Action throws a NullReferenceException.
		OnCategorySelect (catBtn.catInfo);
	}

	public void ItemSelected(GameObject itemBtnObj)
	{
		ItemButton itemBtn = itemBtnObj.GetComponent<ItemButton> ();
		Log.Out ("CustomizationController: item selected: " + itemBtn);
		OnItemSelect (itemBtn.itemInfo);
	}
}
