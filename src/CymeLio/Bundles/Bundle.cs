/*
 * Tracks one asset bundle through a load that can fall back across several sources. The
 * loadPathway value selects a row of LOAD_PATHWAYS, and loadPathIndex picks both the current
 * source in that row and the matching entry of paths. Load starts the request for the current
 * source, and Request_IsDone, Request_Progress and Request_Error report on it. Loaded should only
 * follow a finished request: it takes the bundle from that request, records its asset names,
 * instantiates the autoLoad items and raises __loaded. When the current source fails,
 * Request_Error moves to the next one and restarts Load, and Flush unloads the bundle and returns
 * to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

using CymeLio.Bundles;




namespace CymeLio.Bundles
{
	[System.Serializable]
	public class Bundle
	{

		/// <summary>
		/// Each member's integer value is its row in LOAD_PATHWAYS, so member order must match row
		/// order; for example RemoteStreamingResources is 4, which tries Remote, then Streaming,
		/// then Resource.
		/// </summary>
		public enum LoadPathway
		{
			Resource,
			Streaming,
			Remote,
			RemoteResources,
			RemoteStreamingResources,
			StreamingRemote
		}



		public string name;
		public int version;
		[Tooltip("Use this if you are having caching problems loading bundles from the web.")]
		public bool tryOverrideWebCache;
		/// <summary>
		/// Read at the same index as the current step of the pathway row, so there must be at least
		/// as many entries as the row has steps. Resource entries are Resources paths to a
		/// TextAsset holding the bundle bytes, Streaming entries are relative to
		/// streamingAssetsPath, and Remote entries are URLs.
		/// </summary>
		public string[] paths;
		public LoadPathway loadPathway;
		public BundleManager.Scope scope;
		public List<BundleAutoLoadItem> autoLoad;
		[HideInInspector]
		public AssetBundle bundle;
		[HideInInspector]
		public List<string> assetPaths = new List<string>();

		public enum State { Idle, Loading, Loaded, Error };
		[HideInInspector]
		public State state;

		private WWW wwwRequest;
		private AssetBundleCreateRequest resourceRequest;
		/// <summary>
		/// The step within the selected LOAD_PATHWAYS row; only Request_Error advances it.
		/// </summary>
		private int loadPathIndex;

		/// <summary>
		/// Only the three single sources appear in these rows, which is why each switch below
		/// handles just Resource, Streaming and Remote.
		/// </summary>
		private static readonly List<LoadPathway[]> LOAD_PATHWAYS = new List<LoadPathway[]>()
		{
			new LoadPathway[]{ LoadPathway.Resource },
			new LoadPathway[]{ LoadPathway.Streaming },
			new LoadPathway[]{ LoadPathway.Remote },
			new LoadPathway[]{ LoadPathway.Remote, LoadPathway.Resource },
			new LoadPathway[]{ LoadPathway.Remote, LoadPathway.Streaming, LoadPathway.Resource },
			new LoadPathway[]{ LoadPathway.Streaming, LoadPathway.Remote }
		};

		public event System.Action __loaded;



		//--------------------------------------
		// LIFECYCLE
		//--------------------------------------

		public void Flush()
		{
			// Flush Items
			if (bundle != null)
			{
				bundle.Unload(true);
			}

			// Cleanup
			bundle = null;

			if (assetPaths != null)
			{
				assetPaths.Clear();
			}
			assetPaths = null;

			// Set State
			state = State.Idle;
		}

		/// <summary>
		/// Called only from Loaded once bundle is non-null. The local position, rotation and scale
		/// are read before reparenting and written back afterwards, because assigning
		/// transform.parent keeps the world pose and would otherwise change the local values.
		/// </summary>
		protected void AutoLoad()
		{
			// Auto Load Items
			if (autoLoad != null)
			{
				for (int a = 0; a < autoLoad.Count; a++)
				{
					if (bundle.Contains(autoLoad[a].name))
					{
						Object lObj = bundle.LoadAsset(autoLoad[a].name);

						// Instantiate Objects
						if (lObj is GameObject)
						{
							GameObject lGo = Object.Instantiate(lObj as GameObject);
							Vector3 lPos = lGo.transform.localPosition;
							Quaternion lRot = lGo.transform.localRotation;
							Vector3 lScale = lGo.transform.localScale;

							if (autoLoad[a].container != null)
							{
								lGo.transform.parent = autoLoad[a].container.transform;
								lGo.transform.localPosition = lPos;
								lGo.transform.localRotation = lRot;
								lGo.transform.localScale = lScale;
							}
						}
						else
						{
							Debug.LogWarning("AutoLoad object not a GameObject: " + autoLoad[a].name);
						}
					}
					else
					{
						Debug.LogWarning("AutoLoad object not found in bundle: " + autoLoad[a].name);
					}
				}
			}
		}



		//--------------------------------------
		// LOAD
		//--------------------------------------

		public void Load()
		{
			// Any call while a request is running, or after a bundle is set, does nothing, so a
			// new load needs Flush or Request_Error to return the state to Idle first.
			if (bundle == null && state == State.Idle)
			{
				state = State.Loading;

				switch (Bundle.LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
				{
					case LoadPathway.Resource:
						// If the resource is missing or is not a TextAsset, the cast gives null
						// and reading bytes throws, which the catch turns into the Error state.
						string lPath = paths[loadPathIndex];
						Debug.Log("Bundles: Loading from Resources (" + lPath + ")");

						try
						{
							TextAsset lRes = Resources.Load(lPath) as TextAsset;
							resourceRequest = AssetBundle.LoadFromMemoryAsync(lRes.bytes);
						}
						catch
						{
							Debug.Log("Load Error: " + lPath);
							resourceRequest = null;
							state = State.Error;
						}
						break;

					case LoadPathway.Streaming:
						lPath = Application.streamingAssetsPath + "/" + paths[loadPathIndex];
						if(tryOverrideWebCache && lPath.Contains("file://"))
						{
							// A unique query string gives every web request a distinct URL, so a
							// cached copy isn't returned. A plain file path takes no query.
							lPath = lPath + "?xCache=" + MathHelper.ShortUniqueID();
						}
						Debug.Log("Bundles: Loading from Streaming Assets (" + lPath + ")");

						if (lPath.Contains("file://"))
						{
							Debug.Log("Bundles: Loading As Web Request");
							wwwRequest = WWW.LoadFromCacheOrDownload(lPath, version);

						}
						else if (System.IO.File.Exists(lPath))
						{
							wwwRequest = null;
							bundle = AssetBundle.LoadFromFile(lPath);

							if (bundle == null)
							{
								state = State.Error;
							}
						}
						else
						{
							Debug.Log("Load Error (File Not Found): " + lPath);
							state = State.Error;
						}
						break;

					case LoadPathway.Remote:
						Debug.Log("Bundles: Loading from Remote: " + paths[loadPathIndex]);
						string lUrl = (!tryOverrideWebCache) ?paths[loadPathIndex]:paths[loadPathIndex] + "?xCache=" + MathHelper.ShortUniqueID();
						wwwRequest = WWW.LoadFromCacheOrDownload(lUrl, version);
						break;
				}
			}
		}

		/// <summary>
		/// For a synchronous Streaming load wwwRequest is null, so the switch keeps the bundle that
		/// Load already set.
		/// </summary>
		public void Loaded()
		{
			// Update State
			state = State.Loaded;

			// Set Bundle From Pathway
			switch (Bundle.LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
			{
				case LoadPathway.Resource:
					bundle = resourceRequest.assetBundle;
					break;

				case LoadPathway.Streaming:
					if (wwwRequest != null && wwwRequest.error == null)
					{
						bundle = wwwRequest.assetBundle;
						wwwRequest.Dispose();
					}
					break;

				case LoadPathway.Remote:
					if (wwwRequest.error == null)
					{
						bundle = wwwRequest.assetBundle;
					}
					wwwRequest.Dispose();
					break;
			}

			// Cleanup
			wwwRequest = null;
			resourceRequest = null;

			// Set Bundle Asset Paths
			if (bundle != null)
			{
				assetPaths = new List<string>(bundle.GetAllAssetNames());

				// Auto Load
				AutoLoad();

				// Trigger Callback
				if (__loaded != null)
				{
					__loaded();
				}
			}
			else
			{
				// __loaded is not raised here, and the Error state makes Request_IsDone return
				// false from now on.
				state = State.Error;
				Debug.Log("Bundles: Bundle was loaded but is corrupt");
			}
		}



		//--------------------------------------
		// GETTERS
		//--------------------------------------

		public string GetPathFromName(string pAssetNameWithoutExtention)
		{
			// Compares file names without extension, ignoring case, and returns the first match or
			// null; for example, "Hero" matches "assets/ui/hero.prefab".
			int i;
			string lResult = null;
			
			for (i = 0; i < assetPaths.Count; i++)
			{
				string lName = System.IO.Path.GetFileNameWithoutExtension(assetPaths[i]);
				if (lName.ToLower() == pAssetNameWithoutExtention.ToLower())
				{
					lResult = assetPaths[i];
					break;
				}
			}

			return lResult;
		}



		//--------------------------------------
		// REQUEST
		//--------------------------------------

		public bool Request_IsDone()
		{
			// An Error state always reports not done, so a caller should also check Request_Error
			// to avoid waiting forever.
			bool lResult = false;

			if (state != State.Error)
			{
				switch (Bundle.LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
				{
					case LoadPathway.Resource:
						lResult = resourceRequest.isDone;
						break;

					case LoadPathway.Streaming:
						if (wwwRequest != null)
						{
							lResult = (wwwRequest.isDone && wwwRequest.error == null);
						}
						else
						{
							lResult = true;
						}
						break;

					case LoadPathway.Remote:
						lResult = (wwwRequest != null && wwwRequest.isDone && wwwRequest.error == null);
						break;
				}
			}
			
			return lResult;
		}

		public float Request_Progress()
		{
			// Unlike Request_IsDone, this method has no state guard, so it reads whichever request
			// the current step uses.
			float lResult = 0;

			switch(Bundle.LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
			{
				case LoadPathway.Resource:
					lResult = resourceRequest.progress;
					break;

				case LoadPathway.Streaming:
					if(wwwRequest != null)
					{
						lResult = wwwRequest.progress;
					}
					else
					{
						lResult = 1;
					}
					break;

				case LoadPathway.Remote:
					lResult = wwwRequest.progress;
					break;
			}

			return lResult;
		}

		/// <summary>
		/// pForceError skips the checks and treats the current step as failed.
		/// </summary>
		public bool Request_Error(bool pForceError = false)
		{
			bool lError = pForceError;

			// Default Error Case (Force Error overrides)
			if(!lError)
			{
				switch (Bundle.LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
				{
					case LoadPathway.Resource:
						lError = (state == State.Error);
						break;

					case LoadPathway.Streaming:
						if (wwwRequest != null)
						{
							lError = !string.IsNullOrEmpty(wwwRequest.error);
						}
						else
						{
							lError = (state == State.Error);
						}
						break;

					case LoadPathway.Remote:
						if (wwwRequest != null)
						{
							lError = !string.IsNullOrEmpty(wwwRequest.error);
						}
						else
						{
							lError = (state == State.Error);
						}
						break;
				}
			}

			// Determine New Load Pathway
			if (lError)
			{
				// Trace for RemoteResources: if Remote fails at index 0, the index becomes 1, the
				// bundle goes back to Idle and Load starts Resource, and the method returns false.
				// If Resource then fails, the index reaches 2, which is the row length, so it
				// steps back to 1 to keep later lookups in range, and the method returns true with
				// the state left as Error.
				state = State.Error;
				loadPathIndex++;

				// The failed request is released before the next step replaces it.
				if (wwwRequest != null) wwwRequest.Dispose();
				wwwRequest = null;

				if (loadPathIndex >= Bundle.LOAD_PATHWAYS[(int)loadPathway].Length)
				{
					loadPathIndex--;
					Debug.LogWarning("Bundle Failed to load on all paths: " + name);
				}
				else
				{
					state = State.Idle;
					// Load can set Error at once, for example when the file is not found, but this
					// call still returns false; the next Request_Error call then picks up that
					// failure.
					Load();

					// Don't Error
					lError = false;
				}
			}

			return lError;
		}
	}
}
