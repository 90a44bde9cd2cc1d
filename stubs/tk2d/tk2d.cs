// Stand-in for 2D Toolkit (tk2d) sprites and its platform switch: keeps sprite name, colour, scale and size; nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dTiledSprite : MonoBehaviour
{
	public Vector2 dimensions;
}

public class tk2dSlicedSprite : MonoBehaviour
{
	public Vector2 dimensions;
}

public static class tk2dSystem
{
	// The asset platform ("1x", "2x", "4x") sprite collections would load from.
	public static string CurrentPlatform = "";
}
