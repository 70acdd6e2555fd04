/*
 * Renders a customizable truck as stacked UI images, one per category key, and holds the equipped
 * and owned-item maps as static state shared by every Truck and by the static helpers. Start sizes
 * the container to a fixed aspect ratio, seeds both maps from player data or built-in defaults,
 * hides all layers and calls UpdateLook, which also runs whenever cloud data changes. UpdateLook
 * loads each equipped item's sprite and places it with anchors from the JSON catalog that
 * TruckCats reads. The static helpers query or change ownership and equipment, and SaveOwned and
 * SaveEquipped write the maps back to player data and save.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class Truck : MonoBehaviour
{
    public Image wheels;

    public Image paint;

    public Image windows;

    public Image decal;

    public Image plate;

    public Image truckTop;

    public Image headlights;

    public Image awning;

    public Image side;

    public Image shadow;

    /// <summary>
    /// Maps a category key to its equipped item ID; it is null until the first Start or UpdateLook
    /// assigns it.
    /// </summary>
    public static Dictionary<string, string> equipped;

    /// <summary>
    /// Maps a category key to an array of owned item IDs; AddItemOwned swaps in a longer array
    /// instead of growing the old one.
    /// </summary>
    public static Dictionary<string, string[]> ownedItems;

    /// <summary>
    /// Catalog cache filled lazily by TruckCats.
    /// </summary>
    public static CustomCatInfo[] truckCats;

    /// <summary>
    /// Maps each category key to its layer image; UpdateLook throws KeyNotFoundException for an
    /// equipped key that is missing here.
    /// </summary>
    private Dictionary<string, Image> catImages;

    private RectTransform containerRT;

	private void Start()
	{
		// This is a static event, so OnDestroy removes the handler so that a destroyed truck is
		// not called back.
		AppController.OnCloudDataChange += UpdateLook;
		this.containerRT = base.gameObject.GetComponent<RectTransform>();  // truck container
		float pixWidth = this.containerRT.rect.width;
		float canvasPixHeight = this.containerRT.parent.GetComponent<RectTransform>().rect.height;   // canvas height in pixels
		Log.Out("pixWidth: " + pixWidth);
		Log.Out("canvasPixHeight: " + canvasPixHeight);

		// we want the truck bounds to be as wide as possible to span the canvas, but maintain aspect ratio, so do that now
		float newPercentHeight = (pixWidth / gridWoverH) / canvasPixHeight;   
		Log.Out("newPercentHeight: " + newPercentHeight);
		this.containerRT.anchorMax = new Vector2(this.containerRT.anchorMax.x, this.containerRT.anchorMin.y + newPercentHeight);

		catImages = new Dictionary<string, Image>();
		catImages["tr-paint"] = this.paint;
		catImages["tr-windows"] = this.windows;
		catImages["tr-wheels"] = this.wheels;
		catImages["tr-decals"] = this.decal;
		catImages["tr-plate"] = this.plate;
		catImages["tr-trucktop"] = this.truckTop;
		catImages["tr-headlights"] = this.headlights;
		catImages["tr-awning"] = this.awning;
		catImages["tr-side"] = this.side;

		// Only the first Start seeds this static map; later instances keep whatever is already in
		// memory.
		if (ownedItems == null)
		{
			if (AppController.appInstance.playerData.TruckOwnedItems != null)
			{
				ownedItems = AppController.appInstance.playerData.TruckOwnedItems;
			}
			else
			{
				// The defaults give one owned item per category, the same items that the default
				// equipped map uses below.
				ownedItems = new Dictionary<string, string[]>();
                ownedItems["tr-paint"] = new string[] { "navy" };
                ownedItems["tr-windows"] = new string[] { "basic" };
                ownedItems["tr-wheels"] = new string[] { "aero" };
                ownedItems["tr-decals"] = new string[] { "none" };
                ownedItems["tr-plate"] = new string[] { "skbrgr" };
                ownedItems["tr-trucktop"] = new string[] { "none" };
                ownedItems["tr-headlights"] = new string[] { "basic" };
                ownedItems["tr-awning"] = new string[] { "none" };
                ownedItems["tr-side"] = new string[] { "none" };
			}
		}

		if (equipped == null)
		{
			if (AppController.appInstance.playerData.TruckEquipped != null)
			{
				equipped = AppController.appInstance.playerData.TruckEquipped;
			}
			else
			{
                equipped = new Dictionary<string, string>();
                equipped["tr-paint"] = "navy";
                equipped["tr-windows"] = "basic";
                equipped["tr-wheels"] = "aero";
                equipped["tr-decals"] = "none";
                equipped["tr-plate"] = "skbrgr";
                equipped["tr-trucktop"] = "none";
                equipped["tr-headlights"] = "basic";
                equipped["tr-awning"] = "none";
                equipped["tr-side"] = "none";
			}
		}

		// hide all parts, we'll only show equipped parts
		foreach (KeyValuePair<string, Image> catImage in catImages)
		{
			catImage.Value.gameObject.SetActive(false);
		}

		UpdateLook();
	}

	private void Update()
	{
	}

    /// <summary>
    /// Repeats Start's sizing step; it moves only anchorMax.y, so it can be called again to refit
    /// the height after the width or canvas changes.
    /// </summary>
    public void UpdateAspectRatio()
    {
        this.containerRT = base.gameObject.GetComponent<RectTransform>();   // truck container
        float pixWidth = this.containerRT.rect.width;
        float canvasPixHeight = this.containerRT.parent.GetComponent<RectTransform>().rect.height;  // canvas height in pixels
        Log.Out("pixWidth: " + pixWidth);
        Log.Out("canvasPixHeight: " + canvasPixHeight);

        // we want the truck bounds to be as wide as possible to span the canvas, but maintain aspect ratio, so do that now
        float newPercentHeight = (pixWidth / gridWoverH) / canvasPixHeight;
        Log.Out("newPercentHeight: " + newPercentHeight);
        this.containerRT.anchorMax = new Vector2(this.containerRT.anchorMax.x, this.containerRT.anchorMin.y + newPercentHeight);
    }

	public void UpdateLook()
	{
		Log.Out("Truck UpdateLook...");

		// Player data, when present, replaces the in-memory maps, so cloud-changed data takes
		// effect here.
		if (AppController.appInstance.playerData.TruckOwnedItems != null)
		{
			ownedItems = AppController.appInstance.playerData.TruckOwnedItems;
		}

		if (AppController.appInstance.playerData.TruckEquipped != null)
		{
			equipped = AppController.appInstance.playerData.TruckEquipped;
		}

		// make sure truck's skin is current
		foreach (KeyValuePair<string, string> pair in equipped)
		{
			string catKey = pair.Key;
			string itemID = pair.Value;

			Image image = catImages[catKey];
 
			// The lookup runs even for "none", where the result goes unused; a missing catalog
			// entry returns null, and the anchor lines below then throw.
			CustomItemInfo itemInfo = GetItemInfo(catKey, itemID);

			if (itemID == "none")
			{
				image.gameObject.SetActive(false);
			}
			else
			{
				// For example, tr-paint with navy reads truck/tr-paint-navy.png.bytes.
				string fileName = "truck/" + catKey + "-" + itemID + ".png.bytes";

				image.gameObject.SetActive(false);
				PersistentBehavior.OverrideWithStreamingAssetSprite(image, fileName, true);


				RectTransform rt = image.gameObject.GetComponent<RectTransform>();
				// Catalog anchors are minX, minY, maxX, maxY as fractions of the container, and
				// zero offsets make the image fill exactly that box.
				rt.anchorMin = new Vector2(itemInfo.anchors[0], itemInfo.anchors[1]);
				rt.anchorMax = new Vector2(itemInfo.anchors[2], itemInfo.anchors[3]);
				rt.offsetMin = rt.offsetMax = Vector2.zero;
			}
		}
	}

    /// <summary>
    /// Width over height ratio that both sizing methods use to turn container width into height.
    /// </summary>
    private static float gridWoverH = 1.449311f;
	public static CustomCatInfo[] TruckCats()
	{
		// The catalog loads once, and an empty array loads it again; if Text/truck is missing,
		// Resources.Load returns null and reading its text throws.
		if (truckCats == null || truckCats.Length == 0)
		{
			// load truck data
			TextAsset textAsset = Resources.Load<TextAsset>("Text/truck");
			truckCats = JsonConvert.DeserializeObject<CustomCatInfo[]>(textAsset.text);
		}
		return truckCats;
	}

	public static CustomItemInfo GetItemInfo(string catKey, string itemId)
	{
		// Scans categories and then their items in order, returning the first match, or null after
		// logging an error.
		foreach (CustomCatInfo cat in TruckCats())
		{
			if (cat.catID == catKey)
			{
				foreach (CustomItemInfo item in cat.items)
				{
					if (item.itemID == itemId) 
                    {
						return item;
                    }
				}
			}
		}
		Debug.LogError("CustomItemInfo not found: " + catKey + ", " + itemId);
		return null;
	}

	/// <summary>
	/// A duplicate ID is ignored; otherwise the array is copied into one a slot longer with the new
	/// ID last, so [navy] becomes [navy, red]. A missing category key throws, and nothing persists
	/// until SaveOwned.
	/// </summary>
	public static void AddItemOwned(string catKey, string itemId)
	{
		string[] items = ownedItems[catKey];
		if (Array.IndexOf(items, itemId) > -1)
		{
			return;
		}

		string[] newItems = new string[items.Length + 1];
		items.CopyTo(newItems, 0);
		newItems[newItems.Length - 1] = itemId;
		ownedItems[catKey] = newItems;
	}

	public static bool ItemOwned(string catKey, string itemId)
	{
		// "none" counts as owned in every category, while unknown categories and null arrays
		// return false.
		if (itemId == "none") return true;   // we always own 'none'

		if (!ownedItems.ContainsKey(catKey))
		{
			return false;
		}
		string[] items = ownedItems[catKey];
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == itemId)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static bool ItemEquipped(string catKey, string itemId)
	{
		// Throws KeyNotFoundException if the category has no entry in equipped.
		if (equipped[catKey] == itemId)
		{
			return true;
		}
		return false;
	}

	public static void EquipItem(string catKey, string itemId)
	{
		// Evicts the previously equipped item's cached file, built with the same path pattern as
		// UpdateLook, before switching; this method does not redraw, and the change persists only
		// after SaveEquipped.
		string fileName = "truck/" + catKey + "-" + equipped[catKey] + ".png.bytes";
		PersistentBehavior.RemoveAssetFromCache(fileName);   

		equipped[catKey] = itemId;
	}

	public static void SaveOwned()
	{
		AppController.appInstance.playerData.TruckOwnedItems = ownedItems;
		AppController.appInstance.SaveGame();
	}

	public static void SaveEquipped()
	{
		AppController.appInstance.playerData.TruckEquipped = equipped;
		AppController.appInstance.SaveGame();
	}

	public static int UnlockedItemsForLevel(int newLevel)
	{
		int count = 0;
		// Uses truckCats directly, so TruckCats must have loaded it first; otherwise the foreach
		// throws on null. Only items whose rank exactly equals newLevel are counted.
		foreach (CustomCatInfo customCatInfo in truckCats)
		{
			foreach (CustomItemInfo customItemInfo in customCatInfo.items)
			{
				if (customItemInfo.rank == newLevel)
				{
					count++;
				}
			}
		}
		return count;
	}

	private void OnDestroy()
	{
		AppController.OnCloudDataChange -= UpdateLook;
	}
}
