/*
 * Fills the required TextMeshPro component with a localized string looked up by languageKey. It
 * fetches the string in Awake and draws it in Start. On every "LOCALIZER REFRESH" event it fetches
 * and redraws again.
 */
using UnityEngine;
using TMPro;

namespace CymeLio.Localization
{
	[RequireComponent(typeof(TextMeshPro))]
	public class LocalizerTMPro : MonoBehaviour
	{
		//***********************************************************************
		// MEMBERS
		//***********************************************************************

		public string	languageKey;
	
		private TextMeshPro		textContainer;
		/// <summary>
		/// This placeholder stays on screen if Localizer.instance is absent, because GetValue then
		/// leaves textValue untouched.
		/// </summary>
		private string			textValue = "<NOT SET>";

		//***********************************************************************
		// BUILT IN
		//***********************************************************************

		private void Awake()
		{
			textContainer = GetComponent<TextMeshPro>();
			// The lookup runs in Awake and the drawing waits for Start. Subclasses can override
			// GetValue and Render to change either step.
			GetValue();
			Events_Set();
		}

		protected virtual void Start()
		{
			Render();
		}

		/// <summary>
		/// Removing the listener here stops refresh events from reaching this component after it is
		/// destroyed.
		/// </summary>
		private void OnDestroy()
		{
			Events_Clear();
		}
		
		//***********************************************************************
		// PRIVATE
		//***********************************************************************
		
		protected virtual void GetValue()
		{
			if(Localizer.instance != null)
			{
				textValue = Localizer.instance.Get(languageKey);
			}
		}

		protected virtual void Render()
		{
			textContainer.text	= textValue;
		}

		//***********************************************************************
		// EVENTS
		//***********************************************************************

		private void Events_Set()
		{
			EventManager.AddListener("LOCALIZER REFRESH", Event_Refresh);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("LOCALIZER REFRESH", Event_Refresh);
		}

		/// <summary>
		/// pData is ignored; each refresh re-reads the key from whatever Localizer.instance holds
		/// at that moment.
		/// </summary>
		private void Event_Refresh(object pData)
		{
			GetValue();
			Render();
		}
	}
}
