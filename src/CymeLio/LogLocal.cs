using UnityEngine;
using System.IO;

namespace CymeLio
{
	public class LogLocal
	{
		private static string		filePath = null;

		public static void Log(string pMessage, string pCategory = null)
		{
			if(filePath == null)
			{
				// The file name is fixed on the first call and reused for the rest of the process.
				// It is built from the current UTC file time and MathHelper.ShortUniqueID().
				filePath = Application.persistentDataPath + "/Log_" + System.DateTime.Now.ToFileTimeUtc().ToString() + "_" + MathHelper.ShortUniqueID() + ".txt";
			}

			// Each entry is a header line, then the category (an empty line when it is null), then
			// the message and a blank line.
			File.AppendAllText(filePath, "*** LOG ***\n" + pCategory + "\n" + pMessage + "\n\n");
		}


		//***********************************************************************
		// WEB
		//***********************************************************************

		private const string	WEBLOG_URL = "http://www.weblog-host.example/data/weblog.php";
		private static WWW		request;

		public static void LogWeb(string pMessage, string pCategory = null)
		{
			string appName = Global.instance.settings.Variables_Get("BUNDLE ID");
			// Falls back to a default app name when the settings have no BUNDLE ID variable.
			appName = appName == null ? "Unity App" : appName;

			// create form...
			WWWForm form			= new WWWForm();
			form.AddField("APP", appName);
			form.AddField("DEVICE", SystemInfo.deviceName);
			form.AddField("CATEGORY", pCategory == null ? "NONE" : pCategory);
			form.AddField("MESSAGE", pMessage);
			form.AddField("TIMESTAMP", System.DateTime.Now.ToFileTimeUtc().ToString());

			// request to log web variables...
			WWW www = new WWW(WEBLOG_URL, form);
		}
	}
}
