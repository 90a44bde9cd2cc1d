/*
 * Adds a close button to a dialog. Opening registers the button's collider with InputManager, a
 * touch on it asks the manager to close this dialog, and closing removes the registration.
 */
using UnityEngine;

using CymeLio.Dialogs;

public class DialogAlert : Dialog
{
	public GameObject buttonClose;

	private InputColliderTouch touchClose;



	//--------------------------------------
	// LIFECYCLE
	//--------------------------------------

	public override void Open()
	{
		base.Open();

		Input_Set();
	}



	//--------------------------------------
	// CLOSE
	//--------------------------------------

	public override void Close()
	{
		base.Close();

		// This runs after base.Close, which may already reach Dispose; Unity defers Destroy, so
		// the registration can still be removed here.
		Input_Clear();
	}


	//--------------------------------------
	// INPUT
	//--------------------------------------

	public void Input_Set()
	{
		// A Collider2D is preferred over a 3D Collider, and the camera is found by searching up
		// the dialog's hierarchy.
		touchClose = InputManager.Collider_Add(buttonClose.GetComponent<Collider2D>() == null ? buttonClose.GetComponent<Collider>() : null, buttonClose.GetComponent<Collider2D>() != null ? buttonClose.GetComponent<Collider2D>() : null, UnityHelper.FindCameraUpTree(gameObject), Input_Close);
	}

	private void Input_Clear()
	{
		InputManager.Collider_Remove(touchClose);
	}

	private void Input_Close()
	{
		manager.Close(this);
	}
}
