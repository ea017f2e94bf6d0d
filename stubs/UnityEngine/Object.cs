// Stand-in for the Unity engine's Object (UnityEngine): identity, destroyed-equals-null, Instantiate with serialized fields, Destroy, finding.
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
        static int lastId;
        readonly int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objName; }
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }

        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return (other == null || other is Object) && Same(this, other as Object); }

        static bool Same(Object a, Object b)
        {
            if (a is null || b is null)
                return (a is null || a.destroyed) && (b is null || b.destroyed);
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return Same(x, y); }
        public static bool operator !=(Object x, Object y) { return !Same(x, y); }
        public static implicit operator bool(Object exists) { return !(exists is null) && !exists.destroyed; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, position, rotation); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.pending.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object is kept here, whether it is a root or a child; Unity honours
            // DontDestroyOnLoad only for root objects and warns otherwise.
            if (go) go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return Engine.Live<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Live<T>().ToArray(); }
    }

    // The engine's bookkeeping: live objects, held-back messages, lifecycle, destroys and cloning.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, double>> pending = new List<KeyValuePair<Object, double>>();
        internal static int hold;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<T> Live<T>()
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (g is T t) yield return t;
                foreach (var c in g.comps.ToArray())
                    if (c is T tc) yield return tc;
            }
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        // Messages by name: the most derived declaration wins, as in Unity.
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(Declared).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static bool Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        internal static bool SendAll(GameObject g, string name, object arg)
        {
            bool any = false;
            if (g && g.activeInHierarchy)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) any |= Send(b, name, arg);
            return any;
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Sync(Component c)
        {
            if (hold > 0 || c.destroyed || !(c is MonoBehaviour b)) return;
            var g = b.gameObject;
            if (!g.activeInHierarchy)
            {
                if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                Coroutine.StopAll(b);
                return;
            }
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            bool want = !b.destroyed && b.enabled && g.activeInHierarchy;
            if (want && !b.onEnabled) { b.onEnabled = true; Send(b, "OnEnable"); }
            else if (!want && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Sync(c);
            foreach (var t in g.transform.children.ToArray()) SyncTree(t.gameObject);
        }

        static void Tree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var t in g.transform.children) Tree(t.gameObject, all);
        }

        internal static void DestroyNow(Object o)
        {
            // A Transform is skipped silently here; Unity logs an error instead, since a transform
            // can only go with its GameObject.
            if (o is null || o.destroyed || o is Transform) return;
            // An asset (a texture, say) has no object or messages: it just goes.
            if (!(o is Component) && !(o is GameObject)) { o.destroyed = true; return; }
            var c0 = o as Component;
            var all = new List<GameObject>();
            if (c0 == null) Tree((GameObject)o, all);
            var comps = c0 != null ? new List<Component> { c0 } : all.SelectMany(g => g.comps).ToList();
            foreach (var c in comps)
                if (c is MonoBehaviour b && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
            foreach (var c in comps)
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) Coroutine.StopAll(b);
            }
            if (!(c0 is null)) { c0.gameObject.comps.Remove(c0); return; }
            foreach (var g in all) g.destroyed = true;
            var t = ((GameObject)o).transform;
            if (!(t.parentT is null)) t.parentT.children.Remove(t);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void EndOfFrame()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pending.Where(p => p.Value <= Time.now + 1e-6).ToList();
                if (due.Count == 0) return;
                pending.RemoveAll(p => p.Value <= Time.now + 1e-6);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        // Serialized fields: public or [SerializeField] in game types; every field of the engine's own types.
        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Object).Assembly);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool Ser(Type t)
        {
            // A list or array whose elements are themselves lists or arrays passes this test and
            // is copied here, while Unity's serializer skips such nested containers.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainClass(t)
                || (t.IsArray && t.GetArrayRank() == 1 && Ser(t.GetElementType()))
                || (IsList(t) && Ser(t.GetGenericArguments()[0]));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (Serialized(f) && Ser(f.FieldType)) yield return f;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // What the inspector leaves in a new component: empty lists and arrays, "" strings, instances of [Serializable] classes.
        internal static void InitFields(object o, int depth = 0)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsPlainClass(t) && depth < 7)
                {
                    var v = New(t);
                    InitFields(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            // Any struct is returned as it is, with or without [Serializable], so lists or class
            // instances held in its fields are shared with the clone; Unity serializes only
            // [Serializable] structs, field by field.
            if (v == null || t.IsValueType || t == typeof(string)) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 10) return null;
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(Copy(e, t.GetGenericArguments()[0], map, depth + 1));
                return n;
            }
            // The copy keeps the value's runtime type. Without SerializeReference, Unity
            // serializes a plain class field as its declared type, so a derived instance would
            // come back as the base class.
            var c = New(v.GetType());
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, self = src.self };
            var t = g.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src] = g;
            map[src.transform] = t;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var k = CloneTree(child.gameObject, map).transform;
                k.parentT = t;
                t.children.Add(k);
            }
            return g;
        }

        internal static Object Clone(Object original, Transform parent, Vector3 position, Quaternion rotation)
        {
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            hold++;
            GameObject g;
            try
            {
                g = CloneTree(src, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                g.name = src.name + "(Clone)";
                var t = g.transform;
                if (parent) t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            finally { hold--; }
            if (hold == 0 && g.activeInHierarchy) SyncTree(g);
            return map[original];
        }
    }
}
