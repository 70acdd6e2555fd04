using UnityEngine;
using UnityEngine.UI;

public class UseStreamingAsset : MonoBehaviour
{
	private void Awake()
	{
		Image component = base.gameObject.GetComponent<Image>();
		Debug.Log("UseStreamingAsset texture.name: " + component.sprite.texture.name);
		// The file name comes from the sprite's texture name, e.g. "logo" becomes
		// "logo.png.bytes".
		PersistentBehavior.OverrideWithStreamingAssetSprite(component, component.sprite.texture.name + ".png.bytes", false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
