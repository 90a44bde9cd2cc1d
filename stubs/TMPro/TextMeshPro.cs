// Stand-in for TMPro.TextMeshPro: keeps the text a label shows; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : Component
	{
		public string text;
	}
}
