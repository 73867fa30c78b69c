/*
 * Runs three tutorial mission scripts built on IMission, plus a small flag component. Each
 * mission's Start sets IsMissionEnd, then StarterInit calls EndInit, routes completion and failure
 * into one _MissionEnd, subscribes to player and world events and clears IsMissionEnd so Update
 * can begin checking the current waypoint task against the player's position each time
 * m_CheckTimer runs out. Mission2_1 keeps one companion character in a static field shared by its
 * instances and reports progress through static events. Each _MissionEnd removes the named
 * handlers its setup added and destroys the mission's GameObject.
 */
using System;
using UnityEngine;

namespace PrilaVan
{
	/// <summary>
	/// Runs one of three stages chosen by m_TypeBlock, and serves the shared character's GameObject
	/// under key 1 through IGetObjectByKey.
	/// </summary>
	public class Mission2_1 : IMission, IGetObjectByKey<int, GameObject>
	{
		/// <summary>
		/// StarterInit picks the tooltip from this value, _InitZed spawns nothing for Zed,
		/// _AddShopSingle acts only for Shop, and _MissionEnd deletes the shared character on
		/// success only for Tommy.
		/// </summary>
		private enum Block
		{
			Zed,
			Shop,
			Tommy
		}

		[SerializeField] Block		m_TypeBlock;
		/// <summary>
		/// Used only when Static.Zed is empty and the block is not Zed.
		/// </summary>
		[SerializeField] IObjectForWaypoint m_ZedSpawner;
		/// <summary>
		/// Local copy of Static.Zed; stays null when there is no spawner or the block is Zed.
		/// </summary>
		private		CharacterInfo	m_Zed;
		/// <summary>
		/// Reused for every position check in Update instead of creating new data each time.
		/// </summary>
		private		DestinationData playerDestination = new DestinationData();
		private		ControllerShopWeapons m_ControllerShopWeapons;
		/// <summary>
		/// True once the rifle ammo check passes or a rifle is bought; ConditionBuyShotgun returns
		/// it.
		/// </summary>
		private		bool		m_BuyShotgun;

		/// <summary>
		/// Static, so listeners hear them from whichever instance raises them; each raise below
		/// checks for null first.
		/// </summary>
		public	static	event	Action		PlayerDriveZed;
		public	static	event	Action		PlayerEnterShop;
		public	static	event	Action		PlayerBuyGun;
		public	static	event	Action		PlayerSeatCarBeforeTommy;

		private void Start()
		{
			// Keeps Update idle until StarterInit has finished its wiring.
			IsMissionEnd = true;
			// Every child SpawnerFromGlobalData, inactive ones included, receives this instance,
			// which implements IGetObjectByKey.
			_InitSpawnerData();
			StarterInit();
		}

		private	void	_InitSpawnerData()
		{
			SpawnerFromGlobalData[] spawners = GetComponentsInChildren<SpawnerFromGlobalData>(true);

			for(int i=0; i<spawners.Length; ++i)
			{
				spawners[i].SetInstanceGO(this);
			}
		}

		protected	void	StarterInit()
		{
			base.EndInit();
			base.OnCompleteMission += new Action<bool>(_MissionEnd);
			// Failure is sent into the same _MissionEnd as completion, with false.
			base.OnMissionFailed += delegate (GameObject o)
			{				
				_MissionEnd(false);
            };
			IsMissionEnd = false;
			// This shows a general tooltip, which the branch below then replaces with the stage's
			// own text.
			_AddBlockForMission();
			if(m_TypeBlock == Block.Zed)
				_Create_GoToZed();
			else if(m_TypeBlock == Block.Shop)
				_Create_GoShop();
			else if(m_TypeBlock == Block.Tommy)
				_Create_GoTommyBeforeTank();
		}
		void	_TmpDestroyForMode()
		{
			GameObject myparent = gameObject;
			if(myparent != null)
				Destroy(myparent);
		}

		/// <summary>
		/// Handles the player's and the companion's death; failing here reaches _MissionEnd(false)
		/// through the OnMissionFailed handler.
		/// </summary>
		void	_AllFall(GameObject who)
		{
			OnMissionFailed(who);
		}
		/// <summary>
		/// Stops the player's current car and raises PlayerDriveZed.
		/// </summary>
		[Obfuscator.Attribute.DoNotRename()]
		public void OnActivation_GoToZed()
		{
			StopCar(true);
		}
		[Obfuscator.Attribute.DoNotRename()]
		public void OnActivation_GoToShop()
		{}
		[Obfuscator.Attribute.DoNotRename()]
		public void OnActivation_GoToTommy()
		{}
		/// <summary>
		/// The character must exist before its handlers matter, so _AddZed runs before the player
		/// hooks and the shop setup.
		/// </summary>
		private	void	_AddBlockForMission()
		{
			_AddZed();
			_Start();
			_AddShopSingle();
			TooltipShow(true,StaticData.RUL ? "Добудь транспорт и едь к " + Z_y : "Obtain vehicle and go to " + Z_y);
		}

		private	void	_Start()
		{
			// Entering any vehicle is forwarded to the current task as GetInData.
			PlayerController.I.VehicleControl.InVeh += new Action<VehicleInfo>(_StartMissionBigCode);
			PlayerController.I.ControlHealth.Healther.OnDeath += new Action<GameObject>(_AllFall);
		}
		/// <summary>
		/// The first instance that finds Static.Zed empty spawns the character and detaches it from
		/// its parent, so destroying the mission object does not take the character with it; later
		/// instances reuse it and re-add its handlers.
		/// </summary>
		private void _AddZed()
		{
			// Unity's overloaded == also treats a destroyed character as null, so one deleted
			// earlier leads to a new spawn.
			if (Static.Zed == null)
			{
				_InitZed();
				Static.Zed = m_Zed;
				if (m_Zed != null)
					m_Zed.transform.SetParent(null);
			}
			else
			{
				m_Zed = Static.Zed;
				_AddCarEvent (true);
			}
		}

		/// <summary>
		/// Removes both handlers first and re-adds them only when isadd is true, so repeated calls
		/// never subscribe twice; a new delegate for the same method and target removes the earlier
		/// one.
		/// </summary>
		private		void	_AddCarEvent(bool isadd)
		{
			if (m_Zed == null || m_Zed.gameObject == null)
				return;
			m_Zed.GetCarControl.InVehicle -= new Action<VehicleInfo>(_DeadCarMission);
			m_Zed.LifeControl.OnDeath -= new Action<GameObject>(_AllFall);
			if(isadd)
			{
				m_Zed.GetCarControl.InVehicle += new Action<VehicleInfo>(_DeadCarMission);
				m_Zed.LifeControl.OnDeath += new Action<GameObject>(_AllFall);
			}
		}
		private void	_InitZed()
		{
			if (m_TypeBlock == Block.Zed)
			{
				return;
			}
			if (m_ZedSpawner == null)
				return;
			m_Zed = m_ZedSpawner.Get().GetComponent<CharacterInfo>();
			_AddCarEvent (true);
		}

		private void _AddShopSingle()
		{
			if(m_TypeBlock != Block.Shop)
				return;
			// If the player already meets this rifle ammo check with 120, the purchase counts as
			// done and no shop handlers are attached.
			m_BuyShotgun = Tutorial.CharacterHelper.IsPlayerHasMinAmountAmmo(global::WeaponsSubTypes.RIFLE, 120, false); 
            if (!m_BuyShotgun)
            {
                House.ShopWeapon.BuyEvent += _ConditionBuyGun;
                // Set only on this path, which is why _ClearMissionBlock checks it for null.
                m_ControllerShopWeapons = ControllerEnterToBuilding.I.GetComponentInChildren<ControllerShopWeapons>();
                m_ControllerShopWeapons.Enter += new Action<int>(_ConditionEnterToShop);
            }
		}

		/// <summary>
		/// Runs when the player gets into the companion's car: shows the map again, in the Shop
		/// stage queues the tip dialog, then removes itself so it fires once while the death
		/// handler stays.
		/// </summary>
		private void	_DeadCarMission(VehicleInfo vi)
		{
			StopCar(false);
			if(m_TypeBlock == Block.Shop)
			{
				_AddDialogEnterToShop ();
			}
			if (m_Zed == null || m_Zed.gameObject == null)
				return;
			m_Zed.GetCarControl.InVehicle -= new Action<VehicleInfo>(_DeadCarMission);
		}

		[Obfuscator.Attribute.DoNotRename()]
		public bool ConditionBuyShotgun()
		{
			return m_BuyShotgun;
		}

		/// <summary>
		/// Only a rifle purchase counts; the handler removes itself on the first one, so
		/// PlayerBuyGun is raised once.
		/// </summary>
		private void _ConditionBuyGun (WeaponsSubTypes subtype, WeaponsKinds kind)
		{
			if(subtype == WeaponsSubTypes.RIFLE)
			{
				House.ShopWeapon.BuyEvent -= _ConditionBuyGun;
				m_BuyShotgun = true;
				if(PlayerBuyGun != null)
					PlayerBuyGun();
			}
		}

		/// <summary>
		/// On first entry to the shop, money below 3000 is raised to 3000 (1200 becomes 3000, 5000
		/// stays), then the handler removes itself, the shop dialog starts and PlayerEnterShop is
		/// raised.
		/// </summary>
		private void	_ConditionEnterToShop (int id)
		{
			if(PlayerController.I.ControlCurrency.Money < 3000)
			{
				PlayerController.I.ControlCurrency.Money = 3000;
			}
			m_ControllerShopWeapons.Enter-=new Action<int>(_ConditionEnterToShop);
			KostylForTutorial.I.DialogShopShootout();
			if(PlayerEnterShop != null)
				PlayerEnterShop();
		}

		/// <summary>
		/// Undoes the player and shop subscriptions; removing a handler that was never added does
		/// nothing.
		/// </summary>
		private void	_ClearMissionBlock()
		{
			House.ShopWeapon.BuyEvent -= _ConditionBuyGun;
			if(m_ControllerShopWeapons != null)
				m_ControllerShopWeapons.Enter -= new Action<int>(_ConditionEnterToShop);

			TooltipShow(false);
			ResetLocalWaypoint();
			PlayerController.I.ControlHealth.Healther.OnDeath -= new Action<GameObject>(_AllFall);
			PlayerController.I.VehicleControl.InVeh -= new Action<VehicleInfo>(_StartMissionBigCode);
		}

		/// <summary>
		/// On success the character's handlers are removed and the character is kept for the next
		/// stage unless this is Tommy; on failure it is deleted in every stage.
		/// </summary>
		protected	void	_MissionEnd(bool isdone)
		{
			// Убираем касаемо миссии!
			if (isdone)
			{
				_AddCarEvent (false);
				
				if (m_TypeBlock == Block.Tommy)
				{
					Static._DeleteZed();
				}
			}
			else
			{
				Static._DeleteZed();
			}

			IsMissionEnd = true;
			_ClearMissionBlock();
			_TmpDestroyForMode();
		}
		protected	void	_StartMissionBigCode(VehicleInfo vi)
		{
			SimpleWaypoint sw = GetCurrentTask();

			if (sw != null)
				sw.Check(new GetInData(vi));
		}

		private void	_AddDialogEnterToShop ()
		{
			MissionsDialogs.AddDialogByType (DialogMissionWindowType.PCD_TIP, Str.PCD_TIP_Tommy, null, false);
		}

		private void	_Create_GoToZed()
		{
			TooltipShow(true, StaticData.RUL ? "Добудь транспорт и едь к " + Z_y : "Obtain vehicle and go to " + Z_y);
		}

		private void	_Create_GoShop()
		{
			TooltipShow(true, StaticData.RUL ? "Доберись до магазина оружия" : "Go to weapon shop");
		}

		private	void	_Create_GoTommyBeforeTank()
		{
			TooltipShow(true, StaticData.RUL ? "Доберись до " + Tommy : "Go to " + Tommy);
		}

		/// <summary>
		/// With true, stops the engine of the player's current vehicle when it has a
		/// GtaStyleCarController and hides the map, then raises PlayerDriveZed even if no vehicle
		/// was found; with false, shows the map.
		/// </summary>
		[Obfuscator.Attribute.DoNotRename()]
		public	void	StopCar(bool state)
		{
			// Если я сел в машину - обездвиживаем
			if(state)
			{
				VehicleInfo vi = PlayerController.I.PlayerTarget.GetCarControl.AAAAAAAAAAAAAApo();
				if(vi != null)
				{
					GtaStyleCarController carctrl = vi.GetComponent<GtaStyleCarController>();
					if(carctrl != null)
					{
						carctrl.StopEngine();
                        UIGamePanel.I.ActiveMap(false);
					}
				}
			}

			if(!state)
			{
                UIGamePanel.I.ActiveMap(true);
			}

			if(state && PlayerDriveZed != null)
				PlayerDriveZed.Invoke();
		}

		/// <summary>
		/// While the mission runs, each time the timer expires the current task is checked with the
		/// player's position, then the timer's own method is called before the next round.
		/// </summary>
		private	void	Update()
		{
			if(IsMissionEnd)
				return;
			if(m_CheckTimer.UpdateAndCheckEnd())
			{
				SimpleWaypoint sw = GetCurrentTask();

				if (sw != null)
					sw.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
				
				m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
			}
		}

		/// <summary>
		/// Key 1 gives the shared character's GameObject; any other key, or no character, returns
		/// false with null.
		/// </summary>
		bool IGetObjectByKey<int, GameObject>.Get (int keyObject, out GameObject objOut)
		{
			objOut = Static.Get(keyObject);
			return objOut != null;
		}
		
		/// <summary>
		/// Static state shared by all Mission2_1 instances.
		/// </summary>
		private	class	Static
		{
			public static CharacterInfo Zed; 
			public static void _DeleteZed()
			{
				Destroy(Zed);
			}
			/// <summary>
			/// Destroys the component's whole GameObject after 0.1 seconds; a null argument does
			/// nothing.
			/// </summary>
			public static void	Destroy(MonoBehaviour monoBeh)
			{
				if(monoBeh != null)
				{
					GameObject go = monoBeh.gameObject;
					if(go != null)
						MonoBehaviour.Destroy(go, .1f);
				}
			}
			public static GameObject	Get(int id)
			{
                if(id == 1)
					return Zed == null? null:Zed.gameObject;
				return null;
			}
		}
	}

	/// <summary>
	/// Shootout stage: clears stars, sets the maximum to 0, halts police spawning and starts the
	/// shootout tutorial; _MissionEnd reverses these and raises PlayerKilled5Cop on success or
	/// PlayerDead on failure.
	/// </summary>
	public	class	Mission2_2	:	IMission
	{		
		public	static	event	Action		PlayerKilled5Cop;
		public	static	event	Action		PlayerDead;

		private		DestinationData playerDestination = new DestinationData();

        private void Start()
        {
			IsMissionEnd = true;
			StarterInit();
			ControllerMiscPolice.I.Stars = 0;
			ControllerMiscPolice.I.MaxStar = 0;
			_StopCop(true);			
			Tutorial.NewShootoutTutorial.I.StartTutorial();
        }

		/// <summary>
		/// Turns the mobile joystick back on, when one exists, before failing.
		/// </summary>
		private void	_AllFall(GameObject who)
		{
            if (MobileJoystick.I != null)
                MobileJoystick.I.enabled = true;
			OnMissionFailed(who);
		}

		/// <summary>
		/// Останавливает (true) или возобновляет (false) спавн полиции, пешей и в трафике.
		/// </summary>
		private void	_StopCop(bool stop)
		{
			FMPoliceController.SetSpawnStopAll(stop);
			FMPoliceTraffic.StopPoliceEvent(stop);
		}

		protected	void	StarterInit()
		{
			base.EndInit();
			base.OnCompleteMission += new Action<bool>(_MissionEnd);
			base.OnMissionFailed += delegate (GameObject o)
			{				
				_MissionEnd(false);
            };
			PlayerController.I.ControlHealth.Healther.OnDeath += new Action<GameObject>(_AllFall);
			TouchPad.I._HideOrActivateTouchpad(1);
			IsMissionEnd = false;
		}

		/// <summary>
		/// The result events are raised before cleanup, so listeners run while the mission object
		/// still exists.
		/// </summary>
		protected	void	_MissionEnd(bool isgood)
		{
			// Убираем касаемо миссии!
			if(isgood)
			{
				if(PlayerKilled5Cop != null)
					PlayerKilled5Cop();
			}
			else
			{
				if(PlayerDead != null)
					PlayerDead();
			}

			TouchPad.I._HideOrActivateTouchpad(0);
			IsMissionEnd = true;
			ResetLocalWaypoint();
			ControllerMiscPolice.I.Stars = 0;
			// Restores the maximum of 5 stars, and spawning resumes below.
			ControllerMiscPolice.I.MaxStar = 5;
			PlayerController.I.ControlHealth.Healther.OnDeath -= new Action<GameObject>(_AllFall);
			_StopCop(false);
			Destroy(gameObject);
		}

		private void Update()
        {
			if(IsMissionEnd)
				return;
			if(m_CheckTimer.UpdateAndCheckEnd())
			{
				SimpleWaypoint sw = GetCurrentTask();

				if (sw != null)
					sw.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
				
				m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
			}
        }

    }

	public class Mission2_3 : IMission
	{
		/// <summary>
		/// Set by any garage vehicle action, whatever its arguments; once true, leaving the car no
		/// longer resets progress.
		/// </summary>
		bool	m_Doveztachky;

		DestinationData playerDestination = new DestinationData();
		[SerializeField] Transform			m_PlayerPos;
		[SerializeField] IObjectForWaypoint m_TommyCar;

		public	static	event Action PlayerSeatTommyCar;
		public static event Action PlayerPutCarInGarage;

		private void Start()
		{
			IsMissionEnd = true;
			StarterInit();
		}

		[Obfuscator.Attribute.DoNotRename()]
		public void ToolTipGetInVeh()
		{
			TooltipShow(true, ConstStrings.GetInCar);
		}

		[Obfuscator.Attribute.DoNotRename()]
		public void ToolTipGoToGarage()
		{
			TooltipShow(true, StaticData.RUL ? "Доберись до гаража" : "Go to garage");
		}

		private void	_AllFall(GameObject who)
		{
			OnMissionFailed(who);
		}

		protected	void	StarterInit()
        {
			base.EndInit();
			base.OnCompleteMission		+= _MissionEnd;
			base.OnMissionFailed += delegate (GameObject o)
			{				
				_MissionEnd(false);
            };
			PlayerController.I.ControlHealth.Healther.OnDeath 	+= _AllFall;
			PlayerController.I.VehicleControl.InVeh 			+= _Start;
			PlayerController.I.VehicleControl.OutVeh			+= _ExitCar;
			IsMissionEnd = false;
			GarageController.I.VehicleActionWithGarage += _AddVehIntoGarage;
			// Turns on traffic, police spawning and walker spawning and despawning for the drive.
			TSTrafficSpawner.I.SetSpawning(true, true);
			FMPoliceController.SetSpawnStopAll(false);
			FMPoliceTraffic.StopPoliceEvent(false);
			WalkerMetaController.I.IsSpawningOnDistance = true;
			WalkerMetaController.I.IsDespawningOnDistance = true;
			// Losing the car that m_TommyCar returns fails the mission.
			m_TommyCar.Get().GetComponent<CarLife>().OnDeath += new Action<GameObject>(_AllFall);
			GarageController.I.carDoor.CloseDoor();
			TouchPad.I.Active(true);
		}

		void	_AddVehIntoGarage(IdentifierClass ident, int i, bool value)
		{	
			m_Doveztachky = true;
		}

		[Obfuscator.Attribute.DoNotRename()]
		public bool IsDovezTachky()
		{
			return m_Doveztachky;
		}

		[Obfuscator.Attribute.DoNotRename()]
		public void OnActivation_Home()
		{
			// Moves the player object to m_PlayerPos and opens the garage door.
			Player.CurrentObjectPlayerControl.position = m_PlayerPos.position;
			GarageController.I.carDoor.OpenDoor();
		}

		private	void	_ClearMissionBlock()
		{
			if(m_TommyCar != null && m_TommyCar.Get() != null)
			{
				m_TommyCar.Get().GetComponent<CarLife>().OnDeath -= new Action<GameObject>(_AllFall);
			}
			PlayerController.I.ControlHealth.Healther.OnDeath -= new Action<GameObject>(_AllFall);
			TooltipShow(false);
			ResetLocalWaypoint();
			PlayerController.I.VehicleControl.InVeh -= new Action<VehicleInfo>(_Start);
			PlayerController.I.VehicleControl.OutVeh -= new Action<VehicleInfo>(_ExitCar);
			GarageController.I.VehicleActionWithGarage -= _AddVehIntoGarage;
		}

		protected	void	_MissionEnd(bool isgood)
		{
			if(isgood)
			{
				// Success reports mission 2 complete, stands the player up and closes the door.
				MiniKostilMissionController.I.COMPLETE_MISSION(2);
				PlayerController.I.PlayerTarget.MoveControl.IsCrouch = false;
				GarageController.I.carDoor.CloseDoor();
			}
			IsMissionEnd = true;
			// Убираем касаемо миссии!
			_ClearMissionBlock();
			Destroy(gameObject);
		}

		[Obfuscator.Attribute.DoNotRename()]
		public	void	PlayDialog1()
		{
			MissionsDialogs.AddDialogByType (DialogMissionWindowType.PCD_TIP, Str.TommyTank10, null, false);
			ToolTipGetInVeh();
		}

		[Obfuscator.Attribute.DoNotRename()]
		public	void	SeatCarTommy()
		{
			if(PlayerSeatTommyCar != null)
				PlayerSeatTommyCar();
		}

		[Obfuscator.Attribute.DoNotRename()]
		public	void	SetInGarage()
		{
			if(PlayerPutCarInGarage != null)
				PlayerPutCarInGarage();
		}

		/// <summary>
		/// Getting into any vehicle is checked against the current task and switches the tooltip to
		/// the garage.
		/// </summary>
		protected	void	_Start(VehicleInfo vi)
		{
			SimpleWaypoint sw = GetCurrentTask();

			if (sw != null)
				sw.Check(new GetInData(vi));
			ToolTipGoToGarage();
		}

		/// <summary>
		/// Leaving a car before the garage action calls UncompleteImp and shows the get-in tooltip
		/// again.
		/// </summary>
		private	void	_ExitCar(VehicleInfo vi)
		{
			if(m_Doveztachky)
				return;
			UncompleteImp();
			ToolTipGetInVeh();
		}

		private void Update()
        {
			if(IsMissionEnd)
				return;
			if(m_CheckTimer.UpdateAndCheckEnd())
			{
				SimpleWaypoint sw = GetCurrentTask();

				if (sw != null)
					sw.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
				
				m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
			}
        }
    }

	/// <summary>
	/// Holds a flag set and read through public methods; the public field can also be set directly.
	/// </summary>
	public class SwitchTrigger : MonoBehaviour
	{
		public	bool	m_IsActive;

		[Obfuscator.Attribute.DoNotRename()]
		public	bool	IsActive()
		{
			return m_IsActive;
		}
		[Obfuscator.Attribute.DoNotRename()]
		public	void	SetActive()
		{
			m_IsActive = true;
		}
		[Obfuscator.Attribute.DoNotRename()]
		public	void	SetDeactive()
		{
			m_IsActive = false;
		}
	}
}
