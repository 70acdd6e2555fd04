/*
 * Switches back to the scene named Test1 when backButtonTapped is called.
 */
using UnityEngine;

public class Scene2Controller : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void backButtonTapped()
	{
		Application.LoadLevel("Test1");
	}
}
