/*
 * Static kitchen-scene references, filled by KitchenDialogs and KitchenMain on wake and cleared by
 * Dispose on scene destroy.
 */
using UnityEngine;

namespace BrivoMex
{
	public class KitchenGlobal
	{
		public const string DIALOGS_CARD = "CARD";

		public static KitchenDialogs dialogs;
		public static KitchenMain main;

		public static void Init()
		{
		}

		public static void Dispose()
		{
			dialogs = null;
			main = null;
		}
	}
}
