using UnityEngine;

public class HardwareBackButtonListener : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is what Unity reports for the Android back key; each press pops one scene.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Debug.Log("ESC");
			NavController.PopScene();
		}
	}
}
