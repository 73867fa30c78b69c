/*
 * Copies ragdoll collision setup from one humanoid rig to another. CopyBoxCollider finds each
 * listed bone through the Animator under From and the one under To. It gives the To bone the
 * source bone's layer, its CharacterLimb value and its box, sphere and capsule collider shapes,
 * adding any missing components and overwriting existing ones. RagdollBones chooses between the
 * fixed RagdollBonesToSyncArr and the editable BonesToCheck. When CheckBonesAvabiality is set, a
 * first pass logs each bone that the source has and the target lacks.
 */
using UnityEngine;

public class ColliderXerox : MonoBehaviour
{
    public HumanBodyBones[] BonesToCheck;

    public GameObject From;
    public GameObject To;
    public bool CheckBonesAvabiality;
    public bool RagdollBones;

    Animator fromAnimator;
    Animator toAnimator;
    Animator spareAnimator;

    void Start()
    {
        fromAnimator = From.GetComponentInChildren<Animator>();
        toAnimator = To.GetComponentInChildren<Animator>();
        spareAnimator = new Animator();
    }

    public void CopyBoxCollider()
    {
        // Calling Start here fills the animator references even when Start has not run.
        Start();
        HumanBodyBones[] bones;
        if (RagdollBones)
        {
            bones = RagdollBonesToSyncArr;
        }
        else
        {
            bones = BonesToCheck;
        }


        // This check pass only logs; it does not stop the copy loop below.
        if (CheckBonesAvabiality)
        {
            foreach (HumanBodyBones bone in bones)
            {
                Transform First = fromAnimator.GetBoneTransform(bone);
                if (First != null)
                {
                    Transform Second = toAnimator.GetBoneTransform(bone);
                    if (Second == null)
                    {
                        Debug.LogError("В " + To.name + " нет кости " + bone.ToString());
                    }
                }
            }
        }

        foreach (HumanBodyBones bone in bones)
        {
            Debug.Log(bone);
            Transform OriginalBone = fromAnimator.GetBoneTransform(bone);
            // Bones absent from the source rig are skipped.
            if (OriginalBone != null)
            {
                GameObject NewBone = (toAnimator.GetBoneTransform(bone).gameObject);
                CharacterLimb _ol = OriginalBone.GetComponent<CharacterLimb>();
                // The layer is copied whether or not the bone has any collider or limb component.
                NewBone.layer = OriginalBone.gameObject.layer;

                // Only the Limb value of CharacterLimb is carried over.
                if (_ol != null)
                {
                    CharacterLimb NowCollider = NewBone.GetComponent<CharacterLimb>();
                    if (NowCollider == null)
                        NowCollider = NewBone.AddComponent<CharacterLimb>();

                    NowCollider.Limb = _ol.Limb;
                }


                // Each collider type is handled separately, so a bone with several kinds gets each
                // of them. Only the first component of each type is read and written, and only its
                // shape fields are copied.
                BoxCollider OriginalBoxCollider = OriginalBone.GetComponent<BoxCollider>();
                if (OriginalBoxCollider != null)
                {
                    BoxCollider NowCollider = NewBone.GetComponent<BoxCollider>();
                    if (NowCollider == null)
                        NowCollider = NewBone.AddComponent<BoxCollider>();

                    NowCollider.center = OriginalBoxCollider.center;
                    NowCollider.size = OriginalBoxCollider.size;
                }

                SphereCollider OriginalSphereCollider = OriginalBone.GetComponent<SphereCollider>();
                if (OriginalSphereCollider != null)
                {
                    SphereCollider NowCollider = NewBone.GetComponent<SphereCollider>();
                    if (NowCollider == null)
                        NowCollider = NewBone.AddComponent<SphereCollider>();

                    NowCollider.center = OriginalSphereCollider.center;
                    NowCollider.radius = OriginalSphereCollider.radius;
                }

                CapsuleCollider OriginalCapsuleCollider = OriginalBone.GetComponent<CapsuleCollider>();
                if (OriginalCapsuleCollider != null)
                {
                    CapsuleCollider NowCollider = NewBone.GetComponent<CapsuleCollider>();
                    if (NowCollider == null)
                        NowCollider = NewBone.AddComponent<CapsuleCollider>();

                    NowCollider.center = OriginalCapsuleCollider.center;
                    NowCollider.radius = OriginalCapsuleCollider.radius;
                    NowCollider.height = OriginalCapsuleCollider.height;
                    // The capsule axis is copied as well, so a capsule keeps its orientation along
                    // the bone.
                    NowCollider.direction = OriginalCapsuleCollider.direction;
                }
            }
        }
    }

    /// <summary>
    /// The default ragdoll set holds eleven bones: hips, chest, head, and the upper and lower
    /// segment of each arm and each leg.
    /// </summary>
    private HumanBodyBones[] RagdollBonesToSyncArr = {
        HumanBodyBones.Hips,
        HumanBodyBones.Chest, HumanBodyBones.Head,
        HumanBodyBones.LeftUpperArm, HumanBodyBones.LeftLowerArm,
        HumanBodyBones.RightUpperArm,  HumanBodyBones.RightLowerArm,
        HumanBodyBones.LeftUpperLeg, HumanBodyBones.LeftLowerLeg,
        HumanBodyBones.RightUpperLeg, HumanBodyBones.RightLowerLeg,
    };

}
