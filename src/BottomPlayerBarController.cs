/*
 * Shows the player's money, zaps, level and level progress in a bar. Update compares the shown
 * values with playerData and eases them toward the real ones, a step per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BottomPlayerBarController : MonoBehaviour
{
	/// <summary>
	/// Starts at −1, so the first RefreshValues always sets the level label.
	/// </summary>
	private int curPlayerRank = -1;
	private long curPlayerCents;
	private int curPlayerZaps = -1;

	private long curLifetimeCents;
	private int xpFontSize = 10;
	private string xpstr;
	
	public Text buxLbl;
	public Text rankLbl;
	public Text zapsLbl;

	public Slider slider;
	
	void Start () {
		curPlayerCents = AppController.appInstance.playerData.playerCents;
		curLifetimeCents = AppController.appInstance.playerData.totalCentsEarned;
		curPlayerZaps = AppController.appInstance.playerData.playerZaps;

		xpFontSize = Mathf.RoundToInt(rankLbl.fontSize * .75f);
		RefreshXPValues();
		RefreshValues();
	}
	
	void Update () {
		if( curPlayerCents != AppController.appInstance.playerData.playerCents
		   || curPlayerZaps != AppController.appInstance.playerData.playerZaps
		   || curPlayerRank != AppController.appInstance.playerData.playerRank)
		{
			RefreshValues();
		}
	}
	
	private void RefreshValues() {

		PlayerData playerData = AppController.appInstance.playerData;

		// Moves a tenth of the gap each frame and snaps once the gap is under 10. Example: showing
		// 1000 with 2000 real gives 1100, then 1190, and so on.
		if(Math.Abs(curPlayerCents - playerData.playerCents) < 10) {
			curPlayerCents = playerData.playerCents;
		} else {
			curPlayerCents += (playerData.playerCents - curPlayerCents) / 10;
		}
		buxLbl.text = ((double)curPlayerCents / 100).ToString("N2");
	
		if (curPlayerZaps != playerData.playerZaps) {
			// Zaps count up or down by one per frame until they match.
			curPlayerZaps += playerData.playerZaps > curPlayerZaps ? 1 : -1;
		}
		zapsLbl.text = curPlayerZaps.ToString("N0");

		if(curLifetimeCents != playerData.totalCentsEarned || curPlayerRank != playerData.playerRank) {
			RefreshXPValues();
			rankLbl.text = Language.Get("LBL_LEVEL") + " " + playerData.playerRank.ToString();
			curPlayerRank = playerData.playerRank;
			curLifetimeCents = playerData.totalCentsEarned;
		}
	}
	
	public void RefreshXPValues() {
		PlayerData playerData = AppController.appInstance.playerData;
		long lifetimeCents  = playerData.totalCentsEarned;
		int curLvl  = playerData.playerRank;
		int nextLvl = curLvl + 1;

		long extraCents = lifetimeCents - AppController.CentsForLvl(curLvl);
		
		long centsNeeded = AppController.CentsForLvl(nextLvl);
		// Gives progress toward the next level as a fraction. Example: rank 2 with 4000 lifetime
		// cents gives (4000 − 1000) / 6000 = 0.5.
		slider.value = ((float)extraCents) / ((float)centsNeeded);
	}	
}
