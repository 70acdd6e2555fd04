/*
 * Category button in the customization bar. It keeps its category data and its owning bar, shows a
 * localized name and an icon from streaming assets, swaps its background sprite for the selected
 * state, and hands taps to the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatButton : MonoBehaviour {

	public Text nameLbl;

	public CustomCatInfo catInfo;

	public Image icon;

	public CustomCatBar catBar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateWithInfo(CustomCatInfo catInfo, string iconPath, CustomCatBar cBar)
	{
		this.catBar = cBar;
		this.catInfo = catInfo;
		this.nameLbl.text = Language.Get (catInfo.nametag);

		// Icons are stored as raw PNG bytes, so ".png.bytes" is added to the given path.
		string iconFileName = iconPath+".png.bytes";
		PersistentBehavior.OverrideWithStreamingAssetSprite (icon, iconFileName, false);
	}

	public void SetSelected(bool selected)
	{
		string spriteName = "category_" + (selected ? "selected" : "unselected");
		Sprite itemSprite = Resources.Load<Sprite>("Sprites/" + spriteName);
		Button catButton = GetComponent<Button>();
		catButton.image.overrideSprite = itemSprite;
	}

	public void CatButtonTapped()
	{
		catBar.SetSelected (this.gameObject);
	}
}
