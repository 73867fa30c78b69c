/*
 * Keeps one advertising module, found among the children or replaced by EmptyAdCernel, and polls
 * internet reachability every PeriodCheckAccessInternet seconds. Polling starts after GDPR
 * consent, or at once when no handler is set. When a connection first appears it calls
 * AAAAAAAAAAAAAAAAAbf on the module. While offline it counts time and shows a message once
 * defaultTimeForMessage is reached.
 */
using System;
using UnityEngine;
using Obfuscator;

namespace Advertising
{
	public class InitAdCernel : MonoBehaviour 
	{
		private static InitAdCernel I;

		private bool access;
		private float timerForMessage;

		public float defaultTimeForMessage = 120;

		public float PeriodCheckAccessInternet = 30;

		[SerializeField]
		private HandlerGDPR gdpr;

		private static IAdvertCernel m_AdCernel;

		public static IAdvertCernel GetAdvertCernel { get { return m_AdCernel; } }
	
		void Awake ()
		{
			// A second instance removes only this component, so the static module set by the first
			// instance stays in use.
			if (I != null) {
				Destroy (this);
			} else {
				I = this;
				Init ();
			}
		}

		private static void CheckExistsModule()
		{
			if (m_AdCernel == null)
			{
				Debug.LogError (typeof(IAdvertCernel) + " Module is null");
				m_AdCernel = new EmptyAdCernel ();
			}
		}

		private void FindAdModuleInChildrens()
		{
			// Passing false skips inactive children; if none is found, CheckExistsModule installs
			// EmptyAdCernel.
			m_AdCernel =  GetComponentInChildren<IAdvertCernel> (false);
			CheckExistsModule();
		}

		private void Init()
		{
			FindAdModuleInChildrens ();

			if(gdpr == null)
			{
				OnGetConsetFromUser();
			}
			else
			{
				gdpr.FirstSetGDPR += OnGetConsetFromUser;
			}
		}

		private void OnGetConsetFromUser()
		{
			AccessInternet ();
			// The method is invoked by name, which is why AccessInternet carries DoNotRename.
			InvokeRepeating ("AccessInternet", PeriodCheckAccessInternet, PeriodCheckAccessInternet);
		}

	    [Obfuscator.Attribute.DoNotRename]
		void AccessInternet ()
		{
			var na = Application.internetReachability;
			if (!access)
			{
				if (na != NetworkReachability.NotReachable)
				{
					access = true;
					timerForMessage = 0f;
					m_AdCernel.AAAAAAAAAAAAAAAAAbf ();
				}
			}
			else if (na == NetworkReachability.NotReachable)
			{
				access = false;
			}
			if (na == NetworkReachability.NotReachable)
			{
				timerForMessage += PeriodCheckAccessInternet;
				// With period 30 and default 120, each offline check adds 30, so the message shows
				// on the fourth check and the count restarts at 0; the extra 0.1 absorbs float
				// rounding.
				if (timerForMessage + 0.1f >= defaultTimeForMessage)
				{
					timerForMessage = 0;
					if (ControllerMessageForUser.I != null)
					{
						ControllerMessageForUser.I.ShowMessage (StaticData.RUL ? "Невозможно подключиться к Интернету" : "Unable to connect to the internet"
							, TypeMessageForUser.MessageWithIcon);
					}
				}
			}
			else
			{
				timerForMessage = 0;
			}
		}
	}
}
