/*
 * Sets up an NPC from inspector choices. NPC_AI_CreateAI adds the controller, walker, sound, audio
 * and debug components for a human townsperson; for other human occupations it logs an error and
 * destroys AI_Object. At runtime Start broadcasts the chosen life form, occupation and behaviour
 * through NPC_AI_EventSetDefault. Each enable registers the character's skinned mesh with the
 * player crosshair.
 */
using UnityEngine;

public class NPC_AI_Main : MonoBehaviour {
    // Main Button
    public bool AI_Created;
    public GameObject AI_Object;

    [HideInInspector]
    public bool npc_Alive;

    public NPC_AI_MLifeForm npc_AI_LifeForm;
    public NPC_AI_MGender npc_AI_Gender;
    public NPC_AI_MVoiceSelector npc_AI_VoiceSelect;
    public NPC_AI_MOccupation npc_AI_Occupation;
    public NPC_AI_MBehavior npc_AI_Behavior;

    public bool npc_AI_RandomBehaviorOnStart;
    public bool npc_AI_RandomVoiceOnStart;

    [HideInInspector]
    public AudioSource npc_AudioSource;

    #region Event
    /// <summary>
    /// Raised once in Start, so handlers added after Start never receive it.
    /// </summary>
    public event System.Action<NPC_AI_MLifeForm, NPC_AI_MOccupation, NPC_AI_MBehavior> NPC_AI_EventSetDefault;
    #endregion

    // ScriptLink
    #region Script ItsButtonCreateAI
    /// <summary>
    /// Create NPC AI And Add Script
    /// </summary>
    public void NPC_AI_CreateAI() {
        // An existing AI must be removed before another can be created.
        if (AI_Created == false) {
            NPC_AI_MethodCreateAI();
        }
        else if (AI_Created == true) {
            Debug.Log("Cant Create: Delete current first");
        }
    }

    private void NPC_AI_MethodCreateAI() {
        // Only Other and Human are handled; any other life form does nothing.
        switch (npc_AI_LifeForm) {
            case NPC_AI_MLifeForm.Other: {
                    Debug.Log("ERROR NOT CREATED");
                    break;
                }
            case NPC_AI_MLifeForm.Human: {
                    NPC_AI_Method_HumanAI();
                    break;
                }
        }
    }

    private void NPC_AI_Method_HumanAI() {
        // The shared component set is added before the occupation switch runs.
        if (npc_AI_Occupation == NPC_AI_MOccupation.Townspeople) {
            gameObject.AddComponent<NPC_HumanAI_Controller>();
            gameObject.AddComponent<WalkerController>();
            gameObject.AddComponent<CharacterSoundControl>();
            npc_AudioSource = gameObject.AddComponent<AudioSource>();
            gameObject.AddComponent<AI_Debug>();

            npc_AudioSource.playOnAwake = false;
            npc_AudioSource.volume = 0.7f;
            // Fully 3D sound, not started on awake, at 0.7 volume.
            npc_AudioSource.spatialBlend = 1;
        }

        switch (npc_AI_Occupation) {
            case NPC_AI_MOccupation.ItsEmpty: {
                    Debug.Log("ERROR NOT CREATED");
                    AI_Created = false;
                    // Failed occupations destroy AI_Object immediately, which also works outside
                    // play mode, and keep AI_Created false.
                    DestroyImmediate(AI_Object);
                    break;
                }
            case NPC_AI_MOccupation.Bandit: {
                    Debug.Log("ERROR NOT CREATED");
                    DestroyImmediate(AI_Object);
                    AI_Created = false;
                    break;
                }
            case NPC_AI_MOccupation.Cop: {
                    Debug.Log("ERROR NOT CREATED");
                    DestroyImmediate(AI_Object);
                    AI_Created = false;
                    break;
                }
            case NPC_AI_MOccupation.Townspeople: {
                    gameObject.AddComponent<NPC_HumanAI_Townspeople>();
                    Debug.Log("AI successfully created");
                    AI_Created = true;
                    break;
                }
        }
    }
    #endregion

    private void Start() {
        // The null check skips raising when nothing has subscribed.
        if (NPC_AI_EventSetDefault != null) {
            NPC_AI_EventSetDefault(npc_AI_LifeForm,
                                   npc_AI_Occupation,
                                   npc_AI_Behavior);
        }
    }

    #region Awake/Active Region (Register NPC in CrossHairs) Access both sides
    SkinnedMeshRenderer _cachedSkin; // for PlayerCrosshair
    private void Awake() {
        // Includes inactive children and keeps the first renderer found.
        _cachedSkin = GetComponentInChildren<SkinnedMeshRenderer>(true);
    }

    /// <summary>
    /// Awake runs before OnEnable, so the cache is set. Registration repeats on every enable and is
    /// skipped if the crosshair singleton does not exist yet.
    /// </summary>
    private void OnEnable() {
        if (PlayerCrosshair.Instance != null && _cachedSkin != null) {
            PlayerCrosshair.Instance.Ins_ADD_MESH(_cachedSkin);
        }
    }
    #endregion
}
