/*
 * Plays the hit_pos sound whenever the Button on the same GameObject is clicked; the listener is
 * added in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonClicker : MonoBehaviour
{
	private void Start ()
	{
		Button myButton = gameObject.GetComponent<Button> ();		
		myButton.onClick.AddListener (() => OnMyButtonClicked());
	}
	
	private void OnMyButtonClicked ()
	{
		// Play a sound
		NBSoundManager.PlaySound ("hit_pos");
	}
}
