/*
 * BakeColor writes the color field into every vertex of the MeshFilter's shared mesh. The filter
 * is looked up on first use and cached.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshEditable : MonoBehaviour
{
	//***********************************************************************
	// MEMBERS
	//***********************************************************************

	public Color	color;
	public Vector2	uvOffset;
	public Vector2	uvScale;

	private MeshFilter _filter;

	//***********************************************************************
	// GETTERS / SETTERS
	//***********************************************************************

	public MeshFilter filter
	{
		get
		{
			if(_filter == null)
			{
				_filter = GetComponent<MeshFilter>();
			}
			return _filter;
		}
	}
	
	//***********************************************************************
	// PUBLIC
	//***********************************************************************

	public void BakeColor()
	{
		if(filter.sharedMesh != null)
		{
			Color[] colors	= new Color[filter.sharedMesh.vertexCount];
			int		i;
			for(i=0; i<colors.Length; i++)
			{
				colors[i] = color;
			}

			// This edits the shared mesh asset, so every object using that mesh shows the new
			// colors. Nothing happens when the filter has no mesh.
			filter.sharedMesh.colors = colors;
		}
	}
}
