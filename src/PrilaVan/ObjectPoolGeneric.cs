using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    #region ObjectPool
    /// <summary>
    /// Pool of components on prefab instances. Active holds handed-out objects, Deactive holds ones
    /// returned by Despawn and kept for reuse.
    /// </summary>
    public class ObjectPoolGeneric<T> where T : MonoBehaviour
    {
        private List<GameObject> m_Prefabs;//Префабы для инициализации
        private List<T> m_Active;//Список активных объектов
        private List<T> m_Deactive;//Список не активных объектов        

        /// <summary>
        /// A null prefabs list is allowed here; Spawn logs an error and returns null until Init
        /// supplies prefabs.
        /// </summary>
        public ObjectPoolGeneric(List<GameObject> prefabs = null, int cap = 5)
        {
            m_Active = new List<T>(cap);
            m_Deactive = new List<T>(cap);
            m_Prefabs = prefabs;
        }

        /// <summary>
        /// Заменить префабы
        /// </summary>
        public void Init(List<GameObject> prefabs)
        {
            m_Prefabs = prefabs;
            CheckPrefabs();
        }

        /// <summary>
        /// Не установлены префабы
        /// </summary>
        private bool CheckPrefabs()
        {
            // Returns true when prefabs are missing, so callers bail out on true.
            if (null == m_Prefabs || m_Prefabs.Count == 0)
            {
                Debug.LogError("Инициализируйте префабы в " + GetType());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Создать объект используя префаб
        /// </summary>
        /// <param name="random">Обращение к массиву префабов в пуле по порядку или случайно. 0 - порьядок, 1 - рандомно</param>
        public T Spawn(bool random)
        {
            // Prefabs are required even when a deactivated object could be reused.
            if (CheckPrefabs()) return default(T);
            var pos = m_Deactive.Count;
            T obj;
            // Each pass removes one entry, so destroyed objects found here leave the pool for good
            // and the loop runs at most Deactive.Count times.
            while (pos > 0)
            {
                // Next(0, pos) picks from the entries not yet removed; with random false the
                // oldest returned object is taken first.
                var index = random ? MasterScript.rand.Next(0, pos) : 0;
                obj = m_Deactive[index];
                m_Deactive.RemoveAt(index);
                pos--;

                //если объект уничтожен, то пропускаем и ищем дальше по пулу
                if (null == obj) continue;

                // A reused object is not reactivated here, since Despawn called SetActive(false);
                // the caller must activate it.
                m_Active.Add(obj);
                return obj;
            }
            //если не находим вариантов (en) cannot find neither, then create a new object
            var g = UnityEngine.Object.Instantiate(m_Prefabs[MasterScript.rand.Next(0, m_Prefabs.Count)]);
            // Returns null if the prefab has no T component, and that null is still added to
            // Active.
            obj = g.GetComponent<T>();
            m_Active.Add(obj);
            return obj;
        }

        /// <summary>
        /// Количество активных
        /// </summary>
        public int ActiveCount { get { return m_Active.Count; } }
        /// <summary>
        /// Количество не активных
        /// </summary>
        public int DeactiveCount { get { return m_Deactive.Count; } }

        /// <summary>
        /// Получить объект по индексу
        /// </summary>
        /// <param name="index">индекс</param>
        /// <returns></returns>
        public T Index(int index)
        {
            // Out-of-range indexes give null instead of throwing.
            return (index < 0 || index >= m_Active.Count) ? default(T) : m_Active[index];
        }

        /// <summary>
        /// Очистить список
        /// </summary>
        /// <param name="active">false - not active list; true - active list</param>
        public void ClearNulls(bool active = true)
        {
            var list = active ? m_Active : m_Deactive;
            // Walks backwards so RemoveAt does not shift entries still to be checked.
            for (int i = list.Count - 1; i >= 0; i--) if (null == list[i]) list.RemoveAt(i);
        }

        /// <summary>
        /// Обвить объект в деактиве
        /// </summary>
        /// <param name="item">Объект для удаления</param>
        public bool Despawn(T item)
        {
            // Destroyed or null items are only dropped from Active and not kept for reuse.
            if (null == item || null == item.gameObject)
            {
                m_Active.Remove(item);
                return false;
            }

            // Items not spawned by this pool are left alone and give false, so a double despawn
            // does not add a duplicate to Deactive.
            var status = m_Active.Contains(item);
            if (status)
            {
                m_Active.Remove(item);
                m_Deactive.Add(item);
                item.gameObject.SetActive(false);
            }
            return status;
        }

        /// <summary>
        /// Обвить все объекты
        /// </summary>
        public void DespawnAll()
        {
            while (m_Active.Count > 0) Despawn(m_Active[0]);
        }

        /// <summary>
        /// Удаления объекта из колекции Active
        /// <para>Objects will not clear collection</para>
        /// </summary>
        /// <param name="index">Индекс</param>
        public void ActiveRemoveAt(int index)
        {
            if (index < 0 || index >= m_Active.Count) return;
            // The object itself is neither disabled nor destroyed.
            m_Active.RemoveAt(index);
        }

        /// <summary>
        /// Удаления объекта из колекции Deactive
        /// <para>Objects will not clear collection</para>
        /// </summary>
        /// <param name="index">Индекс</param>
        public void DeactiveRemoveAt(int index)
        {
            if (index < 0 || index >= m_Deactive.Count) return;
            m_Deactive.RemoveAt(index);
        }
    }
    #endregion
}
