// Stand-in for Unity's GameObject: components, active state, layers, Find, SendMessage and the
// Unity 4 shortcuts. Objects built while the host builds a prefab are assets: not in the scene,
// not updated, not found, until Instantiate clones them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> s_scene = new List<GameObject>();
        [ThreadStatic]
        internal static GameObject s_constructing;

        internal List<Component> m_components = new List<Component>();
        internal bool m_isAsset;
        bool m_activeSelf = true;
        Transform m_transform;

        public int layer;
        /// <summary>
        /// Any string can be set in this stub; Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = UnityHost.buildingAsset;
            if (!m_isAsset)
            {
                s_scene.Add(this);
            }
            m_transform = AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset || !m_activeSelf)
                {
                    return false;
                }
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive)
            {
                ActivateTree();
            }
            else if (wasActive && !isActive)
            {
                DeactivateTree();
            }
        }

        // Awake and OnEnable for behaviours that became active, children included.
        internal void ActivateTree()
        {
            if (!activeInHierarchy || UnityHost.loadingScene)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Activate();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.ActivateTree();
            }
        }

        void DeactivateTree()
        {
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Deactivate();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    child.gameObject.DeactivateTree();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            GameObject previous = s_constructing;
            s_constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                s_constructing = previous;
            }
            m_components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy && !UnityHost.loadingScene)
            {
                mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T && !c.m_destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !m_activeSelf)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed && mb.Invoke(methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in s_scene)
            {
                if (go.activeInHierarchy && go.transform.parent == null && go.name == parts[0])
                {
                    if (parts.Length == 1)
                    {
                        return go;
                    }
                    Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            if (parts.Length == 1)
            {
                foreach (GameObject go in s_scene)
                {
                    if (go.activeInHierarchy && go.name == name)
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        internal GameObject CloneHierarchy(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject previous = s_constructing;
            GameObject clone = new GameObject(name);
            map[this] = clone;
            clone.layer = layer;
            clone.tag = tag;
            clone.m_activeSelf = m_activeSelf;
            clone.hideFlags = hideFlags;
            map[m_transform] = clone.m_transform;
            foreach (Component c in m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                s_constructing = clone;
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                finally
                {
                    s_constructing = previous;
                }
                clone.m_components.Add(copy);
                map[c] = copy;
            }
            if (parent != null)
            {
                clone.m_transform.m_parent = parent;
                parent.m_children.Add(clone.m_transform);
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.CloneHierarchy(clone.m_transform, map);
            }
            return clone;
        }

        internal override void OnDestroyed()
        {
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in m_components.ToArray())
            {
                c.DestroyNow();
            }
            if (m_transform.m_parent != null)
            {
                m_transform.m_parent.m_children.Remove(m_transform);
            }
            s_scene.Remove(this);
        }
    }
}
