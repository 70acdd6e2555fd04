/*
 * Drives the truck customization screen: on start it fills a category bar from the truck catalog,
 * and each category tap refills the item bar with every item's owned and equipped state. Tapping
 * an owned or free item equips it at once, refreshes both bars and the preview truck, and saves.
 * Tapping an unowned item stores it in purchasingInfo and opens a buy dialog, whose answer arrives
 * in handleItemPurchase. A confirmed purchase charges the player's cents, records ownership,
 * equips the item and saves both lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeTruckController: MonoBehaviour {

	private CustomCatInfo[] truckCats;
	public Truck prevTruck;

	/// <summary>
	/// Holds the item awaiting the buy dialog's answer. ItemSelectListener sets it before the
	/// dialog opens and handleItemPurchase reads it, so the two must run in that order.
	/// </summary>
	private CustomItemInfo purchasingInfo;
	public Text freeButtonTxt;

	void Start() {
		AppNavigation.LocalizeTexts(gameObject, true);
		// Runs after localization, so the free amount is prefixed to whatever label text
		// localization leaves.
		freeButtonTxt.text = AppController.FreeCashBuxAmt + " " + freeButtonTxt.text;
		CustomizationController customBase = GetComponent<CustomizationController>();
		customBase.OnCategorySelect = CatSelectListener;
		customBase.OnItemSelect = ItemSelectListener;
		customBase.categoryBar.cc = customBase;
		truckCats = Truck.TruckCats();
		for (int i=0; i<truckCats.Length; i++) {
			CustomCatInfo catInfo = truckCats[i];
			// A category shows no icon while nothing is equipped in it. Otherwise the path joins
			// category id and item id, e.g. category wheels with item chrome gives
			// truck/icons/wheels-chrome.
			string iconPath = "none"; 
			string equipped = Truck.equipped[catInfo.catID];
			if (equipped != "none") {
				iconPath = "truck/icons/" + catInfo.catID + "-" + equipped;
			}
			customBase.categoryBar.AddCategory(catInfo, iconPath);
		}
		customBase.categoryBar.resizeRect();
		
		AppController.appInstance.SetCustomTruckBadgeCount(0);

	}
	
	void Update() {
	}
	
	

	public void FreeButton(){
		AppController.appInstance.FreeCashTapped("CustomizeTruck");
	}

	public void CatSelectListener(CustomCatInfo catInfo) {
		Log.Out("CatSelectLisener: " + catInfo.catID);
		CustomizationController customBase = GetComponent<CustomizationController>();
		NBSoundManager.PlaySound("whoosh");
		customBase.itemBar.Clear();
		for (int i=0; i<catInfo.items.Length; i++) {
			CustomItemInfo itemInfo = catInfo.items[i];
			// Free items count as owned. Equipped state is looked up only for owned items, so an
			// unowned item is always shown unequipped.
			bool owned = itemInfo.bcost == 0 || Truck.ItemOwned(catInfo.catID, itemInfo.itemID);
			bool equipped = false;
			if (owned) {
				equipped = Truck.ItemEquipped(catInfo.catID, itemInfo.itemID);
			}
			customBase.itemBar.AddItem(itemInfo, catInfo.catID, owned, equipped);
		}
		
		customBase.itemBar.resizeRect();
	}
	
	public void ItemSelectListener(CustomItemInfo itemInfo) {
		// Taps on items ranked above the player are ignored with no feedback.
		if (itemInfo.rank > AppController.appInstance.playerData.playerRank) {
			return;
		}
		CustomizationController customBase = GetComponent<CustomizationController>();
		string catKey = customBase.categoryBar.SelectedCatId();
		Log.Out("ItemSelectListener: " + itemInfo.itemID + ", cat: " + catKey);
		if (itemInfo.bcost == 0 || Truck.ItemOwned(catKey, itemInfo.itemID)) {
			NBSoundManager.PlaySound("whoosh");
			Truck.EquipItem(catKey, itemInfo.itemID);
			customBase.itemBar.SetEquipped(itemInfo.itemID);
			customBase.categoryBar.SetEquipped("truck", itemInfo.itemID);
			prevTruck.UpdateLook();
			Truck.SaveEquipped();
		} else {
			purchasingInfo = itemInfo;
			string itemName = Language.Get(itemInfo.nametag);
			// The cost is shown with no decimals and with group separators, e.g. 2500 as 2,500 in
			// a culture that uses commas.
			string bcostStr = itemInfo.bcost.ToString("N0");
			string previewPath = "truck/icons/" + catKey + "-" + itemInfo.itemID;
			NavController.ShowDialog(Language.Get("LBL_BUY") + " " + itemName + " " + customBase.categoryBar.SelectedCatName() + " " + Language.Get("LBL_FOR") + " " + bcostStr + "?",
			                         string.Empty, 
			                    Language.Get("BTNLBL_CANCEL"), 
			                     Language.Get("LBL_BUY"), 
			                    handleItemPurchase, previewPath);
		}
	}
	
	public void handleItemPurchase(int btnIndex) {
		if (btnIndex == 0) {
			return;
		}
		
		// bcost is scaled by 100 before it is compared with playerCents, so a cost of 25 needs at
		// least 2500 cents.
		if (purchasingInfo.bcost * 100 > AppController.appInstance.playerData.playerCents) {
			NavController.ShowDialog(string.Empty, 
			                         Language.Get("TXT_NOTENOUGHMONEY"), 
			                         string.Empty, 
			                         Language.Get("BTNLBL_CONTINUE"), 
			                         null, 
			                         null);			
			return;
		}

		AppController.appInstance.playerData.playerCents -= purchasingInfo.bcost * 100;

		
		CustomizationController customBase = GetComponent<CustomizationController>();
		string catKey = customBase.categoryBar.SelectedCatId();
		Log.Out("Item Purchased!: " + purchasingInfo.itemID + ", cat: " + catKey);
		NBSoundManager.PlaySound("register");
		Truck.AddItemOwned(catKey, purchasingInfo.itemID);
		Truck.EquipItem(catKey, purchasingInfo.itemID);
		customBase.itemBar.SetEquipped(purchasingInfo.itemID);
		customBase.categoryBar.SetEquipped("truck", purchasingInfo.itemID);
		prevTruck.UpdateLook();
		Truck.SaveOwned();
		Truck.SaveEquipped();

		FlurryPlugin.instance.LogEvent("ITEM_BUY", "item",  catKey + "_" + purchasingInfo.itemID);
	}

}
