// Stand-in for Unity's Object: name, null-on-destroy, Instantiate (clones the hierarchy and its
// components' serialized fields, remapping references inside the clone), Destroy, DontDestroyOnLoad,
// FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2
    }

    public class Object
    {
        static int s_nextId;
        int m_id = ++s_nextId;
        string m_name = string.Empty;
        internal bool m_destroyed;
        internal bool m_dontDestroyOnLoad;

        public HideFlags hideFlags;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Object ? this == (Object)o : o == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        // Called when the object stops existing.
        internal virtual void OnDestroyed()
        {
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            UnityHost.DestroyAtEndOfFrame(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        // Assets are plain objects here, so allowing their destruction changes nothing.
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            DestroyImmediate(obj);
        }

        internal void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            OnDestroyed();
            m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
            }
            else if (!IsNull(target))
            {
                target.m_dontDestroyOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    // Only components are tested, so asking for typeof(GameObject) finds nothing
                    // here, while Unity returns the active GameObjects.
                    foreach (Component c in go.m_components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The thing you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // A shallow copy: reference fields, such as a Material's property tables, stay
                // shared between original and clone, whereas a clone made by Unity owns its own
                // copies of them.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_id = ++s_nextId;
                copy.m_dontDestroyOnLoad = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go != null ? go : comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneHierarchy(null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            clone.ActivateTree();
            return go != null ? (Object)clone : map[comp];
        }

        // Unity copies the fields it serializes: public ones and those marked [SerializeField].
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f) || (t.Namespace == "UnityEngine" && !f.IsInitOnly))
                    {
                        f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                    }
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null reference stays null in the clone, whereas Unity's serializer fills a null
            // field of a [Serializable] class type with a new instance and a null array or List
            // with an empty one.
            if (v == null || depth > 8)
            {
                return v;
            }
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType)
            {
                return v;
            }
            if (type.IsArray)
            {
                Array src = (Array)v;
                Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    dst.SetValue(CloneValue(src.GetValue(i), map, depth + 1), i);
                }
                return dst;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList dst = (IList)Activator.CreateInstance(type);
                foreach (object item in src)
                {
                    dst.Add(CloneValue(item, map, depth + 1));
                }
                return dst;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                // A new instance from its constructor, then the serialized fields copied over.
                object dst = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f))
                        {
                            f.SetValue(dst, CloneValue(f.GetValue(v), map, depth + 1));
                        }
                    }
                }
                return dst;
            }
            // Anything else, such as a Dictionary or a class without [Serializable], comes back as
            // the same reference, so original and clone share it; Unity does not serialize such
            // fields, and the clone keeps what its own construction set.
            return v;
        }
    }
}
