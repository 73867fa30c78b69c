/*
 * Spawns projectile hit effects at raycast hits. Effects come from a PoolElementByID built around
 * a HitEffectFactory, which loads prefabs from Resources under ProjectileHitEffects/ by
 * ProjectileHitEffect name and instantiates copies. A hit maps to an effect id either directly or
 * from the struck object's tag. The pooled object is moved to the hit point, turned against the
 * surface normal and activated. The class also creates inactive blood pool instances from
 * BloodPoolPrefab.
 */
using System.Collections.Generic;
using UnityEngine;


public class BulletHitPoolController : MonoBehaviour {
    public static BulletHitPoolController I;

    public GameObject[] HitPrefabs;
    public GameObject BloodPoolPrefab;

    /// <summary>
	///using id names prefabs here.names is: Resources/ProjectileHitEffects/Wood 
	///0 is no-hit-effect nameprefab
	///and so on.. per enum ProjectileHitEffect
	/// </summary>
	public PoolElementByID<GameObject> poolProjectileHitEffects;

    void Awake() {
        I = this;
    }

    /// <summary>
    /// The pool exists only after Start, so hit calls made before then find
    /// poolProjectileHitEffects null.
    /// </summary>
    void Start() {
        InitPool();
    }

    private void OnEnable() {
    }
    private void OnDisable() {
    }

    private void Emit(HitInfo data) {
    }

    private void InitPool() {
        poolProjectileHitEffects = new PoolElementByID<GameObject>(
            new HitEffectFactory("ProjectileHitEffects/")
        );
    }

    /// <param name="idHit"></param>
    /// <param name="hit"></param>
    /// <param name="normal">важно что normal это нормаль</param>
    public void AAAAAAAAAAAAAAxn(int idHit,ref RaycastHit hit, ref Vector3 normal) {
        GameObject go;
        if (this.poolProjectileHitEffects.Get(idHit, out go)) {
            go.transform.position = hit.point;
            // LookRotation(-normal) points the effect's forward axis into the surface. A normal of
            // squared length 0.00001 or less, such as a zero vector, has no usable direction and
            // gets TransEx.RotZero instead.
            go.transform.rotation = normal.sqrMagnitude > 0.00001f
                ? Quaternion.LookRotation(-normal)
                : TransEx.RotZero;
            if (!go.activeSelf)
                go.SetActive(true);
        }
    }

    public void AAAAAAAAAAAAAAxn(ref RaycastHit hit, ref Vector3 normal) {
        GameObject go = hit.transform.gameObject;
        // The tag must match an enum name exactly, because IsDefined with a string is
        // case-sensitive. A tag that matches no name falls back to id 0.
        int idHit = System.Enum.IsDefined(typeof(ProjectileHitEffect), go.tag) ? (int)System.Enum.Parse(typeof(ProjectileHitEffect), go.tag) : 0;
        AAAAAAAAAAAAAAxn(idHit, ref hit, ref normal);
    }

    public void AAAAAAAAAAAAAAAAAAAAn(Transform point, GameObject go) {
    }

    /// <summary>
    /// Создаёт эффект кровавой лужи
    /// </summary>
    public GameObject AAAAAAAAAAAAAAAAwo() {
        GameObject go = Instantiate(BloodPoolPrefab);
        if (go != null)
            go.SetActive(false);
        // When the instantiated object is null, an empty GameObject with a placeholder name is
        // returned instead.
        return go == null ? new GameObject("EMPTY_ERROR_BLOOD_PREFAB") : go;
    }

    public void AAAAAAAAAAAAAAAAAAAAn(RaycastHit hit) {
    }


    private sealed class HitEffectFactory : IFactoryElementByID<int, GameObject> {
        private static readonly int EffectCount = System.Enum.GetValues(typeof(ProjectileHitEffect)).Length;
        Dictionary<int,GameObject> dic;
        int count;
        string loadPath;
        public HitEffectFactory(string loadPath) {
            count = EffectCount;
            dic = new Dictionary<int, GameObject>(count);
            this.loadPath = loadPath;
        }

        public bool CreateElement(int id, out GameObject elem) {
            // Ids at or above the enum's value count are rejected with a null element.
            if (id < -1 || id >= count) {
                elem = null;
                return false;
            }

            GameObject loadObj;
            // Only successfully loaded prefabs are cached, so a failed load is retried on the next
            // request for that id. Each call instantiates a new active copy.
            if (!dic.TryGetValue(id, out loadObj)) {
                loadObj = Resources.Load(loadPath + ((ProjectileHitEffect)id).ToString()) as GameObject;
                if (loadObj != null) {
                    dic.Add(id, loadObj);
                }
            }
            elem = 
                loadObj == null 
                ? null 
                : (GameObject)GameObject.Instantiate(loadObj)
             ;
            if (elem != null) {
                elem.SetActive(true);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Ids are treated as consecutive from zero. For an enum with four values, this gives 0, 1,
        /// 2, 3.
        /// </summary>
        public void GetIds(out int[] ids) {
            ids = new int[count];
            for (int i = 0; i < ids.Length; i++) {
                ids[i] = i;
            }
        }
    }
}
