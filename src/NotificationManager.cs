/*
 * Registers for push notifications through Pushwoosh at Start and reports the result to an
 * optional callback. It clears the badge count whenever the app regains focus. Handlers are
 * attached in Awake and removed on destroy, and Awake also publishes the component as
 * GlobalReference.notifications.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
	System.Action<bool> __registered = null;

	void Awake()
	{
		BrivoMex.GlobalReference.notifications = this;

		Pushwoosh.ApplicationCode = "YOUR_PUSHWOOSH_APP_CODE";
		Pushwoosh.GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

		Events_Set();
	}

	void Start()
	{
		Register();
	}

	void OnApplicationFocus(bool pFocused)
	{
		if(pFocused)
			Pushwoosh.Instance.SetBadgeNumber(0);	
	}

	void OnDestroy()
	{
		Events_Clear();
	}

	public void Register(System.Action<bool> pCallback = null)
	{
		// Only the latest callback is kept, so a later Register replaces an earlier one before its
		// result arrives. The call from Start passes null, so that result goes unreported.
		__registered = pCallback;
		Pushwoosh.Instance.RegisterForPushNotifications();
	}

	void Events_Set()
	{
		Pushwoosh.Instance.OnRegisteredForPushNotifications += Event_Register_Success;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += Event_Register_Fail;
		Pushwoosh.Instance.OnPushNotificationsReceived += Event_Notification;
	}

	void Events_Clear()
	{
		Pushwoosh.Instance.OnRegisteredForPushNotifications -= Event_Register_Success;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications -= Event_Register_Fail;
		Pushwoosh.Instance.OnPushNotificationsReceived -= Event_Notification;
	}

	void Event_Register_Success(string pToken)
	{
		if(__registered != null)
			__registered(true);

	}

	void Event_Register_Fail(string pError)
	{
		if(__registered != null)
			__registered(false);
	}

	void Event_Notification(string pPayload)
	{
	}
}
