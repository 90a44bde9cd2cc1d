using UnityEngine;

namespace CymeLio.Loadable
{
	public class LoadableMultiResMeshTexture : MonoBehaviour 
	{
		public string 		loadableID;
		
		Material			_material;
		
		void Awake()
		{
			// Accessing .material gives this renderer its own material instance, so the texture
			// change does not affect shared materials.
			_material = GetComponent<Renderer>().material;
		}

		void Start () 
		{
			// Loaded in Start, not Awake, so the manager's Awake has already run.
			_material.mainTexture = LoadableManager.instance.Get<Texture2D>(loadableID);
		}

		void OnDestroy()
		{
			// The instance made in Awake belongs to this component alone.
			Destroy(_material);
		}
	}
}
