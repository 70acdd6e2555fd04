/*
 * Looks up keyValue once in Awake and writes the localized string into the required TextMesh.
 */
using UnityEngine;

// Sets the TextMesh's text from the localized Language strings.
[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
	// This determines which key should be used to look up the Language.
	public string keyValue;
	
	// Awake is called when the game starts.
	public void Awake()
	{
		// Handle the localization.
		LocalizeTextMesh(keyValue);
	}
	
	// This function does the actual work of localizing the TextMesh.
	public void LocalizeTextMesh(string keyValue)
	{
		// If no key was specified, log an error.
		if (keyValue == null)
		{
			Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
			// Exit the function without doing any work.
			return;
		}
		
		// The "text" variable refers to the TextMesh's "Text" property in the Inspector window.
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		// The lookup happens only in Awake, so changing keyValue later needs another call to
		// LocalizeTextMesh.
		textMesh.text = Language.Get(keyValue);
	}
}
