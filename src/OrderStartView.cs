/*
 * Shows the upcoming order: its name, its size multiplier, and either the sky-burger logo or a
 * column of ingredient icons with counts ending in a bottom bun. Start builds the image and label
 * arrays and, for Chinese and Japanese, swaps the logo for a localized sprite. UpdateWithOrder
 * must therefore be called after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderStartView : MonoBehaviour
{
	public Text burgerName;
	public Text burgerSizeLbl;
	public Image ing0;
	public Image ing1;
	public Image ing2;
	public Image ing3;
	public Image ing4;
	public Image ing5;
	public Image ing6;

	public Text amt0;
	public Text amt1;
	public Text amt2;
	public Text amt3;
	public Text amt4;
	public Text amt5;

	/// <summary>
	/// Seven icon slots but six count labels: the extra icon holds the bottom bun, so an order can
	/// have at most six ingredients.
	/// </summary>
	Image[] ings;
	Text[] amts;

	public Image skyLogo;
	public Image topBun;

	// Use this for initialization
	void Start()
	{
		ings = new Image[] { ing0, ing1, ing2, ing3, ing4, ing5, ing6 };
		amts = new Text[] { amt0, amt1, amt2, amt3, amt4, amt5 };

		string lang = Language.CurrentLanguage().ToString();
		if (lang == "ZH" || lang == "JA")
		{
			Sprite localTitle = Resources.Load<Sprite>("Sprites/MenuTitle_" + lang);
			Log.Out("localTitle: " + localTitle );
			if (localTitle != null)
			{
				skyLogo.overrideSprite = localTitle;
			}
			else
			{
				Log.Out("Localized title not found for lang: " + lang);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public void UpdateWithOrder(Order order, int burgerSize)
	{
		burgerName.text = Language.Get(order.name).ToUpper();
		burgerSizeLbl.text = burgerSize + "x";
		Log.Out("Update Start View, order: " + order.name);

		// Everything is hidden first so that slots left over from a longer previous order do not
		// stay visible.
		foreach (Image ing in ings)
		{
			ing.gameObject.SetActive(false);
		}
		foreach (Text amt in amts)
		{
			amt.gameObject.SetActive(false);
		}
		topBun.gameObject.SetActive(false);
		skyLogo.gameObject.SetActive(false);

		if (order == OrderTable.skyBurger)
		{
			skyLogo.gameObject.SetActive(true);
		}
		else
		{
			topBun.gameObject.SetActive(true);

			for (int i = 0; i < order.Count; i++)
			{
				IngType type = order.IngTypeAtIndex(i);
				Image ingImg = ings[i];
				Text amtLbl = amts[i];
			
				int count = order.IngCountAtIndex(i, burgerSize);
				// Sprites are looked up by "ing" plus the numeric IngType value.
				Sprite ingSprite = Ingredient.SpriteCache["ing" + (int) type];
				ingImg.overrideSprite = ingSprite;
				ingImg.gameObject.SetActive(true);
				amtLbl.text = "x " + count;
				amtLbl.gameObject.SetActive(true);
			}

			Sprite bunSprite = Ingredient.SpriteCache["ing" + ((int)IngType.BottomBun)];
			// The bottom bun takes the slot after the last ingredient: with three ingredients,
			// slots 0 to 2 show them and slot 3 shows the bun.
			Image btmBunImg = ings[order.Count];
			btmBunImg.overrideSprite = bunSprite;
			btmBunImg.gameObject.SetActive(true);
		}



	}
}
