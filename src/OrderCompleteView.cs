/*
 * Fills the order-complete panel from the finished Order and the built IngredientStack, then lets
 * the player share a screenshot with a localized message. UpdateWithOrder stores the order so that
 * the later screenshot callback, ShareBurger, can name it. ShareBurger also reuses the total
 * already shown in totalLbl, so it must run after UpdateWithOrder.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderCompleteView : MonoBehaviour
{
	public Text burgerTitle;
	public Text burgerSizeLbl;
	public Text breakdownLbl;
	public Text tipLbl;
	public Text totalLbl;


	private Order bOrder;

	// Use this for initialization
	void Start()
	{
		// Caps the breakdown's best-fit font at one thirtieth of the screen width, for example 24
		// on a 720-pixel-wide screen.
		breakdownLbl.resizeTextMaxSize = (int) Mathf.Round(Screen.width / 30f);
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public void UpdateWithOrder(Order order, int burgerSize, IngredientStack burger)
	{
		bOrder = order;

		burgerTitle.text = Language.Get(order.name).ToUpper();
		burgerSizeLbl.text = burgerSize + "x";

		string breakdown = string.Empty;

		// The sky burger lists what was actually stacked, buns excluded, one entry per line. Other
		// orders list the recipe scaled by burgerSize, with entries separated by blank lines.
		if (order == OrderTable.skyBurger)
		{
			int c = 0;
			foreach (IngType type in burger.counts.Keys)
			{
				if (type != IngType.TopBun && type != IngType.BottomBun)
				{
					if (c > 0)
						breakdown += "\n";
				
					int count = burger.CountForIng(type);
					string name = Ingredient.NameForType(type).ToUpper();
					breakdown += count + " x " + name;
				}

				c++;
			}
		}
		else
		{
			for (int i = 0; i < order.Count; i++)
			{
				IngType type = order.IngTypeAtIndex(i);
				int count = order.IngCount(type, burgerSize);
				string name = Ingredient.NameForType(type).ToUpper();
				breakdown += count + " x " + name;
				if (i < order.Count - 1)
					breakdown += "\n\n";
			}
		}



		breakdownLbl.text = breakdown;
		tipLbl.text = burger.TipPercent() + "% " + Language.Get("HUD_TIP").ToUpper() + ": " + burger.TipValueString();
		totalLbl.text = burger.TotalStackPriceString();
		AppController.CheckReviewRequest();
	}

	public void ShareBurgerTapped()
	{
		FlurryPlugin.instance.LogEvent("SHARE", "screen", "Order Complete");
		// ShareBurger is passed as the callback that receives the captured texture.
		PersistentBehavior.StartScreenshot(null, ShareBurger);
	}
	
	public void ShareBurger(Texture2D texture)
	{
		string msgStr = Language.Get("TXT_BURGERSHARE");
		msgStr = msgStr.Replace("#BURGER", Language.Get(bOrder.name));
		msgStr = msgStr.Replace("#PRICE", totalLbl.text);
		msgStr = msgStr.Replace("#URL", "https://play.google.com/store/apps/details?id=YOUR_APP_ID");
		AndroidSocialGate.StartShareIntent(Language.Get("GAME_TITLE"), msgStr, texture, "");
	}
}
