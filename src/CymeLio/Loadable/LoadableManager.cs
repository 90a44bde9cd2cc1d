/*
 * Resolves asset keys through a versioned manifest to either a Resources path or an asset inside a
 * loaded bundle, then loads the asset at once or in the background. On Awake, the first instance
 * becomes the shared instance. Init then picks a manifest from a persistent-data file or a
 * Resources text asset, whichever parses and has the higher version. Every lookup goes through
 * GetLoadableMethod, which hands the resolved path to a resource callback or a bundle callback.
 * GetAsync queues requests that Update polls each frame, and OverWriteManifest applies a newer
 * manifest and writes it back to the persistent file.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

using CymeLio.Bundles;

namespace CymeLio.Loadable
{
	public class LoadableManager : MonoBehaviour
	{
		private static string 	PERSISTANT_MANIFEST_PATH 	{ get { return Path.Combine(Application.persistentDataPath, "loadables.dat"); } }

		public static LoadableManager instance;
		
		[Header("Local Paths")]
		public string pathInResources;
		public string bundlePathInAssets;
		
		
		WWW 				request;
		public LoadableManifest 	manifest;
		
		/// <summary>
		/// Pending background loads, each pairing a Unity request with its callback. The count
		/// field beside each list mirrors its Count, so Update skips the loop when nothing is
		/// queued.
		/// </summary>
		private List<ResourceRequestItem> 		resourceRequests 		= new List<ResourceRequestItem>();
		private int 							resourceRequestsCount;
		private List<BundleRequestItem> 		bundleRequests 			= new List<BundleRequestItem>();
		private int 							bundleRequestsCount;
		
		[Tooltip("These paths are unique paths that get parsed ar runtime to provide a single path for the system to look at the server. Use this for platform specific bundles and changes. The tags are compared agains the GlobalBuildSettings variables")]
		[Header("Remote Paths")]
		public List<LoadablePath> 			serverPaths 			= new List<LoadablePath>();

		private int _version = -1;
		
		#region Getters/Setters
			
			public int version
			{
				get { return _version; }
			}
			
			/// <summary>
			/// Returns the first server path whose platfromTags contain the "PLATFORM TAG" variable
			/// from the global settings. It returns null when there is no Global instance, the
			/// variable is absent, or no entry carries that tag.
			/// </summary>
			public string serverPath
			{
				get 
				{ 
					string xPath	= null;
					
					if(Global.instance != null)
					{
						string xTag	= Global.instance.settings.Variables_Get("PLATFORM TAG");
						
						if(xTag != null)
						{
							LoadablePath xServerPath = serverPaths.Find(delegate (LoadablePath oFind)
							{
								return oFind.platfromTags.Contains(xTag);
							});
							
							if(xServerPath != null)
								xPath = xServerPath.path;
						}
					}

					return xPath; 
				}
			}
			
		#endregion
		
		#region Mono Methods
			/// <summary>
			/// A second manager destroys its whole GameObject, so only the first one sets instance
			/// and loads a manifest.
			/// </summary>
			private void Awake()
			{	
				if(instance != null)
				{
					Destroy(gameObject);
				}
				
				else
				{
					 instance 		= this;
					
					Init();
				}
			}
			
			private void Update()
			{
				int i;
				
				if(resourceRequestsCount > 0)
				{
					// Removing an entry shifts later ones down, so i steps back and the bound is
					// refreshed before the same index is checked again. The callback runs after
					// removal, so a callback that queues another load raises the bound, and that
					// entry is checked in this same pass.
					for(i = 0; i < resourceRequestsCount; i++)
					{
						if(resourceRequests[i].request.isDone)
						{
							ResourceRequestItem xItem = resourceRequests[i];
							resourceRequests.RemoveAt(i);
							i--;
							resourceRequestsCount = resourceRequests.Count;
							
							xItem.__loaded(xItem.request.asset);
						}
					}
				}
				
				if(bundleRequestsCount > 0)
				{
					for(i = 0; i < bundleRequestsCount; i++)
					{
						if(bundleRequests[i].request.isDone)
						{
							BundleRequestItem xItem = bundleRequests[i];
							bundleRequests.RemoveAt(i);
							i--;
							bundleRequestsCount = bundleRequests.Count;
							
							xItem.__loaded(xItem.request.asset);
						}
					}
				}
			}
		#endregion
		
		public void SetManifest(LoadableManifest pManifest)
		{
			if(pManifest != null)
				manifest = pManifest;
		}
		
		/// <summary>
		/// Resolves pKey to a load path and runs at most one of the two callbacks, synchronously,
		/// before returning. An unknown key, a missing or not-yet-loaded bundle, or an unmapped
		/// name only logs a message, and neither callback runs.
		/// </summary>
		private void GetLoadableMethod(string pKey, Action<string> pResourceAction = null, Action<string, AssetBundle> pBundleAction = null)
		{
			LoadableManifestItem xItem = manifest.items.Find(delegate (LoadableManifestItem oFind)
			{
				return oFind.uid == pKey;
			});
			
			if(xItem != null)
			{
				string xUID = xItem.uid;

				// Multires items get the active quality level's name appended, e.g. uid "sky" at a
				// level named "High" becomes "sky.High". The bundle branch still passes the plain
				// uid to GetPathFromName.
				if(xItem.multires)
				{
					xUID += "." + QualitySettings.names[QualityManager.instance.qualitySetting];
				}
				
				if(xItem.location == LoadableManifestItem.Location.Resources)
				{
					if(pResourceAction != null)
						pResourceAction(pathInResources + "/" + xUID);
				}
				else if(xItem.location == LoadableManifestItem.Location.Bundle)
				{
					if(BundleManager.Has(xItem.bundle))
					{
						Bundle xBundle = BundleManager.Get(xItem.bundle);
						
						if(xBundle.state == Bundle.State.Loaded)
						{
							string xPath = xBundle.GetPathFromName(xItem.uid);
							
							if(xPath != null)
							{
								if(pBundleAction != null)
									pBundleAction(xPath, xBundle.bundle);
							}
							else
							{
								Debug.Log("Loadables: Could not map asset name to bundle asset path");
							}
						}
						else
						{
							Debug.Log("Loadables: Bundle not loaded. State=" + xBundle.state);
						}
					}
					else
					{
						Debug.Log("Loadables: Bundle not found.");
					}
				}
			}
			else
			{
				Debug.Log("Loadables: Item not found. (" + pKey + ")");
			}
		}
		
	#region getters
		public T Get<T>(string pKey) where T : UnityEngine.Object
		{
			// The lambdas capture oReturn and assign it during GetLoadableMethod, so on return it
			// holds the asset, or null when the key could not be resolved.
			T oReturn = null;
			
			GetLoadableMethod(	pKey, 
								(string pPath)=>
								{
									oReturn = Resources.Load<T>(pPath);
								},
								(string pPath, AssetBundle pBundle)=>
								{
									oReturn = pBundle.LoadAsset<T>(pPath);
								});
			
			return oReturn;
		}
		
		/// <summary>
		/// pCallback fires from a later Update once the request is done. If the key cannot be
		/// resolved, nothing is queued and pCallback is never called.
		/// </summary>
		public void GetAsync<T>(string pKey, Action<UnityEngine.Object> pCallback) where T : UnityEngine.Object
		{
			GetLoadableMethod(	pKey, 
								(string pPath)=>
								{
									ResourceRequestItem xItem	= new ResourceRequestItem();
									xItem.request				= Resources.LoadAsync(pPath, typeof(T));
									xItem.__loaded				= pCallback;
									resourceRequests.Add(xItem);
									resourceRequestsCount = resourceRequests.Count;
								},
								(string pPath, AssetBundle pBundle)=>
								{
									BundleRequestItem xItem		= new BundleRequestItem();
									xItem.request				= pBundle.LoadAssetAsync(pPath, typeof(T));
									xItem.__loaded				= pCallback;
									bundleRequests.Add(xItem);
									bundleRequestsCount = bundleRequests.Count;
								});
		}
	#endregion
		
		public class ResourceRequestItem
		{
			public ResourceRequest 					request;
			public Action<UnityEngine.Object> 		__loaded;
		}
		
		public class BundleRequestItem
		{
			public AssetBundleRequest				request;
			public Action<UnityEngine.Object> 		__loaded;
		}
		
		/// <summary>
		/// A missing file or asset leaves its text null, and Parse turns null text into a null
		/// manifest.
		/// </summary>
		public void Init()
		{
			string xFromPersistant		= null;
			string xFromResources		= null;
			
			if(File.Exists(PERSISTANT_MANIFEST_PATH))
			{
				xFromPersistant			= File.ReadAllText(PERSISTANT_MANIFEST_PATH);
			}
			
			TextAsset xManifestAsset	= Resources.Load<TextAsset>(pathInResources + "/" + LoadableManifest.NAME);
			
			if(xManifestAsset != null)
			{
				xFromResources 			= xManifestAsset.text;
			}
			
			LoadableManifest xPersistant	=	LoadableManifest.Parse(xFromPersistant);
			LoadableManifest xResources		=	LoadableManifest.Parse(xFromResources);
			
			//
			//	Use whichever one exists, or the one that is higher in version
			//
			if(xPersistant == null && xResources != null)
			{
				SetManifest(xResources);
			}
			else if(xPersistant != null && xResources == null)
			{
				SetManifest(xPersistant);
			}
			else if(xPersistant != null && xResources != null)
			{
				// Resources wins only with a strictly higher version: persistent 4 and Resources 4
				// keeps the persistent copy, while Resources 5 replaces it.
				SetManifest(xResources.version > xPersistant.version ? xResources : xPersistant);
			}
			else
			{
				// With neither source usable, the manager still gets an empty manifest, so lookups
				// find nothing.
				manifest = new LoadableManifest();
			}
			
			Resources.UnloadAsset(xManifestAsset);
			xManifestAsset = null;
		}
	
		/// <summary>
		/// The old file is deleted first, so a manifest that serializes to an empty string leaves
		/// no file, and the next Init uses Resources alone.
		/// </summary>
		private void Save()
		{
			//==============================================================
			//	Save the manifest persistently
			//==============================================================
			if(File.Exists(PERSISTANT_MANIFEST_PATH))
				File.Delete(PERSISTANT_MANIFEST_PATH);
			
			string xString = instance.manifest.ToString();
			
			if(!string.IsNullOrEmpty(xString))
			{
				File.WriteAllText(PERSISTANT_MANIFEST_PATH, xString);
			}
		}
		
		/// <summary>
		/// Only a strictly higher version than the current manifest is applied and saved. Empty
		/// input, or an equal or lower version, changes nothing.
		/// </summary>
		public void OverWriteManifest(string pManifestAsString)
		{
			if(!string.IsNullOrEmpty(pManifestAsString))
			{
				LoadableManifest xManifest = LoadableManifest.Parse(pManifestAsString);

				if(xManifest.version > manifest.version)
				{
					SetManifest(xManifest);
					Save();
				}
			}
		}
	}
}
