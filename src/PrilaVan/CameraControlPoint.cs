/*
 * Serializable camera point: position and target transforms, zoom, commit, speed and delay values,
 * flags for precision, following, unscaled time and shake, plus an OnEnd UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PrilaVan
{
    [System.Serializable]
    public struct CameraControlPoint
    {
        public string Name;

        public Transform Position;
        public Transform Target;
        public float Zoom;
        public float Commit;
        public float Speed;
        public float Delay;
        public bool Precisely;
        public bool Follow;
        public bool UnscaleTime;
        public bool Shake;

        public UnityEvent OnEnd;
    }
}
