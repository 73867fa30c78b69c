/*
 * Drives Unity Animator inverse kinematics for one character from a list of registered IWrapperIK
 * components. Each component is bound to this object's Animator when added and unbound when
 * removed. Components are then ticked from OnAnimatorIK, Update or LateUpdate according to the
 * update type each one reports. A head look-at wrapper and per-limb goal/hint wrappers blend their
 * weights over time using TimeManager.TimeDeltaTime, and all of them are reset when the object is
 * disabled.
 */
using UnityEngine;

using System.Collections.Generic;

using AnimationIK;



public class IKController : MonoBehaviour
{
	#region Fields
	Animator _Anim;
	List<IWrapperIK> _Components = new List<IWrapperIK>(5);
	public UnitLookIK tl;
	public AnimationIK.IKAim AimIK;
	public LocalIK Local;
	#endregion

	/// <summary>
	/// Registers a component once, ignoring duplicates, and binds it to the cached Animator so its
	/// IKUpdate can call into it.
	/// </summary>
	public void AddIKController(IWrapperIK obj)
	{
		if (!_Components.Contains(obj)){
			obj.AddIKElement(_Anim);
			_Components.Add(obj);
		}
	}

	/// <summary>
	/// Unbinds by passing a null Animator before dropping the component from the list.
	/// </summary>
	public void RemoveIKController(IWrapperIK obj)
	{
		if (_Components.Contains(obj)){
			obj.AddIKElement(null);
			_Components.Remove(obj);
		}
	}
	
	/// <summary>
	/// _Anim must be fetched first, because CreateLocal registers the limb elements and
	/// AddIKController hands each of them _Anim.
	/// </summary>
	void Awake()
	{
		_Anim = GetComponent<Animator>();
		CreateLocal();
		AddIKController(this.tl);
		AddIKController(this.AimIK);
	}
	
	void OnDisable()
	{
		// Walks the list from the end, as the update loops do, so components run in reverse order
		// of registration.
		for (int i = _Components.Count-1; i >= 0 ; --i)
			_Components[i].Reset();
	}
	
	void OnAnimatorIK(int indLayer)
	{
		IWrapperIK iw;
		for (int i = _Components.Count - 1; i >= 0; --i)
		{
			iw = _Components[i];
			if (iw.GetTypeUpdate==TypeUpdate.OnAnimatorIK)
				iw.IKUpdate();
		}
	}

    void Update() {
        IWrapperIK iw;
        for (int i = _Components.Count - 1; i >= 0; --i) {
            iw = _Components[i];
            if (iw.GetTypeUpdate == TypeUpdate.Update)
                iw.IKUpdate();
        }
    }

    void LateUpdate()
	{
		IWrapperIK iw;
		for (int i = _Components.Count - 1; i >= 0 ; --i) {
			iw = _Components[i];
			if (iw.GetTypeUpdate==TypeUpdate.LateUpdate)
				iw.IKUpdate();
		}
	}
	
	void CreateLocal()
	{
		Local = new LocalIK(this);
	}
	
	/// <summary>
	/// Look-at wrapper: Head ramps up while LookOn is set and back down when it is cleared, and the
	/// target is dropped once Head reaches zero.
	/// </summary>
	[System.Serializable]
	public class UnitLookIK : IWrapperIK
	{
		public float Weight = 1f;
		public float Body;
		public float Head;
		public float Eyes;
		public float Clamp = 0.5f;
		
		float StepEyes;
		float StepBody;
		float StepHead;
		float StepW = 1f;
		
		bool endMove;
		
		#region Storage
		Animator animator;
		Transform PointTarget;
		TypeUpdate typeUpdate;
		#endregion
		
		#region Interfaces
		public bool LookOn;
		float speed;
		#endregion
		
		public UnitLookIK(Animator anim) {
			AddIKElement(anim);
		}

        public bool IsEndMove
		{
			get { return endMove; }
		}
		
		#region Properties
		/// <summary>
		/// Prefers a child named "AimPoint" under the given transform and falls back to the
		/// transform itself; null clears the target.
		/// </summary>
		public Transform Target
		{
			set {
				if (PointTarget!=value){
					bool isNull = (value==null);
					PointTarget = isNull ? null : value.Find("AimPoint");
					if (!isNull && PointTarget==null) PointTarget = value;
				}
			}
		}
		
		public TypeUpdate GetTypeUpdate { get { return typeUpdate; } }
		#endregion
		
		#region Public function/ methods
		/// <summary>
		/// Also resets the update type and ramp speed, so unbinding with null restores these
		/// defaults too.
		/// </summary>
		public void AddIKElement(Animator anim) {
			animator = anim;
			typeUpdate = TypeUpdate.OnAnimatorIK;
			speed = 0.2f;
		}
		
		public void IKUpdate()
		{
			if (PointTarget==null){
				if (endMove)
                    Reset();
				return;
			}
			
			if (LookOn){
				// At speed 0.2, Head climbs from 0 to 1 over a total TimeManager.TimeDeltaTime of
				// about 5.
				if (Head<1f) Head += speed*TimeManager.TimeDeltaTime;
			} else if (!LookOn) {
				if (Head>0) Head -= speed*TimeManager.TimeDeltaTime;
				else PointTarget = null;
			}

            if (PointTarget != null) {
                animator.SetLookAtWeight(Weight, Body, Head, Eyes, Clamp);
                animator.SetLookAtPosition(PointTarget.position);
            }
		}
		
		/// <summary>
		/// Clearing LookOn makes later updates lower Head and then release the target.
		/// </summary>
		public void Reset()
		{
            endMove = false;
			LookOn = false;
		}
		#endregion
		
	}
	
	/// <summary>
	/// Builds five limb elements, all updated in OnAnimatorIK, and registers them on the owning
	/// controller; Active toggles them together.
	/// </summary>
	public class LocalIK
	{
		public IKWrapperElement leftHand, leftElbow, rightHand, rightElbow, leftFoot;
		
		IKWrapperElement[] _Elements;
		
		public LocalIK(IKController ik)
		{
			rightHand   = new IKWrapperElement(TypeDefaultBone.Goal, (int)AvatarIKGoal.RightHand, TypeUpdate.OnAnimatorIK);
			rightElbow  = new IKWrapperElement(TypeDefaultBone.Hint, (int)AvatarIKHint.RightElbow, TypeUpdate.OnAnimatorIK);
			
			leftHand   = new IKWrapperElement(TypeDefaultBone.Goal, (int)AvatarIKGoal.LeftHand, TypeUpdate.OnAnimatorIK);
			leftElbow  = new IKWrapperElement(TypeDefaultBone.Hint, (int)AvatarIKHint.LeftElbow, TypeUpdate.OnAnimatorIK);

			leftFoot  = new IKWrapperElement(TypeDefaultBone.Goal, (int)AvatarIKGoal.LeftFoot, TypeUpdate.OnAnimatorIK);
			
			_Elements = new IKWrapperElement[]{rightHand, rightElbow,
											   leftHand, leftElbow, leftFoot
											  };
			for (int i = 0; i < _Elements.Length; i++)
				ik.AddIKController(_Elements[i]);
		}
		
		public void Active(bool value) {
			for (int i = 0; i < _Elements.Length; i++)
				_Elements[i].Active = value;
		}
	}
	
	public enum TypeDefaultBone { Goal, Hint }
	
	/// <summary>
	/// Blends one IK goal or hint toward a target transform, raising or lowering its weights each
	/// update until they settle.
	/// </summary>
	public class IKWrapperElement : IWrapperIK
	{
		public IKWrapperElement(TypeDefaultBone _type, int typeBone, TypeUpdate _typeUpdate, System.Action cb = null)
		{
			_IntType = typeBone;
			this._type = _type;
			_actionCallback = cb;
			_MultingBlend = 1;
			_typeU = _typeUpdate;
			forBone = new ForBone();
		}
		
		/// <summary>
		/// Для установки. Координаты ограничителя (по умолчанию Не Указаны)
		/// </summary>
		public void SetTargetPosition(Transform _target, float spdPos = -1f, float wPos = 1f)
		{
			forBone.forPos = _target;
			forBone.spdPos = spdPos; forBone.wPos = wPos;
		}
		
		/// <summary>
		/// Для установки. Координаты ограничителя (по умолчанию НЕ Указаны)
		/// </summary>
		public void SetTargetRotation(Transform _target, float spdRot = -1, float wRot = 1f)
		{
			forBone.forRot =  _target;
			forBone.spdRot = spdRot; forBone.wRot = wRot;
		}

		/// <summary>
		/// Uses the same transform for position and rotation; useTarget defaults to false, so the
		/// element stays inactive unless asked.
		/// </summary>
		public void SetTarget(Transform _target, bool useTarget = false, float speed = -1f, float weight = 1f)
		{
			forBone.forPos = _target;
			forBone.spdPos = speed; forBone.wPos = weight;

            forBone.forRot = _target;
            forBone.spdRot = speed; forBone.wRot = weight;

			Active = useTarget;
		}
		
		/// <summary>
		/// установка Делегата. Вызывает только один раз после полной достижение IK (погрешность), и после Reset при вызове IKUpdate() => Update()
		/// </summary>
		/// <param name="cb"></param>
		public void SetCallBackDelegate(System.Action cb)
		{
			_actionCallback = cb;
		}
		
		public TypeUpdate GetTypeUpdate { get { return _typeU; } }
		
		public bool IsEndMove { get { return endMove; } }
		
		public void AddIKElement(Animator anim) {
			animator = anim;
		}
		
		public void IKUpdate()
		{
			// useObj gates all work; for a goal it is cleared here once both transforms are null.
			if (!forBone.useObj)
				return;

			if (!endMove) {
				// _MultingBlend is 1 or -1, so steps rise toward the weights or fall toward zero.
				forBone.stepPos += forBone.spdPos * TimeManager.TimeDeltaTime * _MultingBlend;
				forBone.stepRot += forBone.spdRot * TimeManager.TimeDeltaTime * _MultingBlend;
				
				// A speed of zero or less counts as already finished, so with the default -1 the
				// step snaps straight to wPos (or 0 when reversing).
				bool stopMov = forBone.spdPos<=0;
				bool stopMov2 = forBone.spdRot<=0;
				if (_MultingBlend==1){
					if (!stopMov) stopMov = forBone.stepPos >= forBone.wPos;
					if (!stopMov2) stopMov2 = forBone.stepRot >= forBone.wRot;
					
					if (stopMov) forBone.stepPos = forBone.wPos;
					if (stopMov2) forBone.stepRot = forBone.wRot;

				} else {
					if (!stopMov) stopMov = forBone.stepPos <= 0;
					if (!stopMov2) stopMov2 = forBone.stepRot <= 0;
					
					if (stopMov) forBone.stepPos = 0f;
					if (stopMov2) forBone.stepRot = 0f;
				}
				
				// Example: spdPos 2, spdRot 2, wPos 1, wRot 1, delta 0.1: steps reach 1 after five
				// updates, endMove is set and the callback runs once until Reset or DirectionIK
				// clears endMove.
				if (stopMov && stopMov2) {
					endMove = true;
					if (_actionCallback!=null)
						_actionCallback.Invoke();
				}
			}
			
			// Zero is TypeDefaultBone.Goal; hints take only a position.
			if (_type == 0) {
				bool isPos = forBone.forPos!=null;
				var gl = (AvatarIKGoal)_IntType;
				
				if (isPos){
					animator.SetIKPositionWeight( gl, forBone.stepPos);
					animator.SetIKPosition( gl, forBone.forPos.position);
				}
				
				bool isRot = forBone.forRot!=null;
				if (isRot){
					animator.SetIKRotationWeight(gl, forBone.stepRot);
					animator.SetIKRotation(gl, forBone.forRot.rotation);
				}
				
				forBone.useObj = isPos||isRot;

			} else {
				forBone.useObj = forBone.forPos!=null;
				if (forBone.useObj) {
					animator.SetIKHintPositionWeight((AvatarIKHint)_IntType, forBone.stepPos);
					animator.SetIKHintPosition((AvatarIKHint)_IntType, forBone.forPos.position);
				}
			}
		}

        public bool Active
        {
			get { return forBone.useObj; }
			set { forBone.useObj = value; }
		}
		
		public bool DirectionIK
		{
			get { return (_MultingBlend==1); }
			// Setting a direction clears endMove so a new blend runs and the callback can fire
			// again.
			set { _MultingBlend = value?1:-1; endMove=false; }
		}
		
		public void Reset()
		{
			endMove = false;
			forBone.stepPos = 0f;
			forBone.stepRot = 0f;
		}
		
		int _MultingBlend = 1, _IntType;
		TypeDefaultBone _type;
		bool endMove;
		ForBone forBone;
		Animator animator;
		System.Action _actionCallback;
		TypeUpdate _typeU;
	}
	
	/// <summary>
	/// Held in a class field, so the forBone.x assignments change the stored value in place.
	/// </summary>
	public struct ForBone
	{		
		public Transform forPos;
		public Transform forRot;
		
		public float wPos, wRot;
		public float spdPos, spdRot;
		
		public float stepPos, stepRot;
		
		public bool useObj;
	}
	
}
