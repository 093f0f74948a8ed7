// Stand-in for Unity's UnityEngine.Object: names, fake-null after Destroy, Destroy, Instantiate, FindObjectOfType (headless, for this game's scripts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;
        private int instanceId = ++lastInstanceId;
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : objectName; }
            set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        public override int GetHashCode() { return instanceId; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        // Destroyed at the end of the current frame (EngineLoop.Frame), as Unity does.
        public static void Destroy(Object obj)
        {
            if (obj != null && !EngineLoop.pendingDestroy.Contains(obj)) EngineLoop.pendingDestroy.Add(obj);
        }

        // Only one scene is ever loaded here, so nothing is unloaded; Unity's root-only rule is still reported.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static Object FindObjectOfType(Type type) { return EngineLoop.FindObjects(type).FirstOrDefault(); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return EngineLoop.FindObjects(typeof(T)).Cast<T>().ToArray(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // A GameObject (or a component's GameObject) is copied with its whole hierarchy; references inside
        // the copied hierarchy point at the copies. The copy gets Awake/OnEnable if it is active.
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A shallow copy: every field, serialized or not, is copied, and arrays, lists and
                // other reference fields are shared with the original, unlike Unity, which copies
                // only serialized data and gives the copy its own collections.
                Object copy = (Object)original.MemberwiseClone();
                copy.instanceId = ++lastInstanceId;
                copy.objectName = original.objectName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).isEnabled = b.isEnabled;
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            }
            EngineLoop.Refresh(root);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.active = source.active;
            map[source] = copy;
            Transform t = copy.transform, st = source.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, t, map);
            return copy;
        }

        // Unity copies serialized fields (public or [SerializeField]); the engine's own stand-ins copy all their state.
        private static bool Copies(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && !CoreTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Copies(f)) continue;
                    bool copied;
                    object value = CopyValue(f.GetValue(source), map, depth, out copied);
                    if (copied) f.SetValue(target, value);
                }
            }
        }

        private static readonly HashSet<Type> CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform)
        };

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, out bool copied)
        {
            copied = true;
            // A null reference stays null in the copy, unlike Unity's serializer, which gives a
            // null array, list or [Serializable] class field a new empty instance; Unity also
            // copies such an object as its field's declared type, while here the runtime type is
            // kept.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (depth < 10)
            {
                if (value is Array array)
                {
                    Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth + 1, out _), i);
                    return result;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1, out _));
                    return list;
                }
                if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
                {
                    object result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                    CopyFields(value, result, map, depth + 1);
                    return result;
                }
            }
            copied = false;
            return null;
        }
    }
}
