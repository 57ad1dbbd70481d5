// Stand-in for Unity's Component, Behaviour and MonoBehaviour. The constructor runs inside
// AddComponent with gameObject already set; Awake and OnEnable run when the object is active;
// Start before the first Update; messages are found by name, private methods included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public Component()
        {
            m_gameObject = GameObject.s_constructing;
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public Collider collider
        {
            get { return m_gameObject.collider; }
        }

        public Renderer renderer
        {
            get { return m_gameObject.renderer; }
        }

        public Animation animation
        {
            get { return m_gameObject.animation; }
        }

        public Camera camera
        {
            get { return m_gameObject.camera; }
        }

        public ParticleSystem particleSystem
        {
            get { return m_gameObject.GetComponent<ParticleSystem>(); }
        }

        internal override void OnDestroyed()
        {
            if (m_gameObject != null)
            {
                m_gameObject.m_components.Remove(this);
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                bool was = isActiveAndEnabled;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.m_awoken && was != isActiveAndEnabled)
                {
                    mb.Invoke(value ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        /// <summary>
        /// Internal here, whereas Unity's Behaviour exposes a public property of this name.
        /// </summary>
        internal bool isActiveAndEnabled
        {
            get { return m_Enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        [NonSerialized]
        internal bool m_awoken;
        [NonSerialized]
        internal bool m_started;

        internal void Activate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Invoke("Awake", null);
            }
            if (enabled && !m_destroyed && m_gameObject.activeInHierarchy)
            {
                Invoke("OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (m_awoken && enabled)
            {
                Invoke("OnDisable", null);
            }
        }

        // Calls the most derived method of that name taking no argument or one; true when found.
        internal bool Invoke(string methodName, object arg)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(this, ps.Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                UnityHost.ReportException(e.InnerException);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string methodName)
        {
            Dictionary<string, MethodInfo> methods;
            MethodInfo found;
            lock (s_methods)
            {
                if (!s_methods.TryGetValue(type, out methods))
                {
                    methods = new Dictionary<string, MethodInfo>();
                    s_methods[type] = methods;
                }
                if (methods.TryGetValue(methodName, out found))
                {
                    return found;
                }
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            lock (s_methods)
            {
                methods[methodName] = found;
            }
            return found;
        }

        internal override void OnDestroyed()
        {
            if (m_awoken)
            {
                if (enabled && m_gameObject.activeInHierarchy)
                {
                    Invoke("OnDisable", null);
                }
                Invoke("OnDestroy", null);
            }
            base.OnDestroyed();
        }
    }
}
