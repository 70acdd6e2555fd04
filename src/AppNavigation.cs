/*
 * Lets UI events push and pop scenes through the AppController singleton, and localizes every Text
 * under a GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class AppNavigation : MonoBehaviour
{

	public void PushScene (string sceneName)
	{
		AppController.appInstance.PushScene(sceneName);
	}

	public void PopScene ()
	{
		Log.Out("PopScene, appInstance = " + AppController.appInstance);
		AppController.appInstance.PopScene ();
	}
	
	//Localize all localized strings in the gameobject and its children recursively
	public static void LocalizeTexts(GameObject gameObj, bool uppercase = false) {
	
		// Passing true includes inactive children. Every Text gets a maximum size of 200, but only
		// texts containing an underscore are treated as keys.
		Text[] txt = gameObj.GetComponentsInChildren<Text>(true);
		
		foreach(Text t in txt) {
			t.resizeTextMaxSize = 200;
			string str = t.text;
			
			if (str.Contains("_")) {
				if(uppercase) {
					t.text = Language.Get (t.text).ToUpper();
				} else {
					t.text = Language.Get(t.text);
				}
			}
		}
	}
		
}
