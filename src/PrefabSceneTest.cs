/*
 * Spawns the "Scene1" prefab one screen width to the right and eases it left until it reaches x ≤
 * 0.1, then pins it at the origin.
 */
using UnityEngine;

public class PrefabSceneTest : MonoBehaviour {

    private GameObject go;
    private float dx;

	// Use this for initialization
	void Start () {
        go = Instantiate(Resources.Load("Scene1")) as GameObject;
        dx = Screen.width;
        go.transform.position = new Vector3(Screen.width / 2 + dx, 0.0f, 0.0f);
    }

    // Update is called once per frame
    void Update () {
        if (go.transform.position.x > 0.1) {
            // dx eases toward -Screen.width/2, closing 1/6 of the gap per 1/60 s, so x approaches
            // zero.
            dx += (0 - Screen.width / 2 - dx) / 6 * 60 * Time.deltaTime;
            go.transform.position = new Vector3(Screen.width / 2 + dx, 0.0f, 0.0f);
            Log.Out("go.x: " + go.transform.position.x);
        }
        else {
            dx = 0.0f;
            go.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

}
