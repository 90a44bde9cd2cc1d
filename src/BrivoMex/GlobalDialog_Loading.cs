/*
 * Loading screen that Game.Load opens with a target scene name. Once open, it waits 0.1 s,
 * switches the dialog camera to a solid black clear and calls SceneManager.LoadScene.
 * Scene_Loading events carry a 0–1 float that drives the percent text and the bar width.
 * Scene_Loaded restores depth-only clearing and closes the dialog.
 */
using CymeLio;
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrivoMex
{
	public class GlobalDialog_Loading : Dialog
	{
		/// <summary>
		/// Bar width at 100% progress; 0.5 progress gives a width of 600.
		/// </summary>
		private const float BAR = 1200;

		public TextMeshPro percent;
		public tk2dTiledSprite bar;

		public ParticleSystem stars;

		private string scene;
		private Global.WaitItem waitHandle;

		// Vector2
		private Vector2 _size = new Vector2();

		public GlobalDialog_Loading()
		{
			
		}

		public void Set(string pScene)
		{
			this.scene = pScene;
			this.percent.text = "LOADING...";
		}

		public override void Open()
		{
			base.Open();

			// reset progress bar
			this._size = bar.dimensions;
            // The bar is reset to width 1 rather than 0 as its empty state.
            this._size.x = 1;
            this.bar.dimensions = this._size;
		}

		public override void Opened()
		{
			base.Opened();

			Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
			
			this.waitHandle = Global.instance.Wait(0.1f, delegate() {
				GlobalReference.dialogs.camera.backgroundColor = new Color(0f, 0f, 0f, 1);
				GlobalReference.dialogs.camera.clearFlags = CameraClearFlags.SolidColor;
				
				SceneManager.LoadScene(this.scene);
			}, true);
			this.waitHandle.scope = Global.Scope.Global;
		}

		public override void Closed()
		{
			// Removes the pending wait handle before the base close logic runs.
			Global.instance.Wait_Remove(this.waitHandle);
			
			base.Closed();
		}


		protected override void Events_Set()
		{
			base.Events_Set();
			
			EventManager.AddListener("Scene_Loading", Event_Load_Progress);
			EventManager.AddListener("Scene_Loaded", Event_Load_Complete);
		}

		protected override void Events_Clear()
		{
			EventManager.RemoveListener("Scene_Loading", Event_Load_Progress);
			EventManager.RemoveListener("Scene_Loaded", Event_Load_Complete);
		}

		private void Event_Load_Progress(object pData)
		{
			float vProgress = (float)pData;

			// A destroyed text object tests false here, so late progress events change nothing.
			if (this.percent)
			{
				// Example: progress 0.457 shows "LOADING 45%" and sets the bar width to 548.4.
				this.percent.text = "LOADING " + Mathf.Floor(vProgress * 100) + "%";

				this._size = bar.dimensions;
	            this._size.x = BAR * vProgress;
	            this.bar.dimensions = this._size;
        	}
		}

		private void Event_Load_Complete(object pData)
		{
			GlobalReference.dialogs.camera.clearFlags = CameraClearFlags.Depth;

			this.Close();
		}

	}
}
