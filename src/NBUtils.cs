/*
 * Forwards any object to Unity's Debug.Log through one static helper.
 */
using UnityEngine;

public class NBUtils
{
	public static void Log(object msg)
	{
		Debug.Log(msg);
	}
}
