/*
 * Runs the screen for buying zap packs. Start fills the three price and name labels from the
 * loaded store inventory. Each pack button logs an analytics event and then starts a store
 * purchase by product ID. The free button asks for a video and passes a callback that adds one zap
 * and saves the game. Price labels keep their scene text until the store inventory has loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuyZapsView : MonoBehaviour {
	
	public Text title;
	public Text titleShadow;
	public Text zaps0Price;
	public Text zaps1Price;
	public Text zaps2Price;
	public Text zaps0Name;
	public Text zaps1Name;
	public Text zaps2Name;

	static Dictionary<string, int> zapEnhancements;

	// Use this for initialization
	void Start () {
		AppNavigation.LocalizeTexts(gameObject, false);
		
		// The title is uppercased after localization, so the translated text is what gets
		// converted; the shadow label then copies it.
		title.text = title.text.ToUpper();
		titleShadow.text = title.text;
		
		if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.IsInventoryLoaded) {
			foreach (GoogleProductTemplate product in SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Products) {
				Text zapsPriceLbl = null;
				Text zapsNameLbl = null;
				string zapsStrVal = "0";
				// A product with any other ID matches no case, so both labels stay null and
				// nothing changes. Each matched ID sets its name label to a fixed count string.
				switch (product.SKU) {
				case "com.cymetor.skyburger.zaps0":
					zapsPriceLbl = zaps0Price;
					zapsNameLbl = zaps0Name;
					zapsStrVal = "10";
					break;
				case "com.cymetor.skyburger.zaps1":
					zapsPriceLbl = zaps1Price;
					zapsNameLbl = zaps1Name;
					zapsStrVal = "50";
					break;
				case "com.cymetor.skyburger.zaps2":
					zapsPriceLbl = zaps2Price;
					zapsNameLbl = zaps2Name;
					zapsStrVal = "200";
					break;
				}
				if (zapsPriceLbl != null) {
					zapsPriceLbl.text = product.LocalizedPrice;
				}

				if (zapsNameLbl != null) {
					zapsNameLbl.text = zapsStrVal;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Zaps0Tapped() {
		FlurryPlugin.instance.LogEvent ("BUYZAP_TAP", "prod", "zaps0");
		startPurchase ("com.cymetor.skyburger.zaps0");
	}

	public void Zaps1Tapped() {
		FlurryPlugin.instance.LogEvent ("BUYZAP_TAP", "prod", "zaps1");
		startPurchase ("com.cymetor.skyburger.zaps1");
	}
	
	public void Zaps2Tapped() {
		FlurryPlugin.instance.LogEvent ("BUYZAP_TAP", "prod", "zaps2");
		startPurchase ("com.cymetor.skyburger.zaps2");
	}

	private void startPurchase(string prodID) {
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase (prodID);
	}

	public void FreeZapTapped() {
		Log.Out ("FreeZapTapped");
		// The loading indicator is shown before the video request, and OnFreeZapVideoCompleted is
		// passed as the callback to run after it.
		NavController.showLoading ();
		
		AppController.appInstance.TryShowRestartVideo (OnFreeZapVideoCompleted);
	}

	/// <summary>
	/// Grants exactly one unit per completed video and saves it.
	/// </summary>
	public void OnFreeZapVideoCompleted() {
		AppController.appInstance.playerData.playerZaps ++;
		AppController.appInstance.SaveGame();
	}
}
