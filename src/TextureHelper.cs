using UnityEngine;

public static class TextureHelper
{
	/// <summary>
	/// Image file formats a texture is written in.
	/// </summary>
	public enum OutputFormat
	{
		PNG,
		JPG
	}
}
