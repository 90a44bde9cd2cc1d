/*
 * Quality manager that publishes itself as GlobalReference.quality and, whenever Set runs, maps
 * the quality index to a tk2d platform name.
 */
using CymeLio;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalQualityManager : QualityManager
	{
		public GlobalQualityManager()
		{
			
		}

		/// <summary>
		/// Index 0 maps to "4x", 1 to "2x" and 2 to "1x"; a qualitySetting outside 0–2 throws
		/// IndexOutOfRangeException in Set.
		/// </summary>
		private static readonly string[] TK2D = new string[]
		{
			"4x", 
			"2x",
			"1x"
		};

		protected override void Awake()
		{
			base.Awake();

			GlobalReference.quality = this;
		}

		public override void Set()
		{
			base.Set();

			tk2dSystem.CurrentPlatform = TK2D[this.qualitySetting];
		}
	}
}
