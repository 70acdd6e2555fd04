using System;
using System.Collections.Generic;
using UnityEngine;

public class SBSyncItems : MonoBehaviour
{
	public static SBSyncItems instance;

	private static GameObject _gameObject;

	/// <summary>
	/// Creates one instance that persists across scene loads; repeated calls do nothing.
	/// </summary>
	public static void Init()
	{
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
		// Subscribes before requesting so a reply raised during the request is still handled.
		NBSyncItems.SignalSyncItemsRecieved += HandleSyncItems;
		NBSyncItems.getSyncItems();
	}

	public void HandleSyncItems(List<NBSyncItem> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			NBSyncItem nBSyncItem = items[i];
			// itemStr has the form "type:amount"; only items whose itemFrom is "1" are credited.
			string[] array = nBSyncItem.itemStr.Split(':');
			if (array.Length > 1 && nBSyncItem.itemFrom == "1")
			{
				// Throws on a non-numeric amount, which skips the remaining items.
				int num = int.Parse(array[1]);
				string message = "VelreBex sent you " + num.ToString("n0") + " ";
				if (array[0] == "z")
				{
					message += "Zaps";
					AppController.appInstance.playerData.playerZaps += num;
					AppController.appInstance.SaveGame();
				}
				else if (array[0] == "c")
				{
					message += " money";
					// Amount arrives in whole money and is stored as cents, e.g. 5 becomes 500.
					num *= 100;
					AppController.appInstance.playerData.playerCents += num;
					AppController.appInstance.SaveGame();
				}
				NavController.ShowDialog(string.Empty, message, "OK", "OK", null, null);
			}
		}
	}
}
