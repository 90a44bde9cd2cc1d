/*
 * On Awake, finds each entry matching QualityManager's current quality setting. For each one it
 * loads a texture from Resources and assigns it to the entry's shared material at its shader slot.
 * Loaded textures are held in a list until destroy, when the list is dropped and Unity unloads
 * unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio;
	
public class SolsaVoQualityManageMaterials : MonoBehaviour
{
	//***********************************************************************
	// MEMBERS
	//***********************************************************************
	
	public List<SolsaVoQualityManageMaterial>	materials;
	private List<Texture>						textures =  new List<Texture>();
	
	//***********************************************************************
	// BUILT IN
	//***********************************************************************
	
	private void Awake()
	{
		// Without a QualityManager nothing is loaded, and the materials keep their current
		// textures.
		if(QualityManager.instance != null)
		{
			Load();
		}
	}
	
	private void OnDestroy()
	{
		textures.Clear();
		textures = null;

		Resources.UnloadUnusedAssets();
	}
	
	private void Load()
	{
		textures = new List<Texture>();
		for(int i=0; i<materials.Count; i++)
		{
			if(materials[i].quality.index == QualityManager.instance.qualitySetting)
			{
				Texture t = Resources.Load<Texture>(materials[i].textureResourcePath);
				if(t != null)
				{
					// Setting the texture on the shared material changes it for every renderer
					// using that material.
					materials[i].sharedMaterial.SetTexture(materials[i].shaderSlot, t);
					textures.Add(t);
				}
			}
		}
	}
}
