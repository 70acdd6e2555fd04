/*
 * Holds a dialog's texts, optional sprite path and selection callback. InvokeSelection passes the
 * tapped button index to the callback and does nothing when no callback was given.
 */
using System;
using UnityEngine;

public class DlgStub {
	
	public string title;
	public string body;
	public string leftOption;
	public string rightOption;
	public string spritePath;

	public event Action<int> onSelection;

	public DlgStub(string title, string body, string leftOption, string rightOption, Action<int> onSelect, string sprPath) {
		this.title = title;
		this.body = body;
		this.leftOption = leftOption;
		this.rightOption = rightOption;
		onSelection = onSelect;
		spritePath = sprPath;
	}

	public void InvokeSelection(int btnIndex) {
		if (onSelection != null) {
			onSelection(btnIndex);
		}
	}
}
