/*
 * Draws a character from one Image layer per category and keeps the equipped and owned item maps
 * in static fields shared by all instances and the helper methods. Start sizes the container to a
 * fixed width-to-height ratio, fills the maps from saved player data or built-in defaults, hides
 * every layer and calls UpdateLook, which also runs on each cloud data change. UpdateLook loads
 * each equipped item's sprite and places it with anchors from the JSON catalog read by FemaleCats.
 * The static helpers change ownership and equipment in memory, and SaveOwned and SaveEquipped copy
 * them into player data and save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Female: MonoBehaviour {

	public static CustomCatInfo[] femaleCats;

	public Image skin;
	public Image pants;
	public Image shirt;
	public Image belt;
	public Image jacket;
	public Image wrist;
	public Image mouth;
	public Image eyes;
	public Image hair;
	public Image earrings;
	public Image glasses;
	public Image hat;

	public static Dictionary<string, string> equipped;
	public static Dictionary<string, string[]> ownedItems;

	private Dictionary<string, Image> catImages;

	private RectTransform containerRT;


	/// <summary>
	/// Width divided by height of the layer grid. Start uses this ratio to derive the container's
	/// height.
	/// </summary>
	static float gridWoverH = 0.6116447f;

	void Start() {
		AppController.OnCloudDataChange += UpdateLook;

		if (AppController.appInstance.playerData.female == 0) {
			Component.DestroyImmediate(gameObject);
			return;
		}
		
		containerRT = gameObject.GetComponent<RectTransform>();
		float pixWidth = containerRT.rect.width;
		float canvasPixHeight = containerRT.transform.parent.GetComponent<RectTransform>().rect.height;
		Log.Out("pixWidth: " + pixWidth);
		Log.Out("canvasPixHeight: " + canvasPixHeight);
		// For example, a width of 300 gives a height of about 490.5. In a parent 1000 high that is
		// 0.4905, which is added to the bottom anchor because anchors are fractions of the parent.
		float pixHeight = pixWidth / gridWoverH;
		float newPercentHeight = pixHeight / canvasPixHeight;
		Log.Out("newPercentHeight: " + newPercentHeight);
		containerRT.anchorMax = new Vector2(containerRT.anchorMax.x, containerRT.anchorMin.y + newPercentHeight);

		catImages = new Dictionary<string, Image>();
		// These keys must cover every category in equipped, because UpdateLook indexes this map
		// with each of them and a missing key throws.
		catImages["fe-skin"] = skin;
		catImages["fe-pants"] = pants;
		catImages["fe-shirt"] = shirt;
		catImages["fe-belt"] = belt;
		catImages["fe-jacket"] = jacket;
		catImages["fe-wrist"] = wrist;
		catImages["fe-mouth"] = mouth;
		catImages["fe-eyes"] = eyes;
		catImages["fe-hair"] = hair;
		catImages["fe-earrings"] = earrings;
		catImages["fe-glasses"] = glasses;
		catImages["fe-hat"] = hat;


		// The static maps are filled only once per run, and later instances reuse them.
		if (ownedItems == null) {
			if (AppController.appInstance.playerData.FemaleOwnedItems != null) {
				ownedItems = AppController.appInstance.playerData.FemaleOwnedItems;
			} else {
				ownedItems = new Dictionary<string, string[]>();
				ownedItems["fe-skin"] = new string[] {"skin1"};
				ownedItems["fe-pants"] = new string[] {"bluejeans"};
				ownedItems["fe-shirt"] = new string[] {"redtshirt"};
				ownedItems["fe-belt"] = new string[] {"redbelt"};
				ownedItems["fe-jacket"] = new string[] {"longapron"};
				ownedItems["fe-wrist"] = new string[] {"none"};
				ownedItems["fe-mouth"] = new string[] {"mouth3natural"};
				ownedItems["fe-eyes"] = new string[] {"green"};
				ownedItems["fe-hair"] = new string[] {"blondeponytail"};
				ownedItems["fe-earrings"] = new string[] {"pearl"};
				ownedItems["fe-glasses"] = new string[] {"none"};
				ownedItems["fe-hat"] = new string[] {"redvisor"};
			}
		}

		if (equipped == null) {
			if (AppController.appInstance.playerData.FemaleEquipped != null) {
				equipped = AppController.appInstance.playerData.FemaleEquipped;
			} else {
				equipped = new Dictionary<string, string>();
				equipped["fe-skin"] = "skin1";
				equipped["fe-pants"] = "bluejeans";
				equipped["fe-shirt"] = "redtshirt";
				equipped["fe-belt"] = "redbelt";
				equipped["fe-jacket"] = "longapron";
				equipped["fe-wrist"] = "none";
				equipped["fe-mouth"] = "mouth3natural";
				equipped["fe-eyes"] = "green";
				equipped["fe-hair"] = "blondeponytail";
				equipped["fe-earrings"] = "pearl";
				equipped["fe-glasses"] = "none";
				equipped["fe-hat"] = "redvisor";
			}
		}

		foreach (KeyValuePair<string, Image> pair in catImages) {
			pair.Value.gameObject.SetActive(false);
		}

		UpdateLook();
	}
	
	void Update() {
	
	}
	
	public void UpdateLook() {
		Log.Out("Female UpdateLook...");
		Dictionary<string, string[]> pOwnedItems = AppController.appInstance.playerData.FemaleOwnedItems;
		if (pOwnedItems != null) {
			// The player data maps replace the statics by reference, so later edits through
			// EquipItem and AddItemOwned change player data's dictionaries directly.
			ownedItems = pOwnedItems;
		}
		Dictionary<string, string> pFemaleEquipped = AppController.appInstance.playerData.FemaleEquipped;
		if (pFemaleEquipped != null) {
			equipped = pFemaleEquipped;
		}
		foreach (KeyValuePair<string, string> pair in equipped) {
			string category = pair.Key;
			string item = pair.Value;
			Image img = catImages[category];
			CustomItemInfo info = GetItemInfo(category, item);
			if (item == "none") {
				img.gameObject.SetActive(false);
			} else {
				string path = "female/" + category + "-" + item + ".png.bytes";
				// The layer is hidden before loading the sprite; the loader shows it once the sprite
				// is set, and true caches the sprite.
				img.gameObject.SetActive(false);
				PersistentBehavior.OverrideWithStreamingAssetSprite(img, path, true);
				RectTransform rt = img.gameObject.GetComponent<RectTransform>();
				// anchors holds minimum x, minimum y, maximum x and maximum y. Zero offsets make
				// the layer fill exactly that box.
				rt.anchorMin = new Vector2(info.anchors[0], info.anchors[1]);
				rt.anchorMax = new Vector2(info.anchors[2], info.anchors[3]);
				rt.offsetMin = rt.offsetMax = Vector2.zero;
			}
		}
	}	

	public static CustomCatInfo[] FemaleCats() {
		// An empty array is treated like an unloaded one and triggers a reload.
		if (femaleCats == null || femaleCats.Length == 0) {
			TextAsset txt = Resources.Load<TextAsset>("Text/female");
			femaleCats = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomCatInfo[]>(txt.text);
		}
		return femaleCats;
	}

	public static CustomItemInfo GetItemInfo(string catKey, string itemId) {
		foreach(CustomCatInfo cat in FemaleCats()) {
			if (cat.catID == catKey) {
				foreach (CustomItemInfo item in cat.items) {
					if (item.itemID == itemId) {
						return item;
					}
				}
			}
		}
		// Returns null after logging when the category or item id is absent.
		Debug.LogError("CustomItemInfo not found: " + catKey + ", " + itemId);
		return null;
	}
	
	public static void AddItemOwned(string catKey, string itemId) {
		string[] items = ownedItems[catKey];
		// Already-owned ids are skipped, so no duplicates are added. Otherwise the array grows by
		// one, e.g. skin1 plus skin2 gives skin1, skin2. The category key must already exist or
		// the indexer throws.
		if (Array.IndexOf(items, itemId) > -1) {
			return;
		}
		string[] newItems = new string[items.Length + 1];
		items.CopyTo(newItems, 0);
		
		newItems[(newItems.Length - 1)] = itemId;
		ownedItems[catKey] = newItems;
	}
	
	public static bool ItemOwned(string catKey, string itemId) {
		// none counts as owned in every category. An unknown category or a null list counts as not
		// owned.
		if (itemId == "none") {
			return true;
		}
		
		if (!ownedItems.ContainsKey(catKey)) {
			return false;
		}
		string[] items = ownedItems[catKey];
		if (items != null) {
			for (int i=0; i<items.Length; i++) {
				if (items[i] == itemId) {
					return true;
				}
			}
		}
		return false;
	}
	
	public static bool ItemEquipped(string catKey, string itemId) {
		if (equipped[catKey] == itemId) {
			return true;
		}
		return false;
	}
	
	public static void EquipItem(string catKey, string itemId) {
		// The outgoing item's cached sprite is dropped before the swap, e.g.
		// female/fe-hat-redvisor.png.bytes. Nothing is saved or redrawn here; that is left to
		// SaveEquipped and UpdateLook.
		string curPath = "female/" + catKey + "-" + equipped[catKey] + ".png.bytes";
		PersistentBehavior.RemoveAssetFromCache(curPath);
		equipped[catKey] = itemId;
	}

	public static void SaveOwned() {
		AppController.appInstance.playerData.FemaleOwnedItems = ownedItems;
		AppController.appInstance.SaveGame();
	}

	public static void SaveEquipped() {
		AppController.appInstance.playerData.FemaleEquipped = equipped;
		AppController.appInstance.SaveGame();
	}

	public static int UnlockedItemsForLevel(int newLevel) {
		// Counts only items whose rank equals newLevel exactly. It returns 0 if the catalog has
		// never been loaded, rather than loading it.
		if (femaleCats == null) {
			return 0;
		}
		int count = 0;
		foreach (CustomCatInfo cat in femaleCats) {
			foreach (CustomItemInfo info in cat.items) {
				if (info.rank == newLevel) {
					count ++;
				}
			}
		}
		return count;
	}

	void OnDestroy () {
		AppController.OnCloudDataChange -= UpdateLook;
	}
}
