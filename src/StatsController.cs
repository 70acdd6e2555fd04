/*
 * Fills the stats screen's labels once on Start from the saved player data, turning stored cents
 * into money and seconds into hours, each shown with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsController : MonoBehaviour
{
	public Text playerNameLbl;

	public Text lvlAmt;

	public Text wagesAmt;

	public Text workTimeAmt;

	public Text payRateAmt;

	public Text burgersAmt;

	public Text bestBurgerAmt;

	public Text highestOrderAmt;

	private void Start()
	{
		AppNavigation.LocalizeTexts(base.gameObject, false);
		this.playerNameLbl.text = string.Empty;
		// The name label stays empty unless the Google Play manager component is active and
		// enabled.
		if (SA_Singleton<GooglePlayManager>.Instance.isActiveAndEnabled)
		{
			this.playerNameLbl.text = SA_Singleton<GooglePlayManager>.Instance.player.name;
		}
		PlayerData playerData = AppController.appInstance.playerData;
		this.lvlAmt.text = playerData.playerRank.ToString();
		// Dividing by 100.0 uses double arithmetic, so 12345 cents shows as 123.45.
		this.wagesAmt.text = (playerData.totalCentsEarned / 100.0).ToString("N2");
		// 5400 seconds divided by 3600.0 shows as 1.50 hours.
		this.workTimeAmt.text = (playerData.playSeconds / 3600.0).ToString("N2") + " " + Language.Get("LBL_HOURS");
		// Money earned per hour played, 0.00 with no time played.
		this.payRateAmt.text = (playerData.playSeconds > 0 ? playerData.totalCentsEarned / 100.0 / (playerData.playSeconds / 3600.0) : 0.0).ToString("N2") + " / " + Language.Get("LBL_HOUR");
		this.burgersAmt.text = playerData.totalBurgers.ToString("N0");
		this.bestBurgerAmt.text = (playerData.bestBurgerCents / 100.0).ToString("N2");
		// The highest order is shown as a multiplier, so 3 appears as 3X.
		this.highestOrderAmt.text = playerData.highestOrder + "X";
	}

	private void Update()
	{
	}
}
