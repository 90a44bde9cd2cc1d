// Stand-in for the Pushwoosh push-notification SDK: registration answers on the next frame with a token made on this machine; no notification ever arrives.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
	public static string ApplicationCode;
	public static string GcmProjectNumber;

	private static Pushwoosh s_Instance;

	public event Action<string> OnRegisteredForPushNotifications;
	public event Action<string> OnFailedToRegisteredForPushNotifications;
	public event Action<string> OnPushNotificationsReceived;

	private bool m_Registering;

	// The app icon's badge.
	public int badgeNumber { get; private set; }

	// Made on first use, on a "Pushwoosh" object that survives scene loads.
	public static Pushwoosh Instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject _go = new GameObject("Pushwoosh");
				DontDestroyOnLoad(_go);
				s_Instance = _go.AddComponent<Pushwoosh>();
			}
			return s_Instance;
		}
	}

	public void SetBadgeNumber(int number)
	{
		badgeNumber = number;
	}

	public void RegisterForPushNotifications()
	{
		m_Registering = true;
	}

	// The token is a hash of this machine's name and the application code.
	private void Update()
	{
		if (!m_Registering) return;
		m_Registering = false;
		if (string.IsNullOrEmpty(ApplicationCode))
		{
			if (OnFailedToRegisteredForPushNotifications != null) OnFailedToRegisteredForPushNotifications("Pushwoosh: no application code set");
			return;
		}
		string _token = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + ApplicationCode))).ToLowerInvariant();
		if (OnRegisteredForPushNotifications != null) OnRegisteredForPushNotifications(_token);
	}
}
