/*
 * When AnimationCompleted runs, it starts Google Play sign-in, grants any legacy cash once, and
 * then sets up the video ad plugin.
 */
using UnityEngine;

public class AnimatedCharacter :  MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void AnimationCompleted ()
	{
		Debug.Log("Character Animation Completed!");
		AppController.appInstance.AuthenticateSocial();
		AppController.appInstance.grantOldCashIfNeeded();
		AppController.appInstance.InitAds();
		
	}
}
