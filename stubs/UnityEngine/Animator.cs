// Stand-in for the Unity engine: Animator (parameters, layer weights and current states are kept; nothing is animated).
// Bones do not move. The clips are blank, so root motion is what a test gives (SetRootMotion), else zero.
// Each frame, after Update, the states' time advances and OnAnimatorIK(0) is sent to the object's enabled scripts.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly List<Animator> all = new List<Animator>();
        private static readonly System.Action stepHook = StepAll;
        private static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();
        private static uint[] s_CrcTable;

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private bool m_ApplyRootMotion;
        [SerializeField] private AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;

        // The clips' root motion per second in the animator's local space, given by a test.
        private Vector3 m_RootMotion;

        // Parameters by name hash (bools and triggers as 0/1), in the order they became known.
        private readonly Dictionary<int, float> m_Params = new Dictionary<int, float>();
        private readonly List<int> m_ParamOrder = new List<int>();
        private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();

        // IK and look-at values, kept only.
        private readonly Vector3[] m_IKPosition = new Vector3[4];
        private readonly Quaternion[] m_IKRotation = new Quaternion[4];
        private readonly float[] m_IKPositionWeight = new float[4];
        private readonly float[] m_IKRotationWeight = new float[4];
        private readonly Vector3[] m_IKHintPosition = new Vector3[4];
        private readonly float[] m_IKHintPositionWeight = new float[4];
        private Vector3 m_LookAtPosition;
        private readonly float[] m_LookAtWeights = new float[5];

        // Target matching: the root is pulled onto the target while the current state goes from
        // the start to the target normalized time.
        private bool m_Matching;
        private Vector3 m_MatchPosition;
        private Quaternion m_MatchRotation;
        private MatchTargetWeightMask m_MatchMask;
        private float m_MatchStart;
        private float m_MatchEnd;
        private float m_MatchDone;

        private sealed class LayerState
        {
            public int hash;
            public float time;
            public AnimationClip clip;
        }

        // Scene animators join the per-frame pass when first awakened.
        internal override void EngineAwake()
        {
            all.Add(this);
            if (!EngineLoop.AfterUpdate.Contains(stepHook))
                EngineLoop.AfterUpdate.Add(stepHook);
        }

        // CRC-32 of the UTF-8 text: the same hash for the same string, in every run.
        public static int StringToHash(string name)
        {
            if (name == null)
                name = "";
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            s_HashNames[hash] = name;
            return hash;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                // A new controller starts from its defaults, as in Unity.
                m_Controller = value;
                m_Params.Clear();
                m_ParamOrder.Clear();
                m_Layers.Clear();
                m_Matching = false;
            }
        }

        /// <summary>
        /// Only stored: nothing in this stub moves the transform by root motion, whereas Unity
        /// applies it each frame while this is on and no OnAnimatorMove handler takes it over.
        /// </summary>
        public bool applyRootMotion
        {
            get { return m_ApplyRootMotion; }
            set { m_ApplyRootMotion = value; }
        }

        public AnimatorCullingMode cullingMode
        {
            get { return m_CullingMode; }
            set { m_CullingMode = value; }
        }

        // Stand-in hook: the root motion per second, in the animator's local space, that the blank clips lack.
        public void SetRootMotion(Vector3 localPerSecond)
        {
            m_RootMotion = localPerSecond;
        }

        // This frame's root motion: the given motion turned by the object's rotation, over deltaTime.
        public Vector3 deltaPosition
        {
            get { return transform.rotation * m_RootMotion * Time.deltaTime; }
        }

        public Quaternion deltaRotation
        {
            // Fixed at identity because the clips carry no root rotation, whereas in Unity it
            // holds the frame's rotation from root motion.
            get { return Quaternion.identity; }
        }

        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        public bool isMatchingTarget
        {
            get { return m_Matching; }
        }

        // The parameters set so far (named when the name went through StringToHash).
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                // Unity lists every parameter the controller defines, with its type, even ones
                // never set; here only parameters written so far appear, and a name is blank if it
                // never went through StringToHash.
                AnimatorControllerParameter[] result = new AnimatorControllerParameter[m_ParamOrder.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    int hash = m_ParamOrder[i];
                    string name;
                    s_HashNames.TryGetValue(hash, out name);
                    result[i] = new AnimatorControllerParameter(name ?? "", hash);
                }
                return result;
            }
        }

        // ---- Parameters ----

        public bool GetBool(string name) { return GetParam(StringToHash(name)) != 0f; }
        public bool GetBool(int id) { return GetParam(id) != 0f; }
        public void SetBool(string name, bool value) { SetParam(StringToHash(name), value ? 1f : 0f); }
        public void SetBool(int id, bool value) { SetParam(id, value ? 1f : 0f); }
        /// <summary>
        /// The trigger stays at 1 until it is set again, since no transition consumes it as one
        /// would in Unity.
        /// </summary>
        public void SetTrigger(int id) { SetParam(id, 1f); }
        public void SetInteger(int id, int value) { SetParam(id, value); }
        public void SetFloat(string name, float value) { SetParam(StringToHash(name), value); }
        public void SetFloat(int id, float value) { SetParam(id, value); }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            SetFloat(StringToHash(name), value, dampTime, deltaTime);
        }

        // Moves toward the value, the nearer the larger deltaTime is against dampTime.
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f)
            {
                SetParam(id, value);
                return;
            }
            float current = GetParam(id);
            float k = deltaTime / (dampTime + deltaTime);
            SetParam(id, current + (value - current) * Mathf.Clamp01(k));
        }

        private float GetParam(int id)
        {
            float value;
            return m_Params.TryGetValue(id, out value) ? value : 0f;
        }

        private void SetParam(int id, float value)
        {
            // An unknown id is added as a new parameter, whereas Unity logs a warning that the
            // parameter does not exist and leaves it unset.
            if (!m_Params.ContainsKey(id))
                m_ParamOrder.Add(id);
            m_Params[id] = value;
        }

        // ---- Layers ----

        // Layer 0 weighs 1, the others 0 until set.
        public float GetLayerWeight(int layerIndex)
        {
            float w;
            if (m_LayerWeights.TryGetValue(layerIndex, out w))
                return w;
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            m_LayerWeights[layerIndex] = weight;
        }

        // ---- States: any state name or hash is accepted and becomes current at once (no transition) ----

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            EnterState(ShortHash(stateName), layer, NormalizedToSeconds(normalizedTimeOffset));
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            EnterState(stateHashName, layer, NormalizedToSeconds(normalizedTimeOffset));
        }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration)
        {
            EnterState(stateHashName, -1, 0f);
        }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer)
        {
            EnterState(stateHashName, layer, 0f);
        }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
        {
            EnterState(stateHashName, layer, fixedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
        {
            EnterState(ShortHash(stateName), layer, fixedTimeOffset);
        }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            EnterState(ShortHash(stateName), layer, fixedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState s;
            // The reported speed is always 1, whereas Unity gives the playing state's speed.
            if (!m_Layers.TryGetValue(layerIndex, out s))
                return new AnimatorStateInfo(0, 0f, 1f);
            return new AnimatorStateInfo(s.hash, s.time / s.clip.length, 1f);
        }

        // Transitions are instant, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        // One placeholder clip (one second long, named after the state) for a current state.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            LayerState s;
            if (!m_Layers.TryGetValue(layerIndex, out s))
                return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo(s.clip) };
        }

        // Advances the states by deltaTime seconds.
        public void Update(float deltaTime)
        {
            foreach (LayerState s in m_Layers.Values)
                s.time += deltaTime;
            StepMatchTarget();
        }

        private void EnterState(int hash, int layer, float seconds)
        {
            // A negative layer is read as layer 0, whereas in Unity it plays the first state with
            // that name or hash on any layer.
            if (layer < 0)
                layer = 0;
            string name;
            s_HashNames.TryGetValue(hash, out name);
            AnimationClip clip = new AnimationClip();
            clip.name = name ?? hash.ToString();
            m_Layers[layer] = new LayerState { hash = hash, time = Mathf.Max(0f, seconds), clip = clip };
        }

        // "Layer.State" and "State" both name the state State.
        private static int ShortHash(string stateName)
        {
            if (stateName == null)
                return StringToHash("");
            int dot = stateName.LastIndexOf('.');
            return StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName);
        }

        // States last one second, so a normalized offset is that many seconds.
        private static float NormalizedToSeconds(float normalizedTimeOffset)
        {
            return float.IsInfinity(normalizedTimeOffset) || float.IsNaN(normalizedTimeOffset) ? 0f : normalizedTimeOffset;
        }

        // ---- Target matching ----

        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
        {
            // The body part is ignored and the root is always moved, whereas Unity matches the
            // chosen body part to the target.
            m_Matching = true;
            m_MatchPosition = matchPosition;
            m_MatchRotation = matchRotation;
            m_MatchMask = weightMask;
            m_MatchStart = startNormalizedTime;
            m_MatchEnd = targetNormalizedTime;
            m_MatchDone = 0f;
        }

        public void InterruptMatchTarget(bool completeMatch)
        {
            if (m_Matching && completeMatch)
                PullToTarget(1f);
            m_Matching = false;
        }

        private void StepMatchTarget()
        {
            if (!m_Matching)
                return;
            float t = GetCurrentAnimatorStateInfo(0).normalizedTime;
            if (t < m_MatchStart)
                return;
            float done = m_MatchEnd > m_MatchStart ? Mathf.Clamp01((t - m_MatchStart) / (m_MatchEnd - m_MatchStart)) : 1f;
            float part = done >= 1f ? 1f : (done - m_MatchDone) / (1f - m_MatchDone);
            m_MatchDone = done;
            PullToTarget(part);
            if (done >= 1f)
                m_Matching = false;
        }

        // Moves the root `part` of the way to the target, per axis weight.
        private void PullToTarget(float part)
        {
            Transform t = transform;
            Vector3 p = t.position;
            Vector3 w = m_MatchMask.positionXYZWeight * part;
            t.position = new Vector3(
                p.x + (m_MatchPosition.x - p.x) * w.x,
                p.y + (m_MatchPosition.y - p.y) * w.y,
                p.z + (m_MatchPosition.z - p.z) * w.z);
            t.rotation = Quaternion.Slerp(t.rotation, m_MatchRotation, m_MatchMask.rotationWeight * part);
        }

        // ---- Bones and IK ----

        // A descendant named after the bone ("Hips", or e.g. "mixamorig:Hips"), else null.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            // Unity takes the bone from the humanoid Avatar's mapping; this stub only matches
            // child names, so a rig whose bones are named otherwise gives null.
            return FindBone(transform, humanBoneId.ToString());
        }

        private static Transform FindBone(Transform parent, string bone)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                string n = child.name;
                if (n == bone || (n.EndsWith(bone) && !char.IsLetterOrDigit(n[n.Length - bone.Length - 1])))
                    return child;
                Transform deeper = FindBone(child, bone);
                if (deeper != null)
                    return deeper;
            }
            return null;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPosition[(int)goal & 3] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_IKRotation[(int)goal & 3] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKPositionWeight[(int)goal & 3] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_IKRotationWeight[(int)goal & 3] = value; }
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { m_IKHintPosition[(int)hint & 3] = hintPosition; }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { m_IKHintPositionWeight[(int)hint & 3] = value; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { m_LookAtPosition = lookAtPosition; }

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
            m_LookAtWeights[0] = weight;
            m_LookAtWeights[1] = bodyWeight;
            m_LookAtWeights[2] = headWeight;
            m_LookAtWeights[3] = eyesWeight;
            m_LookAtWeights[4] = clampWeight;
        }

        // ---- The per-frame pass (EngineLoop.AfterUpdate) ----

        private static void StepAll()
        {
            float dt = Time.deltaTime;
            for (int i = 0; i < all.Count; i++)
            {
                Animator a = all[i];
                if (a == null)
                {
                    all.RemoveAt(i);
                    i--;
                    continue;
                }
                if (!a.enabled || !LiveObjects.IsLive(a))
                    continue;
                a.Update(dt);
                // Sent every frame, for layer 0 only, whether or not that layer has IK Pass on;
                // Unity calls OnAnimatorIK only for layers with IK Pass enabled.
                a.SendAnimatorIK(0);
            }
        }

        // OnAnimatorIK(layerIndex) to the enabled scripts on this object.
        private void SendAnimatorIK(int layerIndex)
        {
            object arg = layerIndex;
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                if (b == null || !b.isActiveAndEnabled)
                    continue;
                MethodInfo m = EngineLoop.FindMessage(b.GetType(), "OnAnimatorIK", arg, true);
                if (m != null)
                    EngineLoop.Call(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }
    }

    public struct MatchTargetWeightMask
    {
        internal Vector3 positionXYZWeight;
        internal float rotationWeight;

        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0
    }

    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }

    public enum AvatarIKHint
    {
        LeftKnee = 0,
        RightKnee = 1,
        LeftElbow = 2,
        RightElbow = 3
    }

    public enum AvatarTarget
    {
        Root = 0
    }

    public enum HumanBodyBones
    {
        Hips = 0,
        LeftUpperLeg = 1,
        RightUpperLeg = 2,
        LeftLowerLeg = 3,
        RightLowerLeg = 4,
        Spine = 7,
        Chest = 8,
        Neck = 9,
        Head = 10,
        LeftUpperArm = 13,
        RightUpperArm = 14,
        LeftLowerArm = 15,
        RightLowerArm = 16,
        LeftHand = 17,
        RightHand = 18
    }
}
