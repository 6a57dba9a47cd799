// Stand-in for Unity's engine (not the real engine): UnityEngine.Object, fake null, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal bool destroyed;

        public string name
        {
            get { var c = this as Component; return c != null ? c.gameObject.name : m_Name; }
            set { var c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y) => ReferenceEquals(x, null) || ReferenceEquals(y, null) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        internal static GameObject GameObjectOf(Object o) => o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = GameObjectOf(target);
            while (go != null && go.transform.parent != null)
                go = go.transform.parent.gameObject;
            if (go != null)
                go.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            // Only components are matched in this stub, so asking for GameObject gives null, while
            // Unity returns an active game object.
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Object o in go.components)
                        if (type.IsInstanceOfType(o))
                            return o;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);

        // ---- cloning ----

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            // This stub throws for any other kind of Object, unlike Unity, whose Instantiate also
            // copies assets such as ScriptableObjects and materials.
            if (IsNull(original) || !(original is GameObject || original is Component))
                throw new ArgumentException("Only a living GameObject or Component can be instantiated here.");
            GameObject source = GameObjectOf(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject root = CloneTree(source, null, map, made);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map, 0);

            if (parent != null)
                root.transform.SetParent(parent, false);
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            foreach (GameObject go in made)
                Engine.Register(go);
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.active;
            map[src] = go;
            made.Add(go);
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            for (int i = 1; i < src.components.Count; i++)
            {
                var c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
                c.go = go;
                go.components.Add(c);
                map[src.components[i]] = c;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, go.transform, map, made);
            return go;
        }

        // Copies what Unity serializes: engine state, and the public or [SerializeField] fields of scripts.
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value;
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                        && TryCopy(f.GetValue(from), engine, map, depth, out value))
                        f.SetValue(to, value);
                }
            }
        }

        // Objects inside the clone are pointed at their clones; arrays, lists and [Serializable]
        // values are copied; what Unity does not serialize keeps its initial value.
        static bool TryCopy(object value, bool engine, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            Type vt = value == null ? null : value.GetType();
            // A null value stays null in the clone in this stub. Unity's serializer keeps no null
            // for fields of a [Serializable] class type, nor for arrays or lists, so Unity's clone
            // gets a new default instance or an empty collection there.
            if (value == null || vt.IsPrimitive || vt.IsEnum || value is string || value is decimal)
                return true;
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                    result = mapped;
                return true;
            }
            if (depth > 8)
                return false;
            var list = value as IList;
            // Arrays and lists whose elements are themselves arrays or lists are copied element by
            // element in this stub. Unity does not serialize such nested collections, so in
            // Unity's clone they keep their initial value.
            if (list != null && (vt.IsArray || (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))))
            {
                var copy = vt.IsArray ? Array.CreateInstance(vt.GetElementType(), list.Count) : (IList)Activator.CreateInstance(vt);
                for (int i = 0; i < list.Count; i++)
                {
                    object e;
                    if (!TryCopy(list[i], engine, map, depth + 1, out e))
                        return false;
                    if (vt.IsArray)
                        copy[i] = e;
                    else
                        copy.Add(e);
                }
                result = copy;
                return true;
            }
            if (engine || (vt.IsValueType && vt.Namespace == "UnityEngine"))
            {
                if (value is IDictionary)
                    result = Activator.CreateInstance(vt, value);
                return true;
            }
            if (!vt.IsDefined(typeof(SerializableAttribute), false) || vt.IsGenericType || (!vt.IsValueType && vt.GetConstructor(Type.EmptyTypes) == null))
                return false;
            result = Activator.CreateInstance(vt);
            CopyFields(value, result, map, depth + 1);
            return true;
        }
    }
}
