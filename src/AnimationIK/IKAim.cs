/*
 * Turns a humanoid's spine and chest so that AimTransform's forward (+Z) axis points at AimTarget.
 * AddIKElement caches the two bones from the Animator. Each IKUpdate then runs three passes: in
 * each, the spine takes half of the remaining turn and the chest takes the rest, with the
 * direction measured again after each bone moves. IKPositionWeight blends the solved rotations
 * back toward the pose held before the call.
 */
using UnityEngine;
using System;

namespace AnimationIK {
	[Serializable]
	public class IKAim : IWrapperIK
	{
		/// <summary>
		/// Read by callers through GetTypeUpdate; defaults to LateUpdate.
		/// </summary>
		[SerializeField]
		private TypeUpdate typeUpdate = TypeUpdate.LateUpdate;

		public Transform AimTransform;

		public Transform AimTarget;

		[NonSerialized]
		private Transform spine;
		[NonSerialized]
		private Transform chest;

		/// <summary>
		/// 0 or less skips the solve, 1 keeps the full result, and values in between are blended
		/// after the passes.
		/// </summary>
		[Range(0f, 1f)]
		public float IKPositionWeight = 1f;

		public TypeUpdate GetTypeUpdate { get { return typeUpdate; } }

		/// <summary>
		/// Always true; nothing in this class tracks progress.
		/// </summary>
		public bool IsEndMove { get { return true; } }
	
		/// <summary>
		/// Must run before IKUpdate. Spine and chest are not serialized and stay null until they
		/// are set here.
		/// </summary>
		public void AddIKElement(Animator anim) {
			spine = anim.GetBoneTransform(HumanBodyBones.Spine);
			chest = anim.GetBoneTransform(HumanBodyBones.Chest);
		}

		public void Reset () {
		}

		public void IKUpdate () {
			if(IKPositionWeight <= 0) return;
		
			if(AimTarget == null || AimTransform == null) return;

			Vector3 forward;
			Vector3 diff;

			Quaternion r;
			Quaternion q;
			Quaternion result;

			Vector3 targetPos = AimTarget.position;

			// World rotations before solving, kept for the weight blend at the end.
			Quaternion spineStart = spine.rotation;
			Quaternion chestStart = chest.rotation;

			// Repeated three times because each bone turn can also move AimTransform, so the
			// direction has to be measured again on every pass.
			for(int i = 0; i < 3; ++i) {
				diff = AimTransform.position;
				diff.x = targetPos.x - diff.x;
				diff.y = targetPos.y - diff.y;
				diff.z = targetPos.z - diff.z;

				q = AimTransform.rotation;
				// AimTransform.rotation applied to (0,0,1), written out as (2(xz+wy), 2(yz−wx),
				// 1−2(x²+y²)); the identity rotation gives (0,0,1).
				forward.x = q.x * (q.z + q.z) + q.w * (q.y + q.y);
				forward.y = q.y * (q.z + q.z) - q.w * (q.x + q.x);
				forward.z = 1f - (q.x * (q.x + q.x) + q.y * (q.y + q.y));

				result = Quaternion.FromToRotation(forward, diff);

				q = spine.rotation;
				// The spine takes only half of the world-space turn, leaving the rest to the
				// chest.
				result = Quaternion.Slerp(Quaternion.identity, result, 0.5f);
				// Hamilton product result * q, so the correction is applied in world space on top
				// of the spine's current rotation.
				r.x = (result.w * q.x + result.x * q.w + result.y * q.z - result.z * q.y);
				r.y = (result.w * q.y + result.y * q.w + result.z * q.x - result.x * q.z);
				r.z = (result.w * q.z + result.z * q.w + result.x * q.y - result.y * q.x);
				r.w = (result.w * q.w - result.x * q.x - result.y * q.y - result.z * q.z);

				spine.rotation = r;

				// Measured again because turning the spine can move and turn AimTransform when it
				// sits below the spine.
				diff = AimTransform.position;
				diff.x = targetPos.x - diff.x;
				diff.y = targetPos.y - diff.y;
				diff.z = targetPos.z - diff.z;

				q = AimTransform.rotation;
				forward.x = q.x * (q.z + q.z) + q.w * (q.y + q.y);
				forward.y = q.y * (q.z + q.z) - q.w * (q.x + q.x);
				forward.z = 1f - (q.x * (q.x + q.x) + q.y * (q.y + q.y));

				// The chest takes the full remaining turn, applied the same way as for the spine.
				result = Quaternion.FromToRotation(forward, diff);

				q = chest.rotation;
				r.x = (result.w * q.x + result.x * q.w + result.y * q.z - result.z * q.y);
				r.y = (result.w * q.y + result.y * q.w + result.z * q.x - result.x * q.z);
				r.z = (result.w * q.z + result.z * q.w + result.x * q.y - result.y * q.x);
				r.w = (result.w * q.w - result.x * q.x - result.y * q.y - result.z * q.z);

				chest.rotation = r;
			}

			if(IKPositionWeight < 1f) {
				// Read before the spine is blended, because changing the spine can move the chest
				// in world space.
				Quaternion chestEnd = chest.rotation;
				spine.rotation = Quaternion.Slerp(spineStart, spine.rotation, IKPositionWeight);
				chest.rotation = Quaternion.Slerp(chestStart, chestEnd, IKPositionWeight);
			}
		}
	}
}
