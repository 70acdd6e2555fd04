/*
 * Plain data for one item: its ID, localization key, price, required rank and anchor values.
 */
using UnityEngine;

public class CustomItemInfo
{
	public string itemID;
	public string nametag;
	/// <summary>
	/// The price is in whole units; a purchase charges bcost * 100 from playerCents.
	/// </summary>
	public int bcost;
	public int rank;
	public float[] anchors;
}
