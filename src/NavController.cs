using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of screens, opening each behind the loading fade, and the queue of dialogs,
/// shown one at a time.
/// </summary>
public static class NavController
{
	private static List<string> scenes = new List<string>();
	private static Queue<DlgStub> dialogs = new Queue<DlgStub>();
	private static GameObject shownDialog;
	private static GameObject loadingObj;
	private static GameObject opening;
	private static DialogPump pump;

	/// <summary>
	/// The first screen pushed is the root, already loading, so it is only recorded. Like a pop or
	/// a load, it is ignored while a screen is still opening, so the stack matches the screen.
	/// </summary>
	public static void PushScene(string name)
	{
		if (opening != null) {
			return;
		}
		scenes.Add(name);
		if (scenes.Count > 1) {
			OpenScene(name);
		}
	}

	/// <summary>
	/// Goes back to the screen below; on the root it does nothing.
	/// </summary>
	public static void PopScene()
	{
		if (scenes.Count < 2 || opening != null) {
			return;
		}
		scenes.RemoveAt(scenes.Count - 1);
		OpenScene(scenes[scenes.Count - 1]);
	}

	/// <summary>
	/// Replaces the top screen, so going back returns to the screen below it.
	/// </summary>
	public static void loadScene(string name)
	{
		if (opening != null) {
			return;
		}
		if (scenes.Count > 0) {
			scenes.RemoveAt(scenes.Count - 1);
		}
		scenes.Add(name);
		OpenScene(name);
	}

	/// <summary>
	/// The loading overlay fades in, then loads the screen; it belongs to the old screen, so the
	/// load removes it.
	/// </summary>
	private static void OpenScene(string name)
	{
		Log.Out("NavController open " + name);
		opening = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Loading"));
		opening.GetComponent<LoadingController>().sceneToLoad = name;
	}

	public static void ShowDialog(string title, string body, string leftLabel, string rightLabel, Action<int> onSelect, string spritePath = null)
	{
		dialogs.Enqueue(new DlgStub(title, body, leftLabel, rightLabel, onSelect, spritePath));
		if (pump == null) {
			GameObject go = new GameObject("NavController Dialogs");
			GameObject.DontDestroyOnLoad(go);
			pump = go.AddComponent<DialogPump>();
		}
		ShowNext();
	}

	/// <summary>
	/// Called when the shown dialog goes. The next queued dialog shows once the shown dialog's
	/// object is gone (DialogController destroys it right after this call, and leaving the screen
	/// destroys it too), so calling this again for the same dialog changes nothing.
	/// </summary>
	public static void DequeueDialog()
	{
		Log.Out("NavController dialog done, " + dialogs.Count + " queued");
	}

	private static void ShowNext()
	{
		if (shownDialog != null || dialogs.Count == 0) {
			return;
		}
		shownDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Dialog"));
		shownDialog.GetComponent<DialogController>().LoadStub(dialogs.Dequeue());
	}

	/// <summary>
	/// A loading overlay with no screen to load: it just covers the screen until hideLoading.
	/// </summary>
	public static void showLoading()
	{
		if (loadingObj != null) {
			return;
		}
		loadingObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Loading"));
	}

	public static void hideLoading()
	{
		if (loadingObj != null) {
			GameObject.Destroy(loadingObj);
		}
		loadingObj = null;
	}

	/// <summary>
	/// Shows the next queued dialog once the shown one is gone.
	/// </summary>
	private class DialogPump : MonoBehaviour
	{
		void Update()
		{
			ShowNext();
		}
	}
}
