/*
 * Holds idle instances of a single type. Spawn hands out a stored instance when one exists and
 * otherwise builds a new one with Activator.CreateInstance. Return puts an instance back after
 * checking that its runtime type matches exactly.
 */
using System.Collections.Generic;

namespace Com.Data.Pool
{
    public class PoolElement
    {
        public PoolType poolType;

        public System.Type type;
        private List<object> m_pool;
        /// <summary>
        /// Counts only the instances that Spawn created; it is never decreased.
        /// </summary>
        private int m_total;

        public PoolElement(System.Type type)
        {
            m_pool = new List<object>();
            this.poolType = PoolType.OBJECT;
            this.type = type;
        }

        public object Spawn()
        {
            if (m_pool.Count>0)
            {
                // Spawn takes from the front while Return appends to the back, so the instance
                // that has been idle longest is reused first. RemoveAt(0) shifts the remaining
                // entries down.
                object o = m_pool[0];
                m_pool.RemoveAt(0);
                return o;
            }
            else
            {
                m_total++;
                // Requires a public parameterless constructor on type; otherwise
                // Activator.CreateInstance throws MissingMethodException.
                return System.Activator.CreateInstance(type);
            }
        }

        public void Return(object obj)
        {
            if (this.poolType == PoolType.OBJECT)
            {
                // A null obj throws NullReferenceException here. An instance that is already in
                // the pool is not detected, so returning it twice adds it twice.
                if (obj.GetType() == type)
                {
                    m_pool.Add(obj);
                }
                else
                {
                    UnityEngine.Debug.LogError("返回类型错误 " + obj.GetType().FullName + " != " + type.FullName);                    
                }
            }
            else
            {
                UnityEngine.Debug.LogError("返回调用错误 PoolType:" + poolType);
            }
        }
    }
}
