/*
 * Pools and drives projectiles through one singleton. Projectiles raise the Active event; the
 * manager adds them to an active list, removes them, and returns them to their type's pool.
 * PreUpdate then ManagedUpdate step every active projectile. Callers get a pool through
 * GetElement, or a placeholder getter when the manager or pool is absent.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public sealed class ManagerProjectile : MonoBehaviour, IMyManager
{
    #region singleton
    public static ManagerProjectile I;
    /// <summary>
    /// Cleared in OnDestroy only by the instance whose ID was saved in id, so destroying a
    /// duplicate leaves it set.
    /// </summary>
    static bool isInit = false;
    static int id;
    #endregion

    #region static
    /// <summary>
    /// The pool key is the enum cast to int. Pools exist only for 0 (bullet) and 2 (rocket, when
    /// its prefab is assigned), so any other type falls back to the empty getter.
    /// </summary>
    public static IGetElement<IProjectile> GetElement(ProjectileType type) {
        if(!isInit) return new EmptyProjectileGetter();
        PoolElement<IProjectile> pool;
        bool res = I.poolsProjectile.GetPool((int)type, out pool);
        if(res) return pool;
        return new EmptyProjectileGetter();
    }
    public static bool Add(IProjectile proj) {
        // Duplicates are rejected, so a projectile is never stepped twice per frame.
        if(!isInit || I.activeProj.Contains(proj)) return false;
        if(ShootsController.Instance) {
            Projectile p = proj as Projectile;
            // Only a concrete Projectile with Data reports its owner to ShootsController.
            if(p != null && p.Data != null) {
                ShootsController.Instance.AddShootItem(p.Data.Owner.GameObj, 1f);
            }
        }
        I.activeProj.Add(proj);
        return true;
    }
    public static bool Remove(IProjectile proj) {
        if(!isInit) return false;
        int index = I.activeProj.IndexOf(proj);
        // The projectile is reset, deactivated and pooled even when it was not in the active list.
        // The return value only says whether it was active.
        if(index != -1) {  I.activeProj.RemoveAt(index); }
        proj.Reset();
        proj.Activation(false);
        I.poolsProjectile.ReturnElement((int)proj.Type, proj);
        return !(index == -1);
    }
    #endregion
    #region Интерфейс IMyManager
    public int Priority { get { return Info.Priority; } }
    public bool IsUsed { get { return Info.Use; } }
    public void PreUpdate() {
        // Iterates backwards so RemoveAt on a null entry does not skip the next element.
        for(int i = activeProj.Count - 1; i >= 0; i--)
        {
            if(activeProj[i] == null) activeProj.RemoveAt(i);
            else activeProj[i].PreUpdate();
        }
    }
    public void ManagedUpdate() {
        for(int i = activeProj.Count - 1; i >= 0; i--)
        {
            if(activeProj[i] == null) activeProj.RemoveAt(i);
            else activeProj[i].ManualUpdate();
        }
    }
    #endregion

    public GameObject BulletPrefab;
    public GameObject RocketPrefab;

    Transform rootObjs;
    ManagerPools<IProjectile> poolsProjectile;
    List<IProjectile> activeProj;

    [SerializeField] PriorityInfo Info;
    
    #region mono
    /// <summary>
    /// A second manager destroys its own GameObject. Its poolsProjectile stays null, so
    /// GameObjectInit adds no pools for it.
    /// </summary>
    void CreateManager() {
        if(I != null) {
            Destroy(this.gameObject);
        } else {
            I = this;
            id = this.GetInstanceID();
            isInit = true;
            poolsProjectile = new ManagerPools<IProjectile>(3);
            activeProj = new List<IProjectile>(15);
        }
    }
    void GameObjectInit() {
        if(poolsProjectile != null) {
            // Init bullet
            poolsProjectile.AddPool(0, new PoolElement<IProjectile>(new Factory_Prefab<IProjectile>(BulletPrefab, rootObjs), 30, 15));
            // Init rocket
            if(RocketPrefab != null) poolsProjectile.AddPool(2, new PoolElement<IProjectile>(new Factory_Prefab<IProjectile>(RocketPrefab, rootObjs), 5, 2));
        }
    }
    /// <summary>
    /// Status 0 removes, 1 adds, 2 adds and runs both update steps at once so the projectile acts
    /// in the frame it fires; other values are ignored.
    /// </summary>
    void AddProjectile(IProjectile proj, int status) {
        if(proj == null) return;
        if(status == 0) Remove(proj);
        else if(status == 1) Add(proj);
        else if(status == 2) {
            Add(proj);
            proj.PreUpdate();
            proj.ManualUpdate();
        }
    }

    void OnDestroy () {
        if(isInit && id == this.GetInstanceID()) isInit = false;
        Projectile.Active -= AddProjectile;
    }
    void Awake() {
        CreateManager();
        GameObjectInit();
    }
    void Start() {}
    /// <summary>
    /// The event subscription follows enable state, so a disabled manager ignores projectile
    /// activations.
    /// </summary>
    void OnEnable() {
        Projectile.Active += AddProjectile;
    }
    void OnDisable() {
        Projectile.Active -= AddProjectile;
    }
    #endregion

    #region структуры классов для работы
    sealed class Factory_Prefab<T> : IFactoryElement<T> where T : IProjectile
    {
        GameObject objectCreate;
        Transform parent;
        bool isSetParent;

        public Factory_Prefab(GameObject objectCreate, Transform Parent, bool SetParent = true) {
            this.objectCreate = objectCreate;
            isSetParent = SetParent;
            parent = Parent;
        }

        /// <summary>
        /// Fails when instantiation or the T component lookup fails. New elements start deactivated
        /// until taken from the pool.
        /// </summary>
        public bool CreateElement(out T elem) {
            elem = default(T);
            // Instantiate existing object (Prefab)
            GameObject inst = UnityEngine.Object.Instantiate(objectCreate) as GameObject;
            if(inst == null) return false;
            // Set parent
            if(isSetParent) inst.transform.SetParent(parent, true);
            elem = inst.GetComponent<T>();
            if(elem == null) return false;
            elem.Activation(false);
            return true;
        }
    }

    // Если завод создание элементов пули не смог найти или создать
    sealed class EmptyProjectileGetter : IGetElement<IProjectile>
    {
        public EmptyProjectileGetter() {}
        /// <summary>
        /// Always succeeds with a fresh EmptyProjectile, so callers need no null check when pools
        /// are missing.
        /// </summary>
        public bool GetElement(out IProjectile elem) {
            elem = new EmptyProjectile();
            return true;
        }
    }

    #endregion
}
