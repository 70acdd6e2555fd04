/*
 * Draws the male character as stacked Image layers, one per "ma-" category. The owned and equipped
 * dictionaries are static, so every instance shares them. Start subscribes to cloud data changes,
 * removes itself for female players, sizes its container to the grid aspect, maps category keys to
 * layers, and fills the dictionaries from player data or defaults before calling UpdateLook.
 * Static helpers load the item catalog from a Resources JSON on first use and look items up.
 * AddItemOwned and EquipItem change only the in-memory dictionaries until SaveOwned or
 * SaveEquipped writes them to player data and saves.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Male : MonoBehaviour {
    public static CustomCatInfo[] maleCats;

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

    public static Dictionary<String, String> equipped;
    public static Dictionary<String, String[]> ownedItems; // itemID as kWhatever
    Dictionary<String, Image> catImages;

    private RectTransform containerRT;

    // width over height of the character grid
    private static float gridWoverH = 0.5942296f;

    // Use this for initialization
    void Start() {

        // The handler is added before the female check, and OnDestroy removes it again when
        // DestroyImmediate runs.
        AppController.OnCloudDataChange += UpdateLook;

        //this component is only one of female or Male
        if (AppController.appInstance.playerData.female == 1) {
            DestroyImmediate(gameObject);
            return;
        }

        containerRT = gameObject.GetComponent<RectTransform>();

        float pixWidth = containerRT.rect.width;
        float canvasPixHeight = containerRT.transform.parent.GetComponent<RectTransform>().rect.height;
        Log.Out("pixWidth: " + pixWidth);
        Log.Out("canvasPixHeight: " + canvasPixHeight);

        // Anchors are fractions of the parent, so the grid's height is converted to a share of the
        // canvas height. A 300-pixel width gives 300/0.594 ≈ 505 pixels, which on a 1000-pixel
        // canvas becomes anchorMax.y = anchorMin.y + 0.505.
        float pixHeight = pixWidth/gridWoverH;
        float newPercentHeight = pixHeight/canvasPixHeight;
        Log.Out("newPercentHeight: " + newPercentHeight);

        containerRT.anchorMax = new Vector2(containerRT.anchorMax.x, containerRT.anchorMin.y+newPercentHeight);

        // Every key in equipped must appear here, because UpdateLook reads catImages[catKey]
        // directly and a missing key throws.
        catImages = new Dictionary<string, Image>();
        catImages["ma-skin"] = skin;
        catImages["ma-pants"] = pants;
        catImages["ma-shirt"] = shirt;
        catImages["ma-belt"] = belt;
        catImages["ma-jacket"] = jacket;
        catImages["ma-wrist"] = wrist;
        catImages["ma-mouth"] = mouth;
        catImages["ma-eyes"] = eyes;
        catImages["ma-hair"] = hair;
        catImages["ma-earrings"] = earrings;
        catImages["ma-glasses"] = glasses;
        catImages["ma-hat"] = hat;

        // preferences for finding the inventory and equipped lists!
        if (ownedItems == null) {
            // grab from the playerdata
            if (AppController.appInstance.playerData.MaleOwnedItems != null) {
                ownedItems = AppController.appInstance.playerData.MaleOwnedItems;
            }
            // default owned and equipped
            else {
                ownedItems = new Dictionary<string, string[]>();
                // These defaults give each category one starting item, and "none" stands for an
                // empty slot.
                ownedItems["ma-skin"] = new String[]{"skin1"};
                ownedItems["ma-pants"] = new String[]{"bluejeans"};
                ownedItems["ma-shirt"] = new String[]{"redtshirt"};
                ownedItems["ma-belt"] = new String[]{"rednylon"};
                ownedItems["ma-jacket"] = new String[]{"longapron"};
                ownedItems["ma-wrist"] = new String[]{"none"};
                ownedItems["ma-mouth"] = new String[]{"bigsmile"};
                ownedItems["ma-eyes"] = new String[]{"blue"};
                ownedItems["ma-hair"] = new String[]{"shortbrown"};
                ownedItems["ma-earrings"] = new String[]{"none"};
                ownedItems["ma-glasses"] = new String[]{"none"};
                ownedItems["ma-hat"] = new String[]{"redvisor"};
            }
        }
        if (equipped == null) {
            // grab from the playerdata
            if (AppController.appInstance.playerData.MaleEquipped != null) {
                equipped = AppController.appInstance.playerData.MaleEquipped;
            }
            // default owned and equipped
            else {
                equipped = new Dictionary<String, String>();
                equipped["ma-skin"] = "skin1";
                equipped["ma-pants"] = "bluejeans";
                equipped["ma-shirt"] = "redtshirt";
                equipped["ma-belt"] = "rednylon";
                equipped["ma-jacket"] = "longapron";
                equipped["ma-wrist"] = "none";
                equipped["ma-mouth"] = "bigsmile";
                equipped["ma-eyes"] = "blue";
                equipped["ma-hair"] = "shortbrown";
                equipped["ma-earrings"] = "none";
                equipped["ma-glasses"] = "none";
                equipped["ma-hat"] = "redvisor";
            }
        }

        // hide all
        foreach (KeyValuePair<String, Image> entry in catImages) {
            entry.Value.gameObject.SetActive(false);
        }

        // setup the current look
        UpdateLook();
    }

    // Update is called once per frame
    void Update() {

    }

    public void UpdateLook() {
        Log.Out("Male UpdateLook...");

        // update the owned items on every update
        if (AppController.appInstance.playerData.MaleOwnedItems != null) {
            ownedItems = AppController.appInstance.playerData.MaleOwnedItems;
        }
        if (AppController.appInstance.playerData.MaleEquipped != null) {
            equipped = AppController.appInstance.playerData.MaleEquipped;
        }

        // show the equipped item of each category
        foreach (KeyValuePair<string, string> catItemPair in equipped) {
            string catKey = catItemPair.Key;
            string itemKey = catItemPair.Value;

            Image image = catImages[catKey];
            CustomItemInfo itemInfo = GetItemInfo(catKey, itemKey);

            if (itemKey != "none") {
                // Builds a path such as "male/ma-hat-redvisor.png.bytes". The anchors are read as
                // min x, min y, max x, max y, and zero offsets make the layer fill exactly that
                // anchored box.
                string path = "male/" + catKey + "-" + itemKey + ".png.bytes";

                PersistentBehavior.OverrideWithStreamingAssetSprite(image, path, true);
                RectTransform selfRT = image.gameObject.GetComponent<RectTransform>();
                selfRT.anchorMin = new Vector2(itemInfo.anchors[0], itemInfo.anchors[1]);
                selfRT.anchorMax = new Vector2(itemInfo.anchors[2], itemInfo.anchors[3]);
                selfRT.offsetMin = selfRT.offsetMax = Vector2.zero;
            }
            else {
                image.gameObject.SetActive(false);
            }
        }
    }

    public static CustomCatInfo[] MaleCats() {
        // The catalog loads on first use and loads again if the cached array is empty.
        if (maleCats == null || maleCats.Length == 0) {
            TextAsset json = Resources.Load<TextAsset>("Text/male");
            maleCats = JsonConvert.DeserializeObject<CustomCatInfo[]>(json.text);
        }
        return maleCats;
    }

    public static CustomItemInfo GetItemInfo(String catKey, String itemId) {
        foreach (CustomCatInfo catInfo in MaleCats()) {
            if (catInfo.catID == catKey) {
                foreach (CustomItemInfo itemInfo in catInfo.items) {
                    if (itemInfo.itemID == itemId) {
                        return itemInfo;
                    }
                }
            }
        }

        // An unknown category or item is logged and returns null.
        Debug.LogError("CustomItemInfo not found: " + catKey + ", " + itemId);
        return null;
    }

    public static void AddItemOwned(String catKey, String itemId) {
        // The category must already exist, or the indexer throws. A duplicate ID changes nothing;
        // otherwise the array grows by one, so {"skin1"} plus "skin2" becomes {"skin1","skin2"}.
        String[] curItems = ownedItems[catKey];
        if (Array.IndexOf(curItems, itemId) > -1) {
            return;
        }

        String[] newArr = new String[curItems.Length+1];
        curItems.CopyTo(newArr, 0);
        newArr[newArr.Length - 1] = itemId;
        ownedItems[catKey] = newArr;
    }

    public static bool ItemOwned(String catKey, String itemId) {
        // "none" always counts as owned, so empty slots need no inventory entry.
        if (itemId == "none") {
            return true;
        }

        if (!ownedItems.ContainsKey(catKey)) {
            return false;
        }

        String[] itemsArr = ownedItems[catKey];
        if (itemsArr != null) {
            foreach (var id in itemsArr) {
                if (id == itemId) {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool ItemEquipped(String catKey, String itemId) {
        if (equipped[catKey] == itemId) {
            return true;
        }
        return false;
    }

    public static void EquipItem(String catKey, string itemId) {
        // remove the old image ref
        string oldPath = "male/" + catKey + "-" + equipped[catKey] + ".png.bytes";
        PersistentBehavior.RemoveAssetFromCache(oldPath);

        equipped[catKey] = itemId;
    }

    public static void SaveOwned() {
        // Ownership changes are held in memory until this writes the dictionary to player data and
        // saves.
        AppController.appInstance.playerData.MaleOwnedItems = ownedItems;
        AppController.appInstance.SaveGame();
    }

    public static void SaveEquipped() {
        AppController.appInstance.playerData.MaleEquipped = equipped;
        AppController.appInstance.SaveGame();
    }

    // returns the number of new items the player has unlocked, used for the badge calculations
    public static int UnlockedItemsForLevel(int newLevel) {
        // This does not call MaleCats, so it returns 0 until the catalog has been loaded
        // elsewhere.
        if (maleCats == null) {
            return 0;
        }
        int count = 0;
        foreach (CustomCatInfo catInfo in maleCats) {
            // tally all items unlocked at this rank
            foreach (CustomItemInfo itemInfo in catInfo.items) {
                // Only items whose rank equals newLevel exactly are counted, not every item at or
                // below that rank.
                if (itemInfo.rank == newLevel) {
                    count += 1;
                }
            }
        }

        return count;
    }

    void OnDestroy() {
        // Matches the subscription in Start, so a destroyed instance is never called on cloud
        // changes.
        AppController.OnCloudDataChange -= UpdateLook;
    }
}
