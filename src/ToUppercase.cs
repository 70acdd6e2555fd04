/*
 * Uppercases the Text label on the same object once at Start; text set later is left unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToUppercase : MonoBehaviour
{
	private void Start()
	{
		Text label = base.gameObject.GetComponent<Text>();
		if (label != null)
		{
			label.text = label.text.ToUpper();
		}
	}

	private void Update()
	{
	}
}
