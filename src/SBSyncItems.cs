/*
 * Creates one persistent object that, on Start, subscribes to NBSyncItems' received signal and
 * then requests the sync items. Each received item of the form kind:amount whose sender is "1"
 * adds zaps or money to the player, saves the game and shows a dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SBSyncItems : MonoBehaviour
{
	public static SBSyncItems instance;

	private static GameObject _gameObject;

	public static void Init()
	{
		// Repeated Init calls reuse the existing object, so only one handler is ever subscribed.
		if (_gameObject != null)
		{
			return;
		}
		_gameObject = new GameObject("SB Sync Items");
		UnityEngine.Object.DontDestroyOnLoad(_gameObject);
		instance = _gameObject.AddComponent<SBSyncItems>();
	}

	public void Start()
	{
		NBSyncItems.Init();
		NBSyncItems.SignalSyncItemsRecieved += HandleSyncItems;
		NBSyncItems.getSyncItems();
	}

	public void HandleSyncItems(List<NBSyncItem> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			NBSyncItem item = items[i];
			string[] parts = item.itemStr.Split(':');
			if (parts.Length > 1 && item.itemFrom == "1")
			{
				// int.Parse throws on a non-numeric amount, which ends the loop before any
				// remaining items are handled.
				int amount = int.Parse(parts[1]);
				string message = "VelreBex sent you " + amount.ToString("n0") + " ";
				if (parts[0] == "z")
				{
					message += "Zaps";
					AppController.appInstance.playerData.playerZaps += amount;
					AppController.appInstance.SaveGame();
				}
				else if (parts[0] == "c")
				{
					message += " money";
					// Money arrives in whole units but playerCents holds hundredths, so c:5 adds
					// 500 cents.
					amount *= 100;
					AppController.appInstance.playerData.playerCents += amount;
					AppController.appInstance.SaveGame();
				}
				NavController.ShowDialog(string.Empty, message, "OK", "OK", null, null);
			}
		}
	}
}
