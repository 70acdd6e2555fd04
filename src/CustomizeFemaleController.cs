/*
 * Runs the female customization screen. Start installs the two callbacks, adds one category button
 * per female category showing the icon of its equipped item, and clears the character badge;
 * adding the first category selects it, which fills the item bar. Picking an owned or free item
 * equips it and saves. Picking an unowned item opens a buy dialog whose answer goes to
 * handleItemPurchase. purchasingInfo carries the chosen item between the two.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeFemaleController : MonoBehaviour {

	CustomCatInfo[] femaleCats;

	public Female prevFemale;

	CustomItemInfo purchasingInfo;
	public Text freeButtonTxt;

	// Use this for initialization
	void Start () {
		AppNavigation.LocalizeTexts (gameObject);
		// This runs after localization, so the amount is put in front of the translated label.
		freeButtonTxt.text = AppController.FreeCashBuxAmt + " " + freeButtonTxt.text;
	
		CustomizationController customBase = GetComponent<CustomizationController> ();
		customBase.OnCategorySelect = CatSelectListener;
		customBase.OnItemSelect = ItemSelectListener;

		// Set here because AddCategory's automatic first selection calls into cc at once, and
		// CustomizationController.Start may not have run yet.
		customBase.categoryBar.cc = customBase;


		femaleCats = Female.FemaleCats ();
		Log.Out ("femaleCats: " + femaleCats.Length);

		for (int i = 0; i < femaleCats.Length; i++)
		{
			CustomCatInfo catInfo = femaleCats[i];
			string iconPath = "none";
			string equippedItem = Female.equipped[catInfo.catID];

			// A category with nothing equipped keeps the path "none".
			if (equippedItem != "none") 
			{
				iconPath = "female/icons/" + catInfo.catID + "-" + equippedItem;
			}

			customBase.categoryBar.AddCategory(catInfo, iconPath);
		}

		customBase.categoryBar.resizeRect ();

		AppController.appInstance.SetCustomCharBadgeCount (0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CatSelectListener(CustomCatInfo catInfo)
	{
		Log.Out ("CatSelectLisener: "+catInfo.catID);
		CustomizationController customBase = GetComponent<CustomizationController> ();
		NBSoundManager.PlaySound ("whoosh");

		customBase.itemBar.Clear ();

		for (int i = 0; i < catInfo.items.Length; i++)
		{
			CustomItemInfo itemInfo = catInfo.items[i];
			// An item that costs zero counts as owned without any purchase record; only owned
			// items can show as equipped.
			bool owned = itemInfo.bcost == 0 || Female.ItemOwned(catInfo.catID, itemInfo.itemID);
			bool equipped = false;
			if (owned)
			{
				equipped = Female.ItemEquipped(catInfo.catID, itemInfo.itemID);
			}
			customBase.itemBar.AddItem(itemInfo, catInfo.catID, owned, equipped);
		}

		customBase.itemBar.resizeRect ();
	}

	public void ItemSelectListener(CustomItemInfo itemInfo)
	{
		// Items above the player's rank are ignored with no feedback.
		if (itemInfo.rank > AppController.appInstance.playerData.playerRank)
		{
			return;
		}

		CustomizationController customBase = GetComponent<CustomizationController> ();

		string catKey = customBase.categoryBar.SelectedCatId ();

		Log.Out ("ItemSelectListener: " + itemInfo.itemID + ", cat: " + catKey);

		// Equipping updates the stored state first, then the item bar, the category icon and the
		// preview. Only the equipped set is saved.
		if (itemInfo.bcost == 0 || Female.ItemOwned(catKey, itemInfo.itemID)) {
			NBSoundManager.PlaySound("whoosh");
			Female.EquipItem(catKey, itemInfo.itemID);
			customBase.itemBar.SetEquipped (itemInfo.itemID);

			customBase.categoryBar.SetEquipped ("female", itemInfo.itemID);
			prevFemale.UpdateLook ();

			Female.SaveEquipped();
		} else {
			// Kept for handleItemPurchase, which receives only the dialog's button index.
			purchasingInfo = itemInfo;
			string itemName = Language.Get(itemInfo.nametag);
			string itemCost = itemInfo.bcost.ToString ("N0");
			string previewPath = "female/icons/"+catKey+"-"+itemInfo.itemID;
			NavController.ShowDialog (Language.Get ("LBL_BUY")+" "+itemName+" "+customBase.categoryBar.SelectedCatName()+" "+Language.Get ("LBL_FOR")+" "+itemCost+"?", 
			                          string.Empty, Language.Get("BTNLBL_CANCEL"),Language.Get("LBL_BUY"), handleItemPurchase, previewPath);
		}
	}

	public void handleItemPurchase(int btnIndex)
	{
		// Button index 0 closes the dialog without buying.
		if (btnIndex == 0) { return; }

		// Prices are compared in cents: a cost of 250 needs at least 25000 playerCents. If the
		// check fails, nothing is charged.
		if (purchasingInfo.bcost * 100 > AppController.appInstance.playerData.playerCents)
		{
			NavController.ShowDialog(string.Empty, 
			                         Language.Get ("TXT_NOTENOUGHMONEY"), 
			                         string.Empty,
			                         Language.Get ("BTNLBL_CONTINUE"), null);
			return;
		}


		AppController.appInstance.playerData.playerCents -= purchasingInfo.bcost * 100;

		CustomizationController customBase = GetComponent<CustomizationController> ();
		string catKey = customBase.categoryBar.SelectedCatId ();
		
		Log.Out ("Item Purchased!: " + purchasingInfo.itemID + ", cat: " + catKey);
		NBSoundManager.PlaySound ("register");

		// add the item to the owned cats.
		Female.AddItemOwned(catKey, purchasingInfo.itemID);
		Female.EquipItem (catKey, purchasingInfo.itemID);
		customBase.itemBar.SetEquipped (purchasingInfo.itemID);
		
		customBase.categoryBar.SetEquipped ("female", purchasingInfo.itemID);
		prevFemale.UpdateLook ();
		
		// Ownership is recorded before equipping, and both sets are saved only after the visuals
		// are updated.
		Female.SaveOwned ();
		Female.SaveEquipped ();

		FlurryPlugin.instance.LogEvent ("ITEM_BUY", "item", (catKey + "_" + purchasingInfo.itemID));
	}

	public void SwitchToMale()
	{
		// 0 selects the male screen; CustomizeScreen opens the female screen only when this value
		// is 1.
		AppController.appInstance.playerData.female = 0;
		AppController.appInstance.SaveGame ();
		NavController.loadScene ("CustomizeMale");
	}

	public void HandleFreeButton()
	{
		AppController.appInstance.FreeCashTapped("CustomizeFemale");
	}
}
