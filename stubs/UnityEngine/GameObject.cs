// Stand-in for Unity's engine (not the real engine): GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool registered;
        [NonSerialized] internal bool dontDestroyOnLoad;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform), true)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool register)
        {
            m_Name = name;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.go = this;
            components.Add(tr);
            if (register)
                Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                    if (!t.gameObject.active)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == typeof(RectTransform) && !(transform is RectTransform) ? transform.ReplaceWithRect() : null;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (registered)
            {
                Engine.Register(c);
                Engine.RefreshComponent(c);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform.children)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        // Calls the method of that name on every script of this object, as Unity does.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            // If no script has the method, nothing is logged here, while Unity's SendMessage by
            // default requires a receiver and logs an error when none is found.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Engine.Send((MonoBehaviour)c, methodName, value, true);
        }
    }
}
