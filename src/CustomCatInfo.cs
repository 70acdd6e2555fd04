/*
 * Plain data for one customization category: its ID, its localization key and its items.
 */
using UnityEngine;

public class CustomCatInfo {
	public string catID;
	public string nametag;
	public CustomItemInfo[] items;
}
