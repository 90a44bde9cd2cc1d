using UnityEngine;

/// <summary>
/// Applies a mip-map bias to the texture of this object's sprite: at Start, and again through Set
/// after the sprite is swapped. A negative bias picks sharper mip levels.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteMipMapBiasRuntime : MonoBehaviour
{
	public float bias = -0.5f;

	protected void Start()
	{
		Set();
	}

	public void Set()
	{
		Sprite _sprite = GetComponent<SpriteRenderer>().sprite;

		// A renderer may be left without a sprite; there is no texture to bias then.
		if (_sprite != null)
		{
			_sprite.texture.mipMapBias = bias;
		}
	}
}
