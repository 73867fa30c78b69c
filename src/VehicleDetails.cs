/*
 * Base for vehicles that keeps two lists of characters: Passengers, where seat 0 is the driver's
 * seat, and QueuePassengers, who wait while a non-player holds seat 0. AddPassenger picks a seat
 * or queues the character, then either seats it at once through AddPassengerAfterAnimation or
 * first hands it to the character's car control. AddPassengerAfterAnimation marks the entry as
 * inside, notifies interfacePass and raises OnAddPassenger. RemovePassenger and
 * LogicRemovePassenger detach a character and place it by vehicle type and removal mode, and
 * ReplacePassengers moves queued characters into free seats. Subclasses supply entrances, exits
 * and kicking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//Базовый класс, содержащий инормацию об транспортном средстве
public abstract class VehicleDetails : MonoBehaviour, IPassengers,  IVehicleDidable
{
    public bool BlockMotoFall; // Блокировка падения мотоцикла
    public bool BlockSeat; // Блокировка своболного сидения в другой машине
    public bool BlockHowTarget; // Блокировка случайного выбора транспорта как цель NPC
    public bool BlockEnterToGarage; // Блокировка входа пассажиров в гараж
 
    private static List<Healther> tempPass = new List<Healther>(5);

    /// <summary>
    /// Raised from OnDisable with this vehicle's GameObject.
    /// </summary>
    public event System.Action<GameObject> OnVehicleDisable;
    private void OnDisable()
    {
        if(OnVehicleDisable != null) OnVehicleDisable(gameObject);
    }

    [ContextMenu("DebugPassCount")]
    void DebugPassCount()
    {
        Debug.LogError("Passengers.Count=" + Passengers.Count + " QueuePassengers.Count=" + QueuePassengers.Count);
    }

    /// <summary>
    /// Both events pass the passenger's GameObject first and this vehicle's GameObject second.
    /// </summary>
    public event System.Action<GameObject, GameObject> OnAddPassenger;
    public event System.Action<GameObject, GameObject> OnRemovePassenger;
    void addPass(GameObject go)
    {
        if (OnAddPassenger != null) OnAddPassenger(go, gameObject);
    }
    protected void removePass(GameObject go)
    {
        if (OnRemovePassenger != null) OnRemovePassenger(go, gameObject);
    }

    #region Interface
    public abstract void SetColor(Color color);
    [System.NonSerialized]
    [HideInInspector]
    public IdentifierClass ID;
    [System.NonSerialized]
    public Vector3 SizeVeh;
    [HideInInspector]
    public Material ModelMaterial;

    protected List<PassInfo> Passengers;
    protected List<PassInfo> QueuePassengers;
    protected VehicleInfo thisVehInfo;
    [HideInInspector]
    public IPassengersLand interfacePass;

    /// <summary>Точка входа в машину</summary>
    public abstract Transform GetEntrance(Transform targ);
    public abstract bool TryGetEntrance(Transform targ, out Transform outEnter);
    public abstract void SetIgnoreCollider(Collider cld, bool ignore = true);

    public abstract bool ExitPass(GameObject passenger, MotoVisualRemove mvr = MotoVisualRemove.Force, bool force = false);
    protected abstract bool ExitPassenger(GameObject passenger, MotoVisualRemove mvr, int door = 0, bool force = false);
    protected abstract bool GetExit(ref int door, out Vector3 pos, bool force);
    public abstract void KickAllPassengers(bool toPoolPassengers = false, bool crash = false);
    #endregion

    #region Passanger
    /// <summary>
    /// Данные о пассажире
    /// </summary>
    [System.Serializable]
    public class PassInfo
    {
        public CharacterInfo CharInfo;
        //Seat: номер места, определяет место в транспорте
        public int Seat;
        /// <summary>
        /// Set to true in AddPassengerAfterAnimation. Until then an entry can sit in Passengers
        /// with InVeh false, and IsAnyPassenger ignores such entries.
        /// </summary>
        public bool InVeh;

        public PassInfo(CharacterInfo charInfo, int seat, bool inVeh)
        {
            CharInfo = charInfo;
            Seat = seat;
            InVeh = inVeh;
        }
    }

    /// <summary>
    /// Counts queued characters too, unlike IsAnyPassenger, which looks only at boarded entries.
    /// </summary>
    public bool PassengersExist { get { return Passengers.Count > 0 || QueuePassengers.Count > 0; } }
    public bool IsAnyInQueue()
    {
        return QueuePassengers.Count > 0;
    }

    /// <summary>
    /// Если игрок в машине, но есть пассажиры в очереди, они присоединяются к пассажирам
    /// </summary>
    public void ReplacePassengers()
    {
        PassInfo pass = null;
        for (int i = QueuePassengers.Count - 1; i >= 0; i--)
        {
            if (QueuePassengers[i].CharInfo.GO == Player.Info.GO)
            {
                pass = QueuePassengers[i]; break;
            }
        }
        int startSeat = 0;
        // The player's queue entry, if any, joins Passengers first with the Seat it already holds,
        // and the seat scan for the others then starts at seat 1.
        if (pass != null)
        {
            Passengers.Add(pass);
            startSeat++;
        }

        // Seats already held are skipped; those without a free seat stay in the queue.
        int maxSeat = GetComponent<GroundVehDetails>().Seats;
        // Example with 4 seats, seat 2 taken and the player queued with Seat 0: seats 0 and 2 get
        // marked, the next queued character takes seat 1, the one after that takes seat 3, and any
        // further ones stay in the queue.
        bool[] seatOk = new bool[maxSeat];
        for (int i = Passengers.Count - 1; i >= 0; i--)
        {
            seatOk[Passengers[i].Seat] = true;
        }

        // Walking backward lets RemoveAt(i) drop entries without shifting the ones not yet
        // visited.
        for (int i = QueuePassengers.Count - 1; i >= 0; i--)
        {
            if (QueuePassengers[i].CharInfo.GO == Player.Info.GO)
            {
                // The player was already added above, so here its queue entry is only removed.
                QueuePassengers.RemoveAt(i); continue;
            }

            while (startSeat < maxSeat && seatOk[startSeat]) startSeat++;
            if (startSeat >= maxSeat) continue;

            pass = QueuePassengers[i];
            pass.Seat = startSeat;
            seatOk[startSeat] = true;
            startSeat++;

            Passengers.Add(pass);
            QueuePassengers.RemoveAt(i);
        }
    }
    #endregion

    #region AddPass
    public virtual bool AddPassenger(GameObject pass, TypeOfPassengers type = TypeOfPassengers.NoMatter, bool force = false)
    {
        int index = Passengers.FindIndex(obj => obj.CharInfo.GO == pass);
        if(index != -1) // Если пассажир есть
        {
            return false;
        }

        GroundVehDetails VD = GetComponent<GroundVehDetails>();
        int maxSeat = VD.Seats;

        if (Passengers.Count >= maxSeat && pass != Player.Info.GO) //Если машина заполнена(Player можем всегда посадить)
            return false;
        CharacterInfo charInfo = pass.GetComponent<CharacterInfo>();

        // Seat defaults to 0, and that value stands when Passengers is empty.
        PassInfo info = new PassInfo(charInfo, 0, false);
        //Если нужно высадить NPC || игрок
        if (NeedDrop(charInfo) && !force)
        {
            // While a non-player holds seat 0, the character waits in QueuePassengers instead,
            // unless force is set.
            QueuePassengers.Add(info);
        }
        else
        {
            //Выбор сидения
            if (Passengers.Count > 0)
            {
                //массив, для записи сидений
                bool[] seatOk = new bool[maxSeat];
                // Seats held by current passengers are marked so that the scan below skips them.
                for (int i = Passengers.Count - 1; i >= 0; i--)
                {
                    seatOk[Passengers[i].Seat] = true;
                }
                
                int startRange = 0;
                //если тип назначения это "водитель" || пассажир
                switch (type){
                    // A Driver request fails outright if seat 0 is taken; otherwise the scan from
                    // 0 settles on seat 0 again.
                    case TypeOfPassengers.Driver:
                        if(!seatOk[0]){
                            info.Seat = 0;
                        }else return false; // Если место водителя занято.
                        break;
                    // Passenger requests start the scan at 1, which keeps seat 0 free. For
                    // example, with seats 0 and 1 held, the character gets seat 2.
                    case TypeOfPassengers.Passenger: startRange = 1; break;
                    default: startRange = 0; break;
                }
                // Проходим и ищем незанятое место.
                for (int i = startRange; i < seatOk.Length; i++)
                {
                    if (!seatOk[i])
                    {
                        info.Seat = i;
                        break;
                    }
                }
            }
            Passengers.Add(info);
        }

        if (force)
        {
            // With force the character is seated immediately, and on a motorcycle it first gets
            // the car-control call with true.
            if (thisVehInfo.VehicleType == CategoryVehicle.MOTORCYCLE)
            {
                charInfo.GetCarControl.AAAAAAAAAAAAAAAAAAou(thisVehInfo, info.Seat, true);
            }

            AddPassengerAfterAnimation(charInfo);
        }
        else {
                    switch (thisVehInfo.VehicleType)
                    {
                        case CategoryVehicle.MOTORCYCLE:
                            // Without force, a motorcycle only makes the car-control call with
                            // false and does not call AddPassengerAfterAnimation here.
                            charInfo.GetCarControl.AAAAAAAAAAAAAAAAAAou(thisVehInfo, info.Seat, false);
                            break;

                        default:
                            {
                                // Other vehicles kick everyone through GroundVehDetails when
                                // anyone is queued. A character that was only queued is not in
                                // Passengers, so AddPassengerAfterAnimation then returns without
                                // seating it.
                                if (IsAnyInQueue())
                                {
                                    VD.KickAllPassengers(false, false);

                                }
                                AddPassengerAfterAnimation(charInfo);
                            }
                            break;
                    }
        }

        //Если сел в машину, нужно включить соответствующее управление
        if (pass == Player.Info.GO && thisVehInfo.VehicleType == CategoryVehicle.CAR)
        {
            UIGamePanel.I.switchCarUI(true);
            PlayerController.I.VehicleControl.SetControlActive(true);
        }
        
        return true;
    }
    #endregion

    protected void KillAllPassengers()
    {
        CharacterInfo ci;
        // Only the player takes damage, 1000 points, and then everyone is kicked with
        // toPoolPassengers set.
        for (int i = Passengers.Count - 1; i >= 0; i--)
        {
            if (Passengers[i] != null)
            {
                ci = Passengers[i].CharInfo;
                if (ci != null && ci.GO != null && ci.GO == Player.Info.GO)
                {
                    ci.LifeControl.setDamage(1000, false, null, null);
                }
            }
        }

        KickAllPassengers(true);

    }

    #region RemovePass

    public virtual void AddPassengerAfterAnimation(CharacterInfo pass)
    {
        // Returns without doing anything for characters that are not in Passengers, such as queued
        // ones.
        int index = Passengers.FindIndex(obj => obj.CharInfo.GO == pass.GO);
        if(index == -1) return;

        Passengers[index].InVeh = true;
        pass.GetCarControl.CharInVehicle = true;
        pass.GetCarControl.AAAAAAAAAAAAAAAAAAAoi(GetComponent<VehicleInfo>());

        // needReturnAI is cleared with no restart when the player boards. Otherwise it is used
        // once to start returnAI after 4 seconds.
        if (needReturnAI && pass.GO == Player.Info.GO)
            needReturnAI = false;


        if (needReturnAI && pass.GO != Player.Info.GO)
        {
            needReturnAI = false;
            StartCoroutine(returnAI(4.0f));
        }

        interfacePass.SitIn(pass, thisVehInfo, Passengers[index].Seat);

        addPass(pass.GO);
    }
    public bool needReturnAI = false;
    //После высадки вернуть AI.
    IEnumerator returnAI(float time)
    {
        // After the delay, the vehicle's AI and Navigation are turned back on and the driver is
        // reset, provided the vehicle still has a GroundVehicle.
        yield return new WaitForSeconds(time);

        GroundVehicle gVeh = thisVehInfo.GO.GetComponent<GroundVehicle>();
        if (gVeh != null)
        {
            gVeh.AI.enabled = true;
            gVeh.Navigation.enabled = true;
            gVeh.AI.ResetDriver();
        }
    }

    //Удаление пассажира из расширенной информации
    public bool RemovePassenger(CharacterInfo pass, Vector3 pos, MotoVisualRemove mvr = MotoVisualRemove.Force)
    {
        if(pass == null) return false;

        int index = -1;
        for (int i = Passengers.Count - 1; i>= 0; i--)
        {
            if (Passengers[i].CharInfo == pass)
            {
                index = i;
                break;
            }
        }

        //У пассажира выключить все, что связанно с машиной
        pass.GetCarControl.CharInVehicle = false;
        Transform passTransform = (pass.TF == null) ? pass.transform : pass.TF.transform;
        // Unparenting puts the character back at the scene root.
        passTransform.SetParent(null);
        if (index != -1)
        {
            Passengers.RemoveAt(index: index);
            LogicRemovePassenger(pass: pass, pos: pos, mvr: mvr);

            return true;
        }

        // A character that is not in Passengers is still placed outside, but at its own current
        // position rather than pos, and the call returns false.
        LogicRemovePassenger(pass: pass, pos: passTransform.position, mvr: mvr);

        return false;
    }

    //Удаление пасажира
    public bool RemovePassenger(GameObject pass, Vector3 pos, MotoVisualRemove mvr = MotoVisualRemove.Force)
    {
        if (pass == null) return false;
        CharacterInfo charInfo = pass.GetComponent<CharacterInfo>();
        return RemovePassenger(charInfo, pos, mvr);
    }

    protected bool TryGetPassenger(GameObject pass, out PassInfo passInfo)
    {
        for (int i = Passengers.Count - 1; i >= 0; i--)
        {
            if (Passengers[i].CharInfo == null)
            {
                // Entries whose CharInfo reads as null, as happens with a destroyed Unity object,
                // are removed during the search.
                Passengers.RemoveAt(i);continue;
            }
            if (Passengers[i].CharInfo.gameObject == pass)
            {
                passInfo = Passengers[i]; return true;
            }
        }
        passInfo = null; return false;
    }
    public List<PassInfo> GetPass(int i)
    {
        // 0 gives the seated list; any other value gives the queue.
        return i == 0 ? Passengers : QueuePassengers;
    }
    private void LogicRemovePassenger(CharacterInfo pass, Vector3 pos, MotoVisualRemove mvr)
    {
        pos.y = thisVehInfo.TF.position.y; // На случай, когда мотоцикл на холме...

        // Placement depends on vehicle type and removal mode. On a motorcycle, Standart and Fall
        // pass pos and this vehicle to one car-control call, Force uses pos with TransEx.RotZero,
        // and StayStill keeps the character's current position and rotation, ignoring pos. Cars
        // use pos with TransEx.RotZero, and other types skip placement.
        switch (thisVehInfo.VehicleType)
        {
            case CategoryVehicle.MOTORCYCLE:
                {
                    switch (mvr)
                    {
                        case MotoVisualRemove.Standart: pass.GetCarControl.AAAAAAAAAAAAAAAAAAAAAok(pos, thisVehInfo, mvr); break;
                        case MotoVisualRemove.Force: pass.GetCarControl.AAAAAAAAAAAAAAAAAAAAAon(pos, TransEx.RotZero); break;
                        case MotoVisualRemove.StayStill: pass.GetCarControl.AAAAAAAAAAAAAAAAAAAAAon(pass.TF.position, pass.TF.rotation); break;
                        case MotoVisualRemove.Fall: pass.GetCarControl.AAAAAAAAAAAAAAAAAAAAAok(pos, thisVehInfo, mvr); break;
                    }
                }
                break;

            case CategoryVehicle.CAR:
                {
                    pass.GetCarControl.AAAAAAAAAAAAAAAAAAAAAon(pos, TransEx.RotZero);
                }
                break;
        }
        // interfacePass.GetOut runs for every vehicle type.
        interfacePass.GetOut(pass, thisVehInfo);
    }
    #endregion

    #region Exit
    /// <summary>
    /// Если пассажир есть, вернет TRUE
    /// </summary>
    /// <param name="passenger"></param>
    /// <returns></returns>
    public bool IsPassenger(GameObject passenger)
    {
        int index = Passengers.FindIndex(obj => obj.CharInfo.GO == passenger);
        return index == -1 ? false : true;
    }
    public bool PlayerIsPassenger()
    {
        int index = Passengers.FindIndex(obj => obj.CharInfo.GO == Player.Info.GO);
        return index == -1 ? false : true;
    }
    public bool IsAnyPassenger()
    {
        // Counts only entries with InVeh set, so characters still boarding are not counted.
        for (int i = Passengers.Count - 1; i >= 0; i--)
        {
            if (Passengers[i].InVeh) return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// нам нужно выкинуть player и npcs
    /// </summary>
    /// <param name="ci"></param>
    /// <returns></returns>
    public bool NeedDrop(CharacterInfo ci)
    {
        // Returns true only when seat 0 belongs to someone other than the player; ci itself is not
        // consulted.
        for (int i = Passengers.Count - 1; i >= 0; i--)
        {
            if (Passengers[i].Seat == 0 && Passengers[i].CharInfo.GO != Player.Info.GO) return true;
        }
        
        return false;
    }

    /// <summary>
    /// Нужно для того, чтобы контроллировать, за какой ногой тянуться
    /// </summary>
    /// <param name="toGround"></param>
    public void SetLegOnGround(bool toGround)
    {
        if (Passengers.Count > 0)
        {
            int riderIndex = Passengers.FindIndex(obj => obj.Seat == 0);
            if (riderIndex < 0) return;
            MotoDetails MD = thisVehInfo.GO.GetComponent<GroundVehDetails>() as MotoDetails;

            IKController IK = Passengers[riderIndex].CharInfo.IK;
            // Only the rider in seat 0 is adjusted, and only its left foot, which is aimed at the
            // motorcycle's IKPointLeg.
            IK.Local.leftFoot.DirectionIK = toGround; IK.Local.leftFoot.SetTarget(MD.IKPointLeg, true, .7f, 1f);
        }
    }

    public GameObject GetDriver()
    {
        // The driver is whoever holds seat 0, and the result is null when nobody does.
        PassInfo passInfo = Passengers.Find(obj => obj.Seat == 0);
        return passInfo == null ? null : passInfo.CharInfo.GO;
    }

    public bool KillTheDriver(GameObject pass)
    {
        int pos = Passengers.FindIndex(obj => obj.CharInfo.GO == pass);
        if (pos == -1) return false;

        // Navigation and traffic AI are disabled only when pass holds seat 0, and the entry stays
        // in Passengers.
        if (Passengers[pos].Seat == 0)
        {
            GetComponent<TSNavigation>().enabled = false;
            GetComponent<TSTrafficAI>().DisableAI();
            return true;
        }
        return false;
    }
}
