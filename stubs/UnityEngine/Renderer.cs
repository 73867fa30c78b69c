// Stand-in for the Unity engine: Renderer (settings and materials kept; bounds from the transform; nothing drawn).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private bool m_ReceiveShadows = true;
        [SerializeField] private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        [SerializeField] private int m_SortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Plain stand-in: nothing is culled, so an enabled renderer on an active object counts as seen.
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_ShadowCastingMode; } set { m_ShadowCastingMode = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value, false); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { SetAll(value, false); }
        }

        // Like Unity: the first read makes a copy of the shared material that only this renderer uses.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                InstanceAt(0);
                return m_Materials[0];
            }
            set { SetFirst(value, true); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) InstanceAt(i);
                return (Material[])m_Materials.Clone();
            }
            set { SetAll(value, true); }
        }

        // World bounds: the local bounds of what is drawn (see LocalBounds) carried through the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Transform t = transform;
                Vector3 c = local.center, e = local.extents;
                Bounds world = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                    world.Encapsulate(t.TransformPoint(corner));
                }
                return world;
            }
        }

        // Bounds in the renderer's own space: its mesh's, or a unit cube when there is nothing to measure.
        internal virtual Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }

        // Like Unity, material(s) hands out this renderer's own copy of each shared material, made on first use.
        // Ownership is kept on the material, so a clone of this renderer makes copies of its own.
        private void InstanceAt(int i)
        {
            Material shared = m_Materials[i];
            if (shared == null || (object)shared.m_OwnerRenderer == this) return;
            Material copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            copy.m_OwnerRenderer = this;
            m_Materials[i] = copy;
        }

        // A material given through material(s) becomes this renderer's own; one given through sharedMaterial(s) is copied on first use of material(s).
        private void SetFirst(Material value, bool own)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
            if (own && value != null) value.m_OwnerRenderer = this;
        }

        private void SetAll(Material[] value, bool own)
        {
            m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            if (!own) return;
            foreach (Material m in m_Materials)
                if (m != null) m.m_OwnerRenderer = this;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
