/*
 * On Awake, replaces an Image's sprite with the streaming asset named after its current texture
 * plus .png.bytes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseStreamingAsset : MonoBehaviour
{
	private void Awake()
	{
		// Requires an Image on the same object with a sprite already assigned.
		Image image = base.gameObject.GetComponent<Image>();
		Debug.Log("UseStreamingAsset texture.name: " + image.sprite.texture.name);
		PersistentBehavior.OverrideWithStreamingAssetSprite(image, image.sprite.texture.name + ".png.bytes", false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
