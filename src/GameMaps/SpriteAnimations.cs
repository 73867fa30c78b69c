using UnityEngine;

namespace GameMaps
{
    /// <summary>
    /// The pulsing of a big map icon's sprite (MapIcon.AnimControl): while on, the object's scale
    /// swings between MinScale and MaxScale of its own scale, in real time.
    /// </summary>
    public class SpriteAnimations : MonoBehaviour
    {
        public float MinScale = 0.8f;
        public float MaxScale = 1.2f;
        Vector3 defaultScale;
        bool pulsing;

        public void StartPulsing()
        {
            if (pulsing) return;
            defaultScale = transform.localScale;
            pulsing = true;
        }

        public void StopPulsing()
        {
            if (!pulsing) return;
            pulsing = false;
            transform.localScale = defaultScale;
        }

        void Update()
        {
            if (pulsing)
                transform.localScale = defaultScale * (MinScale + Mathf.PingPong(Time.realtimeSinceStartup, MaxScale - MinScale));
        }
    }
}
