/*
 * Keeps one PoolElement per registered type and sends spawn and return requests to it by exact
 * type match. CreatePool must be called for a type before SpawnObject or ReturnObject is called
 * for that type. Otherwise both methods log the missing type's full name through Debug.Log, and
 * SpawnObject returns null. The instance itself is reached through the IN accessor of the
 * Singleton<ObjectPool> base.
 */
using System.Collections.Generic;

namespace Com.Data.Pool
{
    public class ObjectPool : Singleton<ObjectPool>
    {

        /// <summary>
        /// FindObjectPool searches this list linearly. CreatePool does not check for duplicates, so
        /// if one type is registered twice, only the pool added first is ever found.
        /// </summary>
        private List<PoolElement> m_poolElements;

        public ObjectPool()
            : base()
        {
            m_poolElements = new List<PoolElement>();
        }

        public void CreatePool(System.Type type)
        {
            PoolElement pool = new PoolElement(type);
            m_poolElements.Add(pool);
        }

        #region find
        public PoolElement FindObjectPool<T>() where T : class
        {
            for (int i = 0; i < m_poolElements.Count; i++)
            {
                PoolElement element = m_poolElements[i];
                // The test is exact Type equality, so a pool created for a base class does not
                // serve a T that is a derived class.
                if (element.poolType == PoolType.OBJECT && element.type == typeof(T))
                {
                    return element;
                }
            }

            return null;
        }
        #endregion

        #region spawn
        public T SpawnObject<T>() where T : class
        {
            PoolElement element = FindObjectPool<T>();
            if (element != null)
            {
                // The as cast gives null only if the stored object is not a T, which the exact
                // type check in FindObjectPool rules out for objects the pool created itself.
                return element.Spawn() as T;
            }
            else
            {
                UnityEngine.Debug.Log("找不到物体池 " + typeof(T).FullName);
            }
            
            return null;
        }
        #endregion

        #region return
        /// <summary>
        /// The pool is chosen by T, not by the runtime type of obj. PoolElement.Return then rejects
        /// obj unless its type equals that pool's type exactly.
        /// </summary>
        public void ReturnObject<T>(object obj) where T : class
        {
            PoolElement element = FindObjectPool<T>();
            if (element != null)
            {
                element.Return(obj);
            }
            else
            {
                UnityEngine.Debug.Log("找不到物体池 " + typeof(T).FullName);
            }
        }
        #endregion
    }
}
