/*
 * Moves the player's current character between two scene points during a cutscene and reports
 * mission completion. Start turns sniper rifle control off and places the character at Target at
 * once; EndTeleport later moves it to Target2.
 */
using UnityEngine;


namespace PrilaVan
{
    public class Mission3CoolCutScene : MonoBehaviour
    {
        [SerializeField]
        private Transform Target;
        [SerializeField]
        private Transform Target2;

        [Obfuscator.Attribute.DoNotRename]
        public void Teleport()
        {
            CharacterInfo ci = PlayerController.I.PlayerTarget;
            // The object is deactivated for the position change and then reactivated, so its
            // components are disabled and re-enabled around the move.
            ci.gameObject.SetActive(false);
            ci.transform.position = Target.position;
            ci.gameObject.SetActive(true);
        }

        [Obfuscator.Attribute.DoNotRename]
        public void EndTeleport()
        {
            CharacterInfo ci = PlayerController.I.PlayerTarget;
            ci.gameObject.SetActive(false);
            ci.transform.position = Target2.position;
            ci.gameObject.SetActive(true);
        }
    
        void Start()
        {
            Weapons.SniperRifleControl.I.State = Weapons.SniperControlState.Off;
            Teleport();
        }

        [Obfuscator.Attribute.DoNotRename]
        public void Complete()
        {
            MiniKostilMissionController.I.COMPLETE_MISSION(4);
        }

    }
}
