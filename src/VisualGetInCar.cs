/*
 * Manages a character getting into and out of vehicles. While the component is enabled in Detect
 * mode, it scans now and then for the nearest vehicle with a free seat. A seat request either
 * walks the character's AI to an entrance (SeatProcess) and seats it on arrival, or seats it at
 * once. The Mode setter is the one switch point: leaving SeatProcess removes the walk handlers,
 * entering it adds them, and None turns Update off. Motorcycles use two coroutines, kept in
 * motoVisCor, that animate mounting and dismounting and then restore physics and control. Death,
 * falls, stops and distance checks all lead to BreakSeat, which resets the mode and raises
 * BrakeSeat.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Персонаж – визуальная часть анимации и проверок :
/// садиться в транспорт и выходить из него,
/// переводить из режима бега в режим сидения, в режим выхода
/// </summary>
public class VisualGetInCar: MonoBehaviour
{
   #region Nested Types

   /// <summary>
   /// The static constructor runs on the first access to this class and resolves both layer names
   /// to indices once.
   /// </summary>
   private static class Layers
   {
      public const string s_GunsCamera = "GunsCamera";
      public static readonly int i_GunsCamera;

      public const string s_Camera = "Camera";
      public static readonly int i_Camera;

      static Layers()
      {
         // LayerMask.NameToLayer returns -1 when a layer name is not defined in the project
         // settings.
         i_GunsCamera = LayerMask.NameToLayer(s_GunsCamera);
         i_Camera = LayerMask.NameToLayer(s_Camera);
      }
   }

   #endregion

   #region Static Fields

   /// <summary>
   /// Bounds, in seconds, of the random wait before a rider thrown off in MotoExitRoutine gets back
   /// up.
   /// </summary>
   private const float MinGetUpDelay = 1f,
                       MaxGetUpDelay = 2f;

   /// <summary>
   /// Capacity of the shared overlap buffer; OverlapSphereNonAlloc reports at most this many
   /// colliders and drops further hits.
   /// </summary>
   private const int MaxColliders = 20;

   /// <summary>
   /// Shared by every instance; each DetectNearestVehicle call overwrites it before reading it.
   /// </summary>
   private static Collider[] detectBuffer = null;

   private static bool staticsReady;
   private static int gunsCameraLayer,
                      cameraLayer,
                      detectMask;

   #endregion

   #region Fields and Properties

   /// <summary>
   /// Backing field of Mode. Writes must go through Mode so the SeatProcess subscriptions stay
   /// paired, but reads here use the field directly.
   /// </summary>
   private GetVehicleMode currentMode;
   /// <summary>
   /// Filled by TryGetEntrance in AAAAAAAAAAAAAAAAig and handed to the AI as its walk target in
   /// SubscribeSeatProcess, so it must be set before Mode becomes SeatProcess.
   /// </summary>
   private Transform entrance;
   private CharacterInfo character;
   /// <summary>
   /// A single countdown serves both jobs: in Detect it runs every TimeBetweenDetect seconds, and
   /// in Seat or SeatProcess it runs the distance check once a second.
   /// </summary>
   private float checkTimer;
   /// <summary>
   /// currentVehicle is the vehicle last entered; it is set on a successful seat and cleared on
   /// exit. targetVehicle is the detected or approached candidate.
   /// </summary>
   private VehicleInfo currentVehicle,
                       targetVehicle;
   private bool targetLocked,
                inVehicle;
   private TypeOfPassengers passengerType;

   /// <summary>
   /// Compared with a squared distance, so 100 means 10 units. A value of zero or less turns the
   /// check off. When crashReturnInVeh is set, the limit is five times larger: 500, about 22.4
   /// units.
   /// </summary>
   [Range(-1f, float.MaxValue)] public float SquareDistanceToBrake = 100f;
   [Range(1f, float.MaxValue)] public float DetectRadius = 2f;
   [Range(0f, 2f)] public float TimeBetweenDetect = 0.5f;

   /// <summary>
   /// Widens the distance limit in Update, is cleared by SeatInVehicle, and makes BreakSeat call
   /// the NPC controller once.
   /// </summary>
   [HideInInspector] public bool crashReturnInVeh = false;

   /// <summary>
   /// Handle of the last motorcycle coroutine started; OnCharacterDeath, OnSeatDeath and
   /// AAAAAAAAAAAAAAAAAAAAAol stop it.
   /// </summary>
   public Coroutine motoVisCor;

   public GetVehicleMode Mode
   {
      get { return currentMode; }
      set
      {
         // Assigning the current mode again does nothing, so an existing SeatProcess is not
         // subscribed twice and the AI target is not reset.
         if(currentMode == value) return;
         GetVehicleMode lastMode = currentMode;
         // The old mode is torn down before the new value is stored, so UnsubscribeSeatProcess
         // still removes its handler from the vehicle it subscribed to.
         switch(lastMode)
         {
            case GetVehicleMode.SeatProcess:
               UnsubscribeSeatProcess();
               break;
         }
         currentMode = value;
         switch(value)
         {
            case GetVehicleMode.SeatProcess:
               SubscribeSeatProcess();
               break;
            // Seat and StandUpProcess have no case. Coming from SeatProcess they leave the
            // component disabled, because UnsubscribeSeatProcess clears enabled.
            case GetVehicleMode.Detect:
               enabled = true;
               // A zero timer makes the first scan happen on the next Update.
               checkTimer = 0f;
               break;
            case GetVehicleMode.None:
               enabled = false;
               if(!inVehicle)
                  SetPlayerControl(false);
               // The field is cleared directly, so SetVehicle is not raised here, unlike in
               // SetTargetVehicle.
               targetVehicle = null;
               break;
         }
      }
   }

   #endregion

   #region Events

   public event Action<VehicleInfo> OutVehicle;
   public event Action EndSeat;
   public event Action BrakeSeat;
   public event Action GeneralOutVehicle;
   public event Action<VehicleInfo> BeforeInVehicle,
                                    SetVehicle,
                                    InVehicle;

   /// <summary>
   /// Lets outside code raise OutVehicle; a null vehicle raises nothing.
   /// </summary>
   public void AAAAAAAAAAAAAApn(VehicleInfo vehicle)
   {
      if(vehicle != null && OutVehicle != null)
         OutVehicle(vehicle);
   }

   #endregion

   #region Public Methods

   /// <summary>
   /// Restarts detection unless the character is already seated; Awake also hooks it to the get-up
   /// event.
   /// </summary>
   public void AAAAAAAAAAAAAAAAAAAAAoh()
   {
      if(inVehicle) return;
      Mode = GetVehicleMode.Detect;
   }

   public void AAAAAAAAAAAAAAAAoi()
   {
      Mode = GetVehicleMode.None;
   }

   public VehicleInfo AAAAAAAAAAAAAAApo()
   {
      return targetVehicle;
   }

   /// <summary>
   /// Only sets the field; inVehicle, Mode and the events are left untouched.
   /// </summary>
   public void AAAAAAAAAAAAAAAAAAAoi(VehicleInfo vehicle)
   {
      currentVehicle = vehicle;
   }

   public VehicleInfo AAAAAAAAAAAAAApo()
   {
      return currentVehicle;
   }

   /// <summary>
   /// Writes the flag directly and skips the exit and seat logic that normally keeps it in step
   /// with currentVehicle.
   /// </summary>
   public bool CharInVehicle
   {
      get { return inVehicle; }
      set { inVehicle = value; }
   }

   /// <summary>
   /// Starts walking to a seat and returns true only if Mode ends up as SeatProcess. With a null
   /// vehicle it uses the current targetVehicle, for example one picked by detection. It returns
   /// false when the character is already seated, there is no target, the seat is blocked, the mode
   /// is Seat, or no entrance is found. passengerType is kept for the later SeatInVehicle call,
   /// which resets it.
   /// </summary>
   public bool AAAAAAAAAAAAAAAAig(VehicleInfo vehicle = null,
                                  TypeOfPassengers type = TypeOfPassengers.NoMatter)
   {
      // сохраняем как в машину следует садиться
      passengerType = type;

      if(inVehicle) return false;

      if(vehicle != null)
      {
         // A different vehicle during the walk ends the current seat process first.
         if(currentMode == GetVehicleMode.SeatProcess && vehicle != targetVehicle)
            Mode = GetVehicleMode.None;
         // Called after the mode change above, so the old vehicle's death handler has already been
         // removed before the target is replaced.
         SetTargetVehicle(vehicle);
      }
      if(targetVehicle == null) return false;

      //если кресло занято
      if(targetVehicle.DetailsVehicle.BlockSeat) return false;

      if(currentMode == GetVehicleMode.Seat ||
         targetVehicle == null)
         return false;

      // The entrance is chosen from the character's current position; without one, no walk starts.
      if(!targetVehicle.DetailsVehicle.TryGetEntrance(character.TF,
                                                      out entrance))
         return false;

      // The setter makes the AI walk to the entrance and subscribes OnEntranceReached, which
      // finishes the seat.
      Mode = GetVehicleMode.SeatProcess;

      return currentMode == GetVehicleMode.SeatProcess;
   }

   /// <summary>
   /// Cancels a walk or a seat through BreakSeat; in Detect, None or StandUpProcess it does
   /// nothing.
   /// </summary>
   public void AAAAAAAAAAAAAApp()
   {
      if(currentMode == GetVehicleMode.Seat || currentMode == GetVehicleMode.SeatProcess)
         BreakSeat();
   }

   /// <summary>
   /// Seats the character right away with force set, skipping the walk and the Mode checks. A null
   /// vehicle keeps the current target.
   /// </summary>
   public bool AAAAAAAAAAAAAAAAAAAAAoj(VehicleInfo vehicle = null,
                                       TypeOfPassengers type = TypeOfPassengers.NoMatter)
   {
      passengerType = type;

      if(inVehicle)
         return false;

      //если появился транспорт
      if(vehicle != null)
         SetTargetVehicle(vehicle);
      //если кресло занято
      if(targetVehicle != null && targetVehicle.DetailsVehicle.BlockSeat)
         return false;
      return SeatInVehicle(true);
   }

   /// <summary>
   /// Присесть в кресло
   /// </summary>
   private bool SeatInVehicle(bool force = false)
   {
      // если ПРОКЛЯТЫЙ вагончик исчез
      if(targetVehicle == null)
      {
         //если пассажир вынужден сесть в невидимую машину,
         //то он не хочет садиться в машину больше никогда
         passengerType = TypeOfPassengers.NoMatter;
         return false;
      }
      crashReturnInVeh = false;
      NavMeshObstacle obstacle = targetVehicle.GetComponent<NavMeshObstacle>();
      // Restores stationary-only carving, which SetTargetVehicle turned off when this vehicle
      // became the target.
      if(obstacle != null)
         obstacle.carveOnlyStationary = true;
      //сбрасываем текущий экшен
      character.CombatControl.Transition.Complete();
      // Если был в фоле, то выводим
      if(character.MoveControl.IsFallState)
         character.MoveControl.SetFallState(CharacterFallState.None);
      //запоминаем ВРЕМЕННО машину в которую хотим сесть
      VehicleInfo tmpVehInfo = targetVehicle;

      if(tmpVehInfo != null) {
         // до начало посадки в машину 
         if(BeforeInVehicle != null)
            BeforeInVehicle(tmpVehInfo);
         //если можно подсесть в нужное место тачки
         if(tmpVehInfo.DetailsVehicle.AddPassenger(character.GO,
                                                   passengerType,
                                                   force))
         {
            //запоминаем в машину как машину вызова
            targetVehicle = tmpVehInfo;
            //запоминаем машину как последнюю зашедшую
            currentVehicle = tmpVehInfo;
            // теперь он сидит
            inVehicle = true;
            //запоминаем, что теперь в режиме сидения
            Mode = GetVehicleMode.Seat;
            // задаем позицию точно на сиденье
            character.TF.position = targetVehicle.TF.position;
            //если нужно делаем активной бибику осознанного перемещения в машине
            if(InVehicle != null)
               InVehicle(currentVehicle);

            // VechicleAddPass is a delegate on the vehicle and receives this component.
            if(currentVehicle.VechicleAddPass != null)
               currentVehicle.VechicleAddPass(this);

            if(EndSeat != null)
               EndSeat();
            passengerType = TypeOfPassengers.NoMatter;
            return true;
         }
      }
      passengerType = TypeOfPassengers.NoMatter;
      return false;
   }

   /// <summary>
   /// Two exit paths. If ExitPass accepts, the character is unparented, the vehicle is notified,
   /// state is cleared and OutVehicle gets the saved vehicle, which is saved because currentVehicle
   /// is nulled first. If ExitPass refuses but inVehicle is still set, only local cleanup runs and
   /// OutVehicle is not raised. GeneralOutVehicle fires in every case, even when the character was
   /// not in a vehicle.
   /// </summary>
   public void AAAAAAAAAAAAAAAAif(MotoVisualRemove remove = MotoVisualRemove.Standart,
                                  bool force = false)
   {
      if(currentVehicle != null &&
         currentVehicle.DetailsVehicle.ExitPass(character.GO,
                                                remove,
                                                force))
      {
         // Passing true keeps the world position when the character leaves the vehicle hierarchy.
         character.TF.SetParent(null, true);
         VehicleInfo tmpVehicle = currentVehicle;
         if(currentVehicle.VechicleRemovePass != null)
            currentVehicle.VechicleRemovePass(this);
         
         currentVehicle = null;
         inVehicle = false;
         // Raises SetVehicle with null.
         SetTargetVehicle(null);
         if (OutVehicle != null)
            OutVehicle(tmpVehicle);
      }
      else if(inVehicle)
      {
         inVehicle = false;
         SetTargetVehicle(null);
         if(character != null && character.gameObject != null)
            character.TF.SetParent(null, true);
      }

      if(GeneralOutVehicle != null)
         GeneralOutVehicle();
   }

   public void AAAAAAAAAAAAAAAAAAou(VehicleInfo vehicle,
                                    int seatNumber,
                                    bool force = false)
   {
      motoVisCor = StartCoroutine(MotoSeatRoutine(vehicle, seatNumber, force));
   }

   /// <summary>
   /// The default Force mode skips the animation and places the character at the position at once.
   /// </summary>
   public void AAAAAAAAAAAAAAAAAAAAAok(Vector3 position,
                                       VehicleInfo vehicle,
                                       MotoVisualRemove remove = MotoVisualRemove.Force)
   {
      motoVisCor = StartCoroutine(MotoExitRoutine(position, vehicle, remove));
   }

   #endregion

   #region Non-Public Methods

   /// <summary>
   /// Hooks death, falling (stop detecting) and getting up. On getting up, Mode switches to Detect
   /// before an immediate scan, in that order of subscription. The component starts disabled, so
   /// Update runs only after Mode turns it on.
   /// </summary>
   private void Awake()
   {
      character = GetComponent<CharacterInfo>();
      character.LifeControl.OnDeath += OnCharacterDeath;
      character.MoveControl.WasFall += AAAAAAAAAAAAAAAAoi;
      character.MoveControl.WasGetUp += AAAAAAAAAAAAAAAAAAAAAoh;
      character.MoveControl.WasGetUp += DetectNearestVehicle;
      if (!staticsReady)
         InitStatics();
      enabled = false;
   }

   /// <summary>
   /// Both timed checks fire on the frame after the timer reaches zero or below, so a period is its
   /// interval plus about one frame. Example: SquareDistanceToBrake is 100 and the character stands
   /// 12 units from the target; 144 &gt; 100 calls BreakSeat. With crashReturnInVeh set, the limit
   /// is 500, so the seat holds.
   /// </summary>
   private void Update()
   {
      if(currentMode == GetVehicleMode.Detect)
      {
         if(checkTimer <= 0f)
         {
            checkTimer = TimeBetweenDetect;
            DetectNearestVehicle();
         }
         else
            checkTimer -= TimeManager.TimeDeltaTime;
      }
      else if(currentMode == GetVehicleMode.Seat || currentMode == GetVehicleMode.SeatProcess)
      {
         // A destroyed or cleared target ends the seat at once, without waiting for the timer.
         if(targetVehicle == null)
         {
            BreakSeat();
            return;
         }

         if(checkTimer <= 0f)
         {
            checkTimer = 1f;
            float sqrDistance = (character.TF.position - targetVehicle.TF.position).sqrMagnitude;
            if(SquareDistanceToBrake > 0f &&
               (!crashReturnInVeh && sqrDistance > SquareDistanceToBrake ||
                crashReturnInVeh && sqrDistance > SquareDistanceToBrake * 5f))
               BreakSeat();
         }
         else
            checkTimer -= TimeManager.TimeDeltaTime;
      }
      else if(currentMode == GetVehicleMode.None)
         enabled = false;
   }

   private void InitStatics()
   {
      detectBuffer = new Collider[MaxColliders];
      gunsCameraLayer = Layers.i_GunsCamera;
      cameraLayer = Layers.i_Camera;
      // One bit per layer; for example, layers 8 and 9 give 256 | 512 = 768.
      detectMask = 1 << gunsCameraLayer | 1 << cameraLayer;
   }

   /// <summary>
   /// Ищет ближайший транспорт со свободным креслом
   /// </summary>
   private void DetectNearestVehicle()
   {
      VehicleInfo nearest = null;
      Vector3 ourPos = character.TF.position;
      int count = Physics.OverlapSphereNonAlloc(ourPos, DetectRadius, detectBuffer, detectMask,
                                                QueryTriggerInteraction.Ignore);
      if(count > 0)
      {
         float minSqrDistance = float.MaxValue;
         for(int i = count - 1; i >= 0; i--)
         {
            VehicleInfo vehicle = detectBuffer[i].GetComponent<VehicleInfo>();
            if(vehicle == null || vehicle.DetailsVehicle.BlockSeat)
               continue;
            float sqrDistance = (ourPos - vehicle.TF.position).sqrMagnitude;
            if(sqrDistance < minSqrDistance)
            {
               minSqrDistance = sqrDistance;
               nearest = vehicle;
            }
         }
      }
      SetTargetVehicle(nearest);
   }

   /// <summary>
   /// Returns early only when the same non-null vehicle is set again with an unchanged lock.
   /// Setting null while already null therefore still raises SetVehicle(null), for example on every
   /// scan that finds nothing. A new target gets carveOnlyStationary turned off, and SeatInVehicle
   /// restores it.
   /// </summary>
   private void SetTargetVehicle(VehicleInfo vehicle)
   {
      bool locked = targetLocked;
      if(vehicle == null && locked)
         locked = false;
      if(targetLocked == locked && vehicle == targetVehicle && vehicle != null)
         return;

      targetLocked = locked;
      targetVehicle = vehicle;
      if(targetVehicle != null)
      {
         NavMeshObstacle obstacle = targetVehicle.GetComponent<NavMeshObstacle>();
         if(obstacle != null)
            obstacle.carveOnlyStationary = false;
      }
      if(SetVehicle != null)
         SetVehicle(targetVehicle);
   }

   /// <summary>
   /// Событие "нажата кнопка зайти в машину"
   /// </summary>
   private IEnumerator MotoSeatRoutine(VehicleInfo veh,
                                       Int32 seatNumber,
                                       Boolean force)
   {
      yield return null;

      character.CLD.isTrigger = true;
      character.AI.Agent.enabled = false;
      character.MoveControl.Input.DisableRotation = true;

      if (gameObject == Player.Info.GO && !force)
         UIGamePanel.I.switchCarUI(false);

      SetPlayerControl(false);
      GroundVehicle tmpVeh = veh.GetComponent<GroundVehicle>();
      MotoDetails md = tmpVeh.Details as MotoDetails;
      character.AW.AnimsLogicSet(
         MotoAnimationClips.I.AnimationArrays[(int)md.MotoSubType - 1].AnimationClips);
      character.AW.AnimReset();
      character.RB.isKinematic = true;
      Int32 hi, li;
      hi = seatNumber == 0 ? 0 : 1;
      li = 0;

      if (force)
      {
         // The forced path snaps into the sitting pose. Culling is briefly set to AlwaysAnimate so
         // Anim.Update(0) evaluates the pose even off screen. The negative hips offset then puts
         // the hips at the origin of the current parent, which this branch does not set.
         character.Anim.CrossFadeInFixedTime(AnimHashes.Moto_Sit[hi], 0f, 0);
         AnimatorCullingMode curMode = character.Anim.cullingMode;
         character.Anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
         character.Anim.Update(0f);
         character.TF.localRotation = TransEx.RotZero;
         character.TF.localPosition = character.Anim.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1f;
         character.Anim.cullingMode = curMode;
         yield return null;

         character.CLD.isTrigger = true;
         character.AI.Agent.enabled = false;
         character.MoveControl.Input.DisableRotation = true;
         yield break;
      }

      Vector3 seatPos, addV;
      seatPos = seatNumber == 0 ? md.SeatF.position : md.SeatR.position;
      addV = TransEx.V3Zero;
      addV.x += veh.TF.InverseTransformPoint(seatPos).x;
      seatPos = seatPos - character.Anim.GetBoneTransform(HumanBodyBones.Hips).localPosition + veh.TF.position - veh.TF.TransformPoint(addV);

      float moveToST = 0f;
      Vector3 ourPos = character.TF.position;
      Quaternion ourQ = character.TF.rotation;
      Vector3 tmpV = veh.TF.rotation.eulerAngles;
      // dir is 0 when the character is on the vehicle's local left side or exactly centred (x <=
      // 0) and 1 on the right. It selects the side animation and a 90° turn toward the bike.
      int dir = veh.TF.InverseTransformPoint(character.TF.position).x <= 0
         ? 0
         : 1;
      float timeMT = 5f;
      float timeMD = 0f;

      tmpV.y += dir == 0 ? 90f : -90f;
      Quaternion seatQ = Quaternion.Euler(tmpV);

      // The rotation blend uses moveToST × 5, and moveToST is capped at 0.2, so the blend reaches
      // exactly 1 after 0.2 s; at 0.1 s it is halfway.
      while (moveToST < 0.2f)
      {
         moveToST += TimeManager.TimeDeltaTime;

         if (moveToST > 0.2f) moveToST = 0.2f;

         character.TF.rotation = Quaternion.Lerp(ourQ, seatQ, moveToST * timeMT);

         yield return null;
      }

      // A fallen bike is straightened first, and mounting waits frame by frame until it reports
      // upright.
      if(tmpVeh.linkToController.GetFall())
      {
         tmpVeh.linkToController.AlignMoto();
         do
         {
            yield return null;
         } while(tmpVeh.linkToController.GetFall());
      }

      Quaternion rot = tmpVeh.linkToController.GetChassis().transform.rotation;
      ourQ = character.TF.rotation;
      Vector3 pos = veh.TF.position;

      // When the vehicle has queued passengers, a drop animation plays. Once 0.8 s have passed,
      // all passengers are kicked exactly once, and the loop waits for the whole clip.
      if(veh.DetailsVehicle.IsAnyInQueue())
      {
         character.Anim.CrossFadeInFixedTime(AnimHashes.Moto_Drop, 0f);
         yield return null;
         timeMD = character.Anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;
         moveToST = 0f;
         bool needKick = false;
         do
         {
            moveToST += TimeManager.TimeDeltaTime;
            if (moveToST > 0.8f && !needKick)
            {
               needKick = true;
               tmpVeh.Details.KickAllPassengers(false, false);
            }
            yield return null;
         } while(moveToST < timeMD);
      }

      bool isSeating = true;

      character.Anim.CrossFadeInFixedTime(AnimHashes.Moto_Sitting[dir, hi, li], 0f, 0);
      yield return null;

      // The state speed is made positive and non-zero before dividing. Example: a 3 s clip at
      // speed 1.5 gives timeMD = 2 s.
      float distKS = character.Anim.GetCurrentAnimatorStateInfo(0).speed;
      if(distKS == 0) distKS = 1f;
      if(distKS < 0) distKS = -distKS;

      moveToST = 0f;

      AnimatorClipInfo[] clips = character.Anim.GetCurrentAnimatorClipInfo(0);

      if(clips.Length > 0)
         timeMD = clips[0].clip.length / distKS;
      else
         timeMD = 1f;

      // The world-space phase ends once moveToST × timeToMove passes 1, that is after timeMD / 1.5
      // s (about 1.33 s for timeMD 2). Then the character is parented to the seat and the local
      // blend runs at 5 / destTime. Example: destTime = 2 − 1.34 − 0.1 = 0.56, so the blend
      // finishes in about 0.11 s.
      float timeToMove = 1.5f / timeMD;
      float timeToLocMove = 0f;
      float destTime = 0f;
      bool islocalMove = false;
      Transform handTrns = character.Anim.GetBoneTransform(HumanBodyBones.Hips);

      while(isSeating)
      {
         moveToST += TimeManager.TimeDeltaTime;

         if(!islocalMove && moveToST * timeToMove > 1f)
         {
            islocalMove = true;
            character.TF.parent = seatNumber == 0 ? md.SeatF : md.SeatR;
            character.TF.localRotation = TransEx.RotZero;
            ourPos = character.TF.localPosition;
            seatPos = handTrns.localPosition * -1f;
            destTime = timeMD - moveToST - 0.1f;
            timeToMove = (1f / destTime) * 5f;
         }

         if(!islocalMove)
         {
            character.TF.rotation = Quaternion.Lerp(ourQ, rot, moveToST * timeToMove);
            // The world target is recomputed each frame from the seat, the vehicle and the
            // animated hips, and Anim.Update(0) refreshes the hips for the next frame.
            seatPos = (seatNumber == 0 ? md.SeatF.position : md.SeatR.position) + veh.TF.position - handTrns.position;
            character.TF.position = Vector3.Lerp(ourPos, seatPos, moveToST * timeToMove);

            character.Anim.Update(0f);
         }
         else
         {
            timeToLocMove += TimeManager.TimeDeltaTime;
            character.TF.localPosition = Vector3.Lerp(ourPos, seatPos, timeToLocMove * timeToMove);
         }

         yield return null;

         // мотоцикл сдвинулся или персонаж упал - посадка прерывается
         if(Vector3.Distance(pos, veh.TF.position) > 0.1f || character.MoveControl.IsFallState)
         {
            character.Anim.InterruptMatchTarget(false);
            Mode = GetVehicleMode.Seat;
            BreakSeat();
            AAAAAAAAAAAAAAAAif(MotoVisualRemove.Fall, true);
            yield break;
         }

         // The loop stops 0.1 s before the clip ends.
         if(moveToST >= timeMD - 0.1f)
            isSeating = false;
      }

      // Final snap: the hips go to the seat origin, the vehicle registers the passenger after the
      // animation, and the player gets the car UI and icon back. The body stays kinematic and the
      // agent stays off while seated.
      Mode = GetVehicleMode.Seat;
      character.Anim.Update(0f);
      character.TF.localPosition = character.Anim.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1f;
      character.MoveControl.Input.DisableRotation = false;
      veh.DetailsVehicle.AddPassengerAfterAnimation(character);
      if (gameObject == Player.Info.GO)
         UIGamePanel.I.switchCarUI(true);
      SetPlayerControl(true);
   }

   /// <summary>
   /// Validity is checked again after every wait, and RestoreCharacter runs if the character or
   /// vehicle is gone. Standart plays the get-off animation facing the bike, Fall starts FallBack,
   /// and any other value teleports at once and ends.
   /// </summary>
   private IEnumerator MotoExitRoutine(Vector3 pos, VehicleInfo veh, MotoVisualRemove mvr)
   {
      if(IsInvalid(character, veh))
         yield break;

      Vector3 carPos = veh.TF.position;
      Quaternion mq = TransEx.RotZero;
      Int32 hi = 0;
      Int32 li = 1;
      int dir = 0;
      if (veh.TF.InverseTransformPoint(pos).x > 0) dir = 1;

      switch (mvr)
      {
         case MotoVisualRemove.Standart:
            character.Anim.CrossFadeInFixedTime(AnimHashes.Moto_Sitting[dir, hi, li], 0f, 0);
            // Only the yaw of the direction from the exit point toward the bike is kept.
            mq = Quaternion.Euler(0, Quaternion.LookRotation(carPos - pos).eulerAngles.y, 0);
            break;
         case MotoVisualRemove.Fall:
            character.MoveControl.SetFallState(CharacterFallState.FallBack);
            break;
         default:
            AAAAAAAAAAAAAAAAAAAAAon(pos, TransEx.RotZero);
            character.CLD.isTrigger = false;
            character.AI.Agent.enabled = true;
            yield break;
      }

      character.MoveControl.Input.DisableRotation = true;
      yield return null;

      if(IsInvalid(character, veh))
      {
         RestoreCharacter(character);
         yield break;
      }
      // StandUpProcess has no setter case, so this only removes SeatProcess handlers if they are
      // present.
      Mode = GetVehicleMode.StandUpProcess;
      SetPlayerControl(false);

      if(character != null && character.Anim != null)
      {
         try
         {
            // Moves the root onto the exit position and rotation between 0.3 and 0.8 of the
            // state's normalized time. An exception is reported to analytics and the routine
            // carries on.
            character.Anim.MatchTarget(pos, mq, AvatarTarget.Root,
                                       new MatchTargetWeightMask(Vector3.one, 1f), 0.3f, 0.8f);
         }
         catch
         {
            UserAnalytics.SendEvent("Exception: MatchTarget");
         }
      }

      float animSpeed = character.Anim.GetCurrentAnimatorStateInfo(0).speed;
      if(animSpeed == 0) animSpeed = 1f;
      if(animSpeed < 0) animSpeed = -animSpeed;
      AnimatorClipInfo[] clips = character.Anim.GetCurrentAnimatorClipInfo(0);
      float clipTime = (clips.Length > 0 ? clips[0].clip.length : 1f) / animSpeed;

      // Standart waits frame by frame so a bike shift over 0.1 units can restart the exit as Fall
      // in a new coroutine, which replaces motoVisCor. Fall simply waits for the clip.
      if(mvr == MotoVisualRemove.Standart)
      {
         float waitTime = clipTime;
         do
         {
            waitTime -= TimeManager.TimeDeltaTime;
            if(IsInvalid(character, veh))
            {
               RestoreCharacter(character);
               yield break;
            }
            // мотоцикл сдвинулся - персонаж падает
            if((carPos - veh.TF.position).magnitude > 0.1f)
            {
               character.Anim.InterruptMatchTarget(false);
               AAAAAAAAAAAAAAAAAAAAAok(pos, veh, MotoVisualRemove.Fall);
               yield break;
            }
            yield return null;
         } while(waitTime > 0f);
      }
      else
         yield return new WaitForSeconds(clipTime);

      if(IsInvalid(character, veh))
      {
         RestoreCharacter(character);
         yield break;
      }

      // After a normal dismount, physics, collisions, the agent and control come back, detection
      // restarts, and the rotation is levelled to yaw only.
      if(mvr == MotoVisualRemove.Standart)
      {
         character.RB.isKinematic = false;
         Mode = GetVehicleMode.Detect;
         character.MoveControl.Input.DisableRotation = false;
         character.TF.rotation = Quaternion.Euler(0, character.TF.rotation.eulerAngles.y, 0);
         SetPlayerControl(true);
         character.CLD.isTrigger = false;
         character.AI.Agent.enabled = true;
         yield break;
      }

      yield return new WaitForSeconds(UnityEngine.Random.Range(MinGetUpDelay, MaxGetUpDelay));

      RestoreCharacter(character);

      if (character != null && character.gameObject != null)
         character.TF.rotation = Quaternion.Euler(0, character.TF.rotation.eulerAngles.y, 0);
   }

   /// <summary>
   /// Unity's overloaded == makes destroyed objects compare equal to null, so these checks also
   /// catch destroyed components.
   /// </summary>
   private bool IsInvalid(CharacterInfo info, VehicleInfo vehicle)
   {
      bool invalid = info == null || info.gameObject == null || vehicle == null || vehicle.gameObject == null;
      return invalid;
   }

   /// <summary>
   /// Collisions, physics and rotation are restored only for a living character; the agent and the
   /// player icon are restored either way.
   /// </summary>
   private void RestoreCharacter(CharacterInfo info)
   {
      if(info != null && info.gameObject != null)
      {
         if(info.LifeControl.Lived)
         {
            info.MoveControl.Input.DisableRotation = false;
            info.CLD.isTrigger = false;
            info.RB.isKinematic = false;
         }

         info.AI.Agent.enabled = true;
         SetPlayerControl(true);
      }
   }

   /// <summary>
   /// Undoes the motorcycle-seat side effects and stops the running coroutine; Mode, inVehicle and
   /// the vehicle fields are not changed.
   /// </summary>
   public void AAAAAAAAAAAAAAAAAAAAAol()
   {
      character.CLD.isTrigger = false;
      character.AI.Agent.enabled = true;
      character.MoveControl.Input.DisableRotation = false;
      character.RB.isKinematic = false;
      if(character.Anim.isMatchingTarget)
         character.Anim.InterruptMatchTarget(false);
      if(motoVisCor != null)
      {
         StopCoroutine(motoVisCor);
         motoVisCor = null;
      }
   }

   /// <summary>
   /// Only the player's own object changes the vehicle icon; for anyone else this does nothing.
   /// </summary>
   private void SetPlayerControl(bool value)
   {
      if(gameObject == Player.Info.GO)
         PlayerController.I.VehicleControl.SetVehicleIcon(value);
   }

   /// <summary>
   /// Teleports and resets the body and control as a finished dismount would, then switches to
   /// Detect.
   /// </summary>
   public void AAAAAAAAAAAAAAAAAAAAAon(Vector3 position, Quaternion rotation)
   {
      character.TF.position = position;
      character.TF.rotation = rotation;
      if(character.Anim.isMatchingTarget)
         character.Anim.InterruptMatchTarget(false);
      character.MoveControl.Input.DisableRotation = false;
      character.CLD.isTrigger = false;
      character.RB.isKinematic = false;
      character.AI.Agent.enabled = true;
      Mode = GetVehicleMode.Detect;
      character.MoveControl.OnAnimEnd(5);
   }

   /// <summary>
   /// Subscribed to both the character's and the target vehicle's death during a walk; either one
   /// stops the motorcycle coroutine and breaks the seat. motoVisCor is not cleared here.
   /// </summary>
   private void OnSeatDeath(GameObject deadObject)
   {
      if(motoVisCor != null)
         StopCoroutine(motoVisCor);
      if(character.Anim.isMatchingTarget)
         character.Anim.InterruptMatchTarget(false);
      character.IK.Local.Active(false);
      character.MoveControl.Input.DisableRotation = false;
      BreakSeat();
   }

   /// <summary>
   /// Mode goes to None first, which removes the walk handlers and stops Update. Then a pending
   /// crash-return triggers the NPC controller once, and finally BrakeSeat is raised.
   /// </summary>
   private void BreakSeat()
   {
      Mode = GetVehicleMode.None;
      if(crashReturnInVeh)
      {
         crashReturnInVeh = false;
         NPC_HumanAI_Controller nhaic = gameObject.GetComponent<NPC_HumanAI_Controller>();
         if(nhaic != null)
            nhaic.AAAAAAAAAAAAAAAAAAAAbbr();
      }
      if(BrakeSeat != null)
         BrakeSeat();
   }

   /// <summary>
   /// After a successful seat this still changes Mode from Seat to None. Because inVehicle is then
   /// true, the vehicle icon is left as it is and only Update is turned off.
   /// </summary>
   private void OnEntranceReached()
   {
      SeatInVehicle(false);
      Mode = GetVehicleMode.None;
   }

   private void OnDestroy()
   {
      StopAllCoroutines();
      // Only during a walk is a handler attached to another object, the vehicle, so only that one
      // is removed here.
      if(currentMode == GetVehicleMode.SeatProcess && targetVehicle != null)
         targetVehicle.LifeControlVehicle.OnDeath -= OnSeatDeath;
   }

   /// <summary>
   /// Needs entrance and targetVehicle to be set. Arrival leads to OnEntranceReached; a stop,
   /// deactivation or fall leads to BreakSeat. A checkTimer of 1 delays the first distance check by
   /// about a second.
   /// </summary>
   private void SubscribeSeatProcess()
   {
      enabled = true;
      character.AI.SetTarget(entrance);
      checkTimer = 1f;
      character.AI.WasReachedTarget += OnEntranceReached;
      character.AI.WasStopped += BreakSeat;
      character.AI.WasDeactive += BreakSeat;
      character.MoveControl.WasFall += BreakSeat;
      character.LifeControl.OnDeath += OnSeatDeath;
      targetVehicle.LifeControlVehicle.OnDeath += OnSeatDeath;
   }

   private void UnsubscribeSeatProcess()
   {
      enabled = false;
      character.AI.WasReachedTarget -= OnEntranceReached;
      character.AI.WasStopped -= BreakSeat;
      character.AI.WasDeactive -= BreakSeat;
      character.MoveControl.WasFall -= BreakSeat;
      character.LifeControl.OnDeath -= OnSeatDeath;
      // The target may already be destroyed, in which case there is nothing to remove.
      if(targetVehicle != null)
      {
         targetVehicle.LifeControlVehicle.OnDeath -= OnSeatDeath;
      }

      if(character.AI.isActiveAndEnabled)
         character.AI.Stop();
   }

   /// <summary>
   /// Событие убийства пассажира в машине
   /// </summary>
   private void OnCharacterDeath(GameObject deadObject)
   {
      if(motoVisCor != null)
         StopCoroutine(motoVisCor);
      if(character.Anim.isMatchingTarget)
         character.Anim.InterruptMatchTarget(false);
      character.IK.Local.Active(false);
      character.MoveControl.Input.DisableRotation = false;
      if(currentVehicle != null)
      {
         switch(currentVehicle.VehicleType)
         {
            case CategoryVehicle.MOTORCYCLE:
               if(inVehicle)
               {
                  if(currentVehicle.DetailsVehicle.KillTheDriver(gameObject))
                     currentVehicle.GetComponent<VehicleDetails>().KickAllPassengers(false, false);
                  else AAAAAAAAAAAAAAAAif(MotoVisualRemove.Fall);
               }

               return;
         }
      }
      BreakSeat();
      AAAAAAAAAAAAAAAAif(MotoVisualRemove.Force, true);
   }

   #endregion
}
