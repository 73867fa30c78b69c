/*
 * Plays a timed list of commands on the MyCrane on the same GameObject, instead of player input.
 * Awake zeroes the time of every Drop command, syncs the crane and starts a timer for the first
 * command. Update repeats the head command's action every frame; once its timer ends, it removes
 * that command and starts the next. The component destroys itself when the list runs out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class MyCraneScenario : MonoBehaviour
    {
        public enum MyCraneCommands
        {
            None,
            Upward,
            Downward,
            Leftward,
            Rightward,
            Drop,
            Grab,
            MagnetLeftward,
            MagnetRightward
        }

        [System.Serializable]
        public class MyCraneCommand
        {
            public MyCraneCommands Command;
            public GameObject Container;
            /// <summary>
            /// How long the command keeps repeating, passed to MasterTimer; Drop entries are forced
            /// to 0 in Awake.
            /// </summary>
            public float Time;
        }

        [SerializeField] List<MyCraneCommand> commands;

        private MasterTimer mt;
        private MyCraneCommand currentCom;
        private MyCrane crane;

        /// <summary>
        /// Editor context-menu entry that puts a blank command at the front of the list.
        /// </summary>
        [ContextMenu("AddCell")]
        private void AddCommand()
        {
            var tp = new MyCraneCommand();

            commands.Insert(0, tp);
        }

        void Awake()
        {
            crane = GetComponent<MyCrane>();
            mt = new MasterTimer(0f, 0f);

            for (int i = commands.Count - 1; i >= 0; i--)
            {
                if (commands[i].Command == MyCraneCommands.Drop)
                {
                    commands[i].Time = 0f;
                }
            }

            // commands[0] is read here, so the list must hold at least one command when the
            // component wakes.
            currentCom = commands[0];
            mt = new MasterTimer(currentCom.Time, currentCom.Time);
            // Syncs the crane's cached angle and height with its transforms before commands start
            // moving it.
            crane.OnRecover();
        }

        void Update()
        {
            // Just Prevent..
            if (commands.Count <= 0)
            {
                Destroy(this);
            }

            if (mt.UpdateAndCheckEnd())
            {
                // The finished command is always at index 0, so the list is consumed as a queue.
                commands.RemoveAt(0);

                if (commands.Count <= 0)
                {
                    Destroy(this);
                    return;
                }

                currentCom = commands[0];
                mt = new MasterTimer(currentCom.Time, currentCom.Time);
            }

            // Each branch runs every frame while its command is current. Movement passes unit
            // input that the crane scales by its speeds and frame time. Grab calls Attach
            // repeatedly, which keeps the first parent it recorded.
            switch (currentCom.Command)
            {
                case MyCraneCommands.Upward:
                    crane.Rotate(1, 0);
                    break;

                case MyCraneCommands.Downward:
                    crane.Rotate(-1, 0);
                    break;

                case MyCraneCommands.Leftward:
                    crane.Rotate(0, -1);
                    break;

                case MyCraneCommands.Rightward:
                    crane.Rotate(0, 1);
                    break;

                case MyCraneCommands.Drop:
                    crane.Detach();
                    break;

                case MyCraneCommands.Grab:
                    crane.Attach(currentCom.Container);
                    break;

                case MyCraneCommands.MagnetLeftward:
                    crane.RotateMagnet(-1);
                    break;

                case MyCraneCommands.MagnetRightward:
                    crane.RotateMagnet(1);
                    break;

                default:
                    break;
            }
        }
    }
}
