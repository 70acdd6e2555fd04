/*
 * Switches to the scene named Test2 when jumpToScene2 is called.
 */
using UnityEngine;

public class Scene1Controller : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void jumpToScene2()
	{
		Application.LoadLevel("Test2");
	}
}
