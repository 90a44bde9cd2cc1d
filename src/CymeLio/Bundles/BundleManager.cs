/*
 * Keeps a static registry of Bundle objects keyed by name and shared by all callers. It provides
 * lookup, and unloads either every bundle or just the bundles of one scope.
 */
using UnityEngine;
using System.Collections.Generic;

using CymeLio.Bundles;




namespace CymeLio.Bundles
{
	public class BundleManager
	{

		public enum Scope { Global, Scene };



		// Bundles
		private static Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

		public static Bundle Get(string pName)
		{
			Bundle lBundle = null;
			if(bundles.ContainsKey(pName))
			{
				lBundle = bundles[pName];
			}
			return lBundle;
		}

		public static bool Has(string pName)
		{
			return bundles.ContainsKey(pName);
		}

		/// <summary>
		/// A bundle whose name is already registered is ignored, so the first one registered stays.
		/// </summary>
		public static void Add(Bundle pBundle)
		{
			if (!bundles.ContainsKey(pBundle.name))
			{
				bundles.Add(pBundle.name, pBundle);
			}
		}

		public static void Flush()
		{
			// Flush Items
			foreach (KeyValuePair<string, Bundle> lBundle in bundles)
			{
				lBundle.Value.Flush();
			}

			// Cleanup
			bundles.Clear();
		}

		/// <summary>
		/// Bundles are unloaded but stay registered, so Get still returns them afterwards, now in
		/// the Idle state.
		/// </summary>
		public static void Flush(Scope pScope)
		{
			// Flush Items
			foreach (KeyValuePair<string, Bundle> lBundle in bundles)
			{
				if (lBundle.Value.scope == pScope)
				{
					lBundle.Value.Flush();
				}
			}
		}
	}
}
