/*
 * A scrolling shop button for one customization item. UpdateWithInfo stores the item and builds
 * its icon path from the category key. Each frame, Update compares the button's corners with a
 * band slightly wider than the screen and passes the result to cull. The first time the button is
 * on screen, cull loads the icon (or the locked look), the name and the price once, and it
 * switches the graphics only when visibility changes. SetOwned, SetEquipped and SetLocked restyle
 * the status label, and a tap is handed to the owning item bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour {

    public Text nameLbl;
    public Text priceLbl;
    public Text equipLbl;
    public CustomItemInfo itemInfo;
    public Image bux;
    public Image icon;
    public CustomItemBar itemBar;

    // the icon is loaded lazily, the first time the button is on screen
    private bool sprLoaded;
    private RectTransform buttonRT;
    private Image buttonBg;
    private string sprPath;
    private Vector3[] wcorners = new Vector3[4];
    private bool isShowing = true;

    private static Color ownedGreen = new Color(32f/255,137f/255,31f/255);
    private static Color lockedBlack = new Color(0f,0f,0f,160f/255);
    
	// Use this for initialization
	void Start () {
		buttonRT = GetComponent<RectTransform>();
		buttonBg = GetComponent<Image>();
		// Scales the name label's largest font size with screen width; an 840-pixel-wide screen
		// gives Round(30) = 30.
		nameLbl.resizeTextMaxSize = (int)Mathf.Round(Screen.width/28f);
	}
	
	// Update is called once per frame
	void Update () {
		// hide the button while it is scrolled off screen
		buttonRT.GetWorldCorners(wcorners);
		// GetWorldCorners fills bottom-left at index 0 and top-right at index 2. The button counts
		// as off screen only when it lies fully outside a 10% margin on either side; for a width
		// of 800 that is a left edge past 880 or a right edge before -80.
		if (wcorners[0].x > 1.1f*Screen.width || wcorners[2].x < -0.1f*Screen.width) {
			cull(false);
		}
		else {
			cull(true);
		}
	}
	
    public void UpdateWithInfo(CustomItemInfo itemInfo, String catKey, CustomItemBar iBar) {
        this.itemBar = iBar;
        this.itemInfo = itemInfo;
        // Clearing the flag makes the next visible cull reload the icon and texts for the new
        // item.
        sprLoaded = false;

        // set up the image path
        string path = "truck";
        // The "fe" or "ma" prefix picks the female or male icon folder, and any other key falls
        // back to truck. For example, "ma-hat" with "redvisor" becomes
        // "male/icons/ma-hat-redvisor".
        if (catKey.StartsWith("fe")) {
            path = "female";
        }
        else if (catKey.StartsWith("ma")) {
            path = "male";
        }
        sprPath = path + "/icons/" + catKey + "-" + itemInfo.itemID;
        if (itemInfo.itemID == "none") {
            sprPath = "none";
        }
        Log.Out("icon sprPath: " + sprPath);
    }

    public bool IsLocked() {
		// An item is locked while the player's rank is below the item's required rank.
		return AppController.appInstance.playerData.playerRank < itemInfo.rank;
	}

    public void SetOwned(bool owned) {
        equipLbl.text = Language.Get("LBL_OWNED").ToUpper();
        // The label always reads owned; the flag only picks green or translucent black (alpha
        // 160/255). The price and currency icon are hidden in both cases.
        equipLbl.color = owned ? ownedGreen : lockedBlack;
        equipLbl.gameObject.SetActive(true);
        priceLbl.gameObject.SetActive(false);
        bux.gameObject.SetActive(false);
    }

    public void SetEquipped(bool isEquipped) {
        SetOwned(true);
        if (isEquipped) {
            equipLbl.text = Language.Get("LBL_EQUIPPED").ToUpper();
        }
        // This reverses SetOwned's colouring, so an equipped item shows black text on the
        // "item_owned" background and an unequipped owned item shows green on "item_buy".
        equipLbl.color = isEquipped ? lockedBlack : ownedGreen;

        Sprite bgSprite = Resources.Load<Sprite>("Sprites/item_" + (isEquipped ? "owned" : "buy"));
        Button button = GetComponent<Button>();
        button.image.overrideSprite = bgSprite;
    }

    public void SetLocked() {
        equipLbl.text = Language.Get("LBL_LOCKED").ToUpper();
        equipLbl.gameObject.SetActive(true);
        equipLbl.color = lockedBlack;
        priceLbl.gameObject.SetActive(false);
        bux.gameObject.SetActive(false);

        Sprite iSprite = Resources.Load<Sprite>("Sprites/locked");
        icon.overrideSprite = iSprite;
        icon.color = Color.white;
    }

    public void ItemButtonTapped() {
        itemBar.SetSelected(gameObject);
    }

    private void cull(bool show) {
        // load the icon and texts the first time we are shown
        if (sprPath != null && show && !sprLoaded) {
            if (IsLocked()) {
                SetLocked();
            }
            else {
                string iconPath = sprPath + ".png.bytes";
                PersistentBehavior.OverrideWithStreamingAssetSprite(icon, iconPath, false);
                icon.color = Color.white;
            }

            // update the strings and numbers 
            nameLbl.text = Language.Get(itemInfo.nametag);
            priceLbl.text = itemInfo.bcost.ToString("N0");
            sprLoaded = true;
        }

        // Graphics are enabled or disabled only when visibility actually changes.
        if (show == isShowing) {
            return;
        }
        isShowing = show;
        nameLbl.enabled = show;
        priceLbl.enabled = show;
        equipLbl.enabled = show;
        bux.enabled = show;
        icon.enabled = show;
        buttonBg.enabled = show;
    }
}
