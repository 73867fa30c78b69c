/*
 * Puts its GameObject on the maps. On the first Update it registers with the MapObjectController
 * singleton, and on disable it unregisters, so it registers again after being re-enabled. Pos and
 * Rot are read in Start and refreshed each Update only when StaticPos or StaticRot is off. The
 * controller reads Pos, Priority, MaxDist and the flags every frame and writes CurDist back.
 */
using UnityEngine;

namespace GameMaps
{
    /// <summary>
    /// Компонент, отвечающий за отображение объекта на карте.
    /// </summary>
    public class MappedObject : MonoBehaviour
    {

        #region Fields

        [System.NonSerialized]
        public Vector3 Pos;
        [System.NonSerialized]
        public Quaternion Rot;
        [System.NonSerialized]
        public float CurDist;      
        public PriorityMapIcon StaticPriority;
        public bool OverridePriority;
        public int Priority;
        public Sprite Sprite;
        public bool StaticPos = true;
        public bool StaticRot = true;
        [System.NonSerialized]
        public bool isAlwaysVisible;
        public bool isMapScaleable;
        public bool isPulsing;
        public float MaxDist = 25f;
        Transform TF;
        bool IsRegistered = false;

        #endregion Fields


        #region MonoBehaviour

        void Awake()
        {
            TF = transform;
            // A MaxDist of positive infinity, or any negative value, exempts the object from the
            // distance check.
            isAlwaysVisible = MaxDist == float.PositiveInfinity || MaxDist < 0f;
            // Unless OverridePriority is set, the Priority from the Inspector is replaced by the
            // enum's value.
            if (!OverridePriority)
                Priority = (int)StaticPriority;
        }

        void Start()
        {
            Pos = TF.position;
            Rot = TF.rotation;
        }

        void Update()
        {
            // MapObjectController.I must already exist by this object's first Update.
            if (!IsRegistered)
            {
                IsRegistered = true;
                MapObjectController.I.Register(this);
            }

            if(!StaticPos)
                Pos = TF.position;
            if (!StaticRot)
                Rot = TF.rotation;
            
        }

        void OnDisable()
        {
            IsRegistered = false;
            MapObjectController.I.Unregister(this);
        }
        #endregion MonoBehaviour
    }
}
