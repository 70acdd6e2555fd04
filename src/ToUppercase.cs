using System;
using UnityEngine;
using UnityEngine.UI;

public class ToUppercase : MonoBehaviour
{
	private void Start()
	{
		Text component = base.gameObject.GetComponent<Text>();
		if (component != null)
		{
			// Converted once at Start; later text changes are not uppercased.
			component.text = component.text.ToUpper();
		}
	}

	private void Update()
	{
	}
}
