/*
 * Places the objects in m_Objects in a row along one world axis, centred on this object's
 * coordinate on that axis, with their centres m_ObjectSize + m_Gap apart. Every object takes its
 * other two coordinates from the first object. Start arranges the row once. SetSizeAndGap only
 * stores values, so they apply only on a later ArrangeObjects call.
 */
using UnityEngine;

namespace PrilaVan
{
    public class ObjectGrid : MonoBehaviour
    {
        public enum Axis
        {
            x,
            y,
            z
        }

        [SerializeField] Transform[] m_Objects;
        [SerializeField] float m_Gap;
        [SerializeField] float m_ObjectSize;
        [SerializeField] Axis axis = Axis.z;
        [SerializeField] bool isUpdate;

        private void ArrangeObjects()
        {
            // A size of zero or less skips the layout. The gap is not checked.
            if (m_ObjectSize <= 0)
                return;

            float pos = 0;
            switch (axis)
            {
                case Axis.x:
                    pos = transform.position.x;
                    break;
                case Axis.y:
                    pos = transform.position.y;
                    break;
                case Axis.z:
                    pos = transform.position.z;
                    break;
            }

            float count;
            float start;
            float step;
            // Centring example with pos 0, size 1 and gap 1. For 4 objects count is 2, start is 0
            // - 4 + 1 = -3, and the centres are -3, -1, 1, 3. For 3 objects count is 1, start is
            // -2, and the centres are -2, 0, 2.
            if (m_Objects.Length % 2 == 0)
            {
                count = (m_Objects.Length / 2);
                start = pos - count * (m_ObjectSize + m_Gap) + 0.5f * (m_ObjectSize + m_Gap);
                step = (m_ObjectSize + m_Gap);
            }
            else
            {
                count = ((m_Objects.Length - 1) / 2);
                start = pos - count * (m_ObjectSize + m_Gap);
                step = (m_ObjectSize + m_Gap);
            }

            step = m_Objects.Length % 2 == 0 ? m_ObjectSize + m_Gap : m_ObjectSize + m_Gap;

            // At least one object is needed, because index 0 is read here.
            Vector3 StartPos = m_Objects[0].transform.position;

            switch (axis)
            {
                case Axis.x:
                    StartPos.x = start;
                    break;
                case Axis.y:
                    StartPos.y = start;
                    break;
                case Axis.z:
                    StartPos.z = start;
                    break;
            }

            m_Objects[0].position = StartPos;
            for (int i = 1; i < m_Objects.Length; i++)
            {
                start += step;


                switch (axis)
                {
                    case Axis.x:
                        StartPos.x = start;
                        break;
                    case Axis.y:
                        StartPos.y = start;
                        break;
                    case Axis.z:
                        StartPos.z = start;
                        break;
                }

                m_Objects[i].position = StartPos;
            }
        }

        public void SetSizeAndGap(float objectSize, float gap)
        {
            m_ObjectSize = objectSize;
            m_Gap = gap;
        }

        // Use this for initialization
        void Start()
        {
            ArrangeObjects();
        }
    }
}
