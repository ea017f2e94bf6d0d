// Stand-in for the Unity engine's GameObject (UnityEngine): components, activation, tags and layers, messages, finding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, dontDestroy;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy); } }
        public GameObject gameObject { get { return this; } }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.SyncTree(this);
        }

        /// <summary>
        /// An unknown tag just fails to match here, while Unity reports an error for a tag that is
        /// not defined in the project.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            // Only the first type named by each RequireComponent is added here; Unity also adds
            // the second and third types it can name.
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.InitFields(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) { return comps.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return Tree<T>(includeInactive || activeInHierarchy, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Tree<T>(includeInactive || activeInHierarchy, includeInactive).ToArray(); }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; !(t is null); t = t.parentT)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        IEnumerable<T> Tree<T>(bool visible, bool includeInactive)
        {
            if (!visible) yield break;
            foreach (var c in comps.ToArray())
                if (c is T t) yield return t;
            foreach (var k in transform.children.ToArray())
                foreach (var x in k.gameObject.Tree<T>(includeInactive || k.gameObject.self, includeInactive))
                    yield return x;
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            bool any = false;
            foreach (var g in Tree<Transform>(activeInHierarchy, false).Select(t => t.gameObject).ToList())
                any |= Engine.SendAll(g, methodName, value);
            if (!any)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Engine.Live<GameObject>().FirstOrDefault(g => g.name == name); }
    }
}
