// Stand-in for the Unity engine: objects, game objects, components, transforms and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            EngineRuntime.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            EngineRuntime.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManager.DontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t)
        {
            foreach (GameObject go in EngineRuntime.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (t == typeof(GameObject)) return go;
                foreach (Component c in go.components)
                    if (t.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) return c;
            }
            return null;
        }
        /// <summary>
        /// Only components are collected, so asking for GameObject gives an empty array in this
        /// stub, unlike Unity, which returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineRuntime.Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T tc) list.Add(tc);
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            Object o = Clone(original, null, false, default, default);
            TransformOf(o).SetParent(parent, worldPositionStays);
            return (T)o;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

        static Transform TransformOf(Object o) => o is GameObject g ? g.transform : ((Component)o).transform;

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
                return EngineRuntime.CloneAsset(original);
            GameObject src = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) Cloner.CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParentNoActivation(parent, false);
            if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            copy.RefreshActive();
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.layer = src.layer;
            go.tag = src.tag;
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParentNoActivation(go.transform, false);
            }
            return go;
        }
    }

    /// Copies the serialized fields of a component as Unity's Instantiate does.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        static FieldInfo[] Fields(Type t)
        {
            lock (cache)
            {
                if (cache.TryGetValue(t, out var f)) return f;
                var list = new List<FieldInfo>();
                for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
                    foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsNotSerialized || fi.IsInitOnly) continue;
                        bool engineField = x.Assembly == engine;
                        if (!engineField && !fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) continue;
                        if (typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                        if (!engineField && !Serializable(fi.FieldType)) continue;
                        list.Add(fi);
                    }
                return cache[t] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists whose elements are themselves arrays or lists pass this test and
            // get copied here, whereas Unity does not serialize multidimensional arrays or nested
            // containers and so leaves them out of a clone.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Fields whose type derives from UnityEvent are not copied on clone in this stub,
            // while Unity serializes UnityEvent fields and copies their persistent listeners to
            // the clone.
            if (typeof(Events.UnityEvent).IsAssignableFrom(t)) return false;
            return t.IsSerializable && !t.IsInterface && !t.IsAbstract && t.Namespace?.StartsWith("System") != true;
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo fi in Fields(from.GetType()))
                fi.SetValue(to, Value(fi.GetValue(from), map));
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    {
                        Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
                        return n;
                    }
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        IList n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) n.Add(Value(e, map));
                        return n;
                    }
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsSerializable && t.Namespace?.StartsWith("System") != true && !typeof(Delegate).IsAssignableFrom(t))
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] Transform tr;
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool hierActive;
        [NonSerialized] internal bool prefabRoot;
        [NonSerialized] internal int sceneHandle;
        [NonSerialized] internal readonly long order;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool activate)
        {
            this.name = name;
            order = EngineRuntime.Register(this);
            sceneHandle = SceneManager.HandleForNewObjects;
            tr = new Transform();
            Attach(tr);
            if (activate) RefreshActive();
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) tr = t;
            components.Add(c);
        }
        internal void ReplaceTransform(Transform t)
        {
            components.Remove(tr);
            foreach (Transform child in tr.children.ToArray()) child.SetParentNoActivation(t, false);
            t.go = this;
            tr = t;
            components.Insert(0, t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public Scene scene => new Scene(transform.root.gameObject.sceneHandle);
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => hierActive;

        /// True while this object and every parent is active and it is no prefab.
        internal bool ComputeActive() => !destroyed && activeSelfValue && !prefabRoot && (tr.parent == null ? true : tr.parent.gameObject.hierActive);

        internal void RefreshActive()
        {
            bool now = ComputeActive();
            if (now == hierActive) return;
            hierActive = now;
            foreach (Component c in components.ToArray())
                if (c is Behaviour b)
                {
                    if (now) b.HandleActivate(); else b.HandleDeactivate();
                }
            foreach (Transform child in tr.children.ToArray()) child.gameObject.RefreshActive();
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            RefreshActive();
        }


        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform))
            {
                if (tr is RectTransform existing) return existing;
                var rt = new RectTransform();
                rt.CopyLocal(tr);
                Transform p = tr.parent;
                if (p != null) p.children.Remove(tr);
                ReplaceTransform(rt);
                if (p != null) rt.SetParentNoActivation(p, false);
                return rt;
            }
            foreach (RequireComponent rc in t.GetCustomAttributes<RequireComponent>(true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (hierActive && c is Behaviour b) b.HandleActivate();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !hierActive && !prefabRoot && !InPrefab()) return default;
            foreach (Component c in components) if (c is T tc && !c.destroyed) return tc;
            foreach (Transform child in tr.children)
            {
                T r = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeSelfValue) return;
            foreach (Component c in components) if (c is T tc && !c.destroyed) list.Add(tc);
            foreach (Transform child in tr.children) child.gameObject.Collect(list, includeInactive);
        }
        /// <summary>
        /// Inactive game objects are searched too in this stub, while Unity's overload without
        /// includeInactive skips components on inactive game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components) if (c is T tc && !c.destroyed) return tc;
            return default;
        }
        internal bool InPrefab() => tr.root.gameObject.prefabRoot;

        public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    found |= mb.CallMessage(method, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver on " + name);
        }

    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 lp = Vector3.zero;
        [NonSerialized] Quaternion lr = Quaternion.identity;
        [NonSerialized] Vector3 ls = Vector3.one;

        internal void CopyLocal(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public void SetAsLastSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Add(this); } }
        /// <summary>
        /// Only a direct child whose name matches exactly is found here, while Unity's
        /// Transform.Find also takes a slash-separated path such as "Arm/Hand" and follows it down
        /// the hierarchy.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            SetParentNoActivation(p, worldPositionStays);
            go.RefreshActive();
        }
        internal void SetParentNoActivation(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 wsc = lossyScale;
            if (p is null || p.destroyed) p = null;
            if (p == null && parentT != null) go.sceneHandle = parentT.root.gameObject.sceneHandle;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lr * Vector3.Scale(ls, p) + lp;
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 r = lr * Vector3.Scale(ls, v);
            return parentT == null ? r : parentT.TransformVector(r);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(Vector3 t, Space space) { position += space == Space.Self ? TransformDirection(t) : t; }
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (space == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 up)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, up);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// This is a plain field here, so setting it moves nothing, whereas in Unity
        /// anchoredPosition is tied to the transform's local position.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Only pivot gets an initial value, so new anchors start at (0, 0) in this stub, unlike
        /// Unity, where a new RectTransform has both anchors at (0.5, 0.5).
        /// </summary>
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
