using UnityEngine;

namespace PrilaVan
{
	/// <summary>
	/// The shop lessons of the story missions: when a mission sends the player into a shop, the
	/// shop's button to press is highlighted until it is pressed.
	/// </summary>
	public class KostylForTutorial : MonoBehaviour
	{
		public static KostylForTutorial I;

		public TutorialElement WeaponShopButton;

		public TutorialElement ClothShopButton;

		TutorialElement shown;

		void Awake()
		{
			I = this;
		}

		/// <summary>
		/// The shotgun lesson (ElectroMission).
		/// </summary>
		public void AAAAAAAAAAAAAAAAAAAAAtg()
		{
			Show(WeaponShopButton);
		}

		/// <summary>
		/// The rifle lesson before the shoot-out (PlayerCar).
		/// </summary>
		public void DialogShopShootout()
		{
			Show(WeaponShopButton);
		}

		public void HitTutorCloth()
		{
			Show(ClothShopButton);
		}

		void Show(TutorialElement element)
		{
			shown = element;
			element.HighlightElement(true);
			element.AddButtonCallback(Pressed);
		}

		void Pressed()
		{
			shown.HighlightElement(false);
			shown.RemoveButtonCallback(Pressed);
		}
	}
}
