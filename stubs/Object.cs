// Stand-in for the engine's object model (UnityEngine): objects, game objects, components,
// the transform hierarchy, coroutines and the frame loop. A plain stand-in, no renderer.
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
        internal bool destroyed;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (!(original is GameObject go))
            {
                // Instantiating a component here clones only that component object, with no new
                // game object, whereas Unity copies the component's whole game object and returns
                // the copy's component.
                return (T)original.MemberwiseClone();
            }
            var map = new Dictionary<Object, Object>();
            var copy = Copy(go, map, null);
            copy.name = go.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.TryGetValue(o, out var mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                        else if (v is Object[] arr)
                        {
                            var a = (Object[])arr.Clone();
                            for (int i = 0; i < a.Length; i++)
                            {
                                if (a[i] is Object e && map.TryGetValue(e, out var m)) a[i] = m;
                            }
                            f.SetValue(c, a);
                        }
                    }
                }
            }
            return copy as T;
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = (GameObject)src.MemberwiseClone();
            map[src] = go;
            go.components = src.components.Select(c => { var cc = (Component)c.MemberwiseClone(); cc.gameObject = go; cc.started = cc.enableCalled = cc.visible = false; if (cc is Renderer r) r.ownMaterial = false; map[c] = cc; return cc; }).ToList();
            go.transform = (Transform)map[src.transform];
            go.transform.children = new List<Transform>();
            go.transform.parentRaw = parent;
            parent?.children.Add(go.transform);
            SceneManager.active.objects.Add(go);
            foreach (var child in src.transform.children.ToList())
            {
                Copy(child.gameObject, map, go.transform);
            }
            return go;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.toDestroy.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public int layer;

        /// <summary>
        /// Of the types passed, only RectTransform has an effect, choosing the kind of transform,
        /// whereas Unity adds a component of each type given.
        /// </summary>
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            SceneManager.active.objects.Add(this);
        }

        public bool activeSelf { get { return activeSelfRaw; } }
        public bool active { get { return activeSelfRaw; } }
        public bool activeInHierarchy { get { return activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// SetActive(false) calls no OnDisable here, and SetActive(true) calls no OnEnable at once:
        /// clearing enableCalled makes Engine.Frame call OnEnable on the next frame, whereas Unity
        /// calls both right away.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelfRaw = value;
            if (!value)
            {
                foreach (var b in GetComponentsInChildren<Behaviour>(true)) b.enableCalled = false;
            }
        }

        public T GetComponent<T>() where T : class
        {
            return components.FirstOrDefault(c => c is T && !c.destroyed) as T;
        }

        public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// No Awake or OnEnable is called here; OnEnable and Start come at the next Engine.Frame,
        /// while Unity calls Awake and OnEnable during AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var c = Activator.CreateInstance<T>();
            c.gameObject = this;
            components.Add(c);
            Engine.FillSerialized(c, 0);
            foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(x => r.type.IsInstanceOfType(x))) components.Add((Component)Activator.CreateInstance(r.type));
                components.Last().gameObject = this;
            }
            return c;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            var list = new List<T>();
            if (includeInactive || activeSelfRaw)
            {
                list.AddRange(components.OfType<T>());
                foreach (var child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            return SceneManager.active.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        /// Calls the method on every component that has it, the most derived declaration first.
        public void SendMessage(string methodName, object value = null)
        {
            // A string argument is converted to the method's parameter type, so "3" reaches an int
            // parameter as 3, and a message no component has passes silently; Unity passes the
            // value unconverted and by default logs an error when there is no receiver.
            foreach (var c in components.ToList())
            {
                var m = Engine.Find(c.GetType(), methodName, value == null ? 0 : 1) ?? Engine.Find(c.GetType(), methodName, 0);
                if (m == null) continue;
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : value is string s && ps[0].ParameterType != typeof(string) ? Convert.ChangeType(s, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : value;
                m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
        }
    }

    public class Component : Object
    {
        internal bool started, enableCalled, visible;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabledRaw = true;
        /// <summary>
        /// Setting enabled to false calls no OnDisable here, unlike Unity; once re-enabled,
        /// OnEnable runs at the next frame.
        /// </summary>
        public bool enabled { get { return enabledRaw; } set { enabledRaw = value; if (!value) enableCalled = false; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            if (gameObject.activeInHierarchy) Engine.Step(new Engine.Routine { owner = this, body = routine });
            else Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
        }
        public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null)); }
        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRaw;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentRaw; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentRaw?.children.Remove(this);
                parentRaw = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                localScale = Vector3.Divide(s, value == null ? new Vector3(1, 1, 1) : value.lossyScale);
            }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        internal Vector3 lossyScale { get { return parentRaw == null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentRaw == null ? localPosition : parentRaw.position + parentRaw.rotation * Vector3.Scale(parentRaw.lossyScale, localPosition); }
            set { localPosition = parentRaw == null ? value : Vector3.Divide(Quaternion.Inverse(parentRaw.rotation) * (value - parentRaw.position), parentRaw.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return parentRaw == null ? localRotation : parentRaw.rotation * localRotation; }
            set { localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0, 0, 1); }
            set { if (value.magnitude > 1e-6f) rotation = Quaternion.LookRotation(value); }
        }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { forward = worldPosition - position; }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin, anchorMax, pivot, anchoredPosition, sizeDelta;

        /// <summary>
        /// The size goes straight into sizeDelta, which matches Unity only when the anchors
        /// coincide, since Unity subtracts the parent's size times the anchor spread.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }

    /// The frame loop that the engine runs; the host part calls Frame.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
        }
        static int frameCount;

        internal static readonly List<Object> toDestroy = new List<Object>();
        static List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                methods[(type, name, args)] = m;
            }
            return m;
        }

        static void Call(Component c, string name)
        {
            if (!c.destroyed) Find(c.GetType(), name, 0)?.Invoke(c, null);
        }

        /// What the saved scene holds for a new script: empty arrays and lists, fresh [Serializable] instances.
        internal static void FillSerialized(object obj, int depth)
        {
            foreach (var f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var t = f.FieldType;
                if (f.GetValue(obj) != null || f.IsInitOnly || depth > 6) continue;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t))
                {
                    var v = Activator.CreateInstance(t);
                    FillSerialized(v, depth + 1);
                    f.SetValue(obj, v);
                }
            }
        }

        internal static void Step(Routine r)
        {
            try
            {
                if (r.body.MoveNext())
                {
                    r.wait = r.body.Current;
                    r.until = r.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
                    r.frame = frameCount;
                    routines.Add(r);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        static void Resume(Func<Routine, bool> ready)
        {
            var now = routines.Where(r => ready(r)).ToList();
            routines = routines.Except(now).ToList();
            foreach (var r in now.Where(r => !r.owner.destroyed && r.owner.gameObject.activeInHierarchy)) Step(r);
        }

        static void Each(string name, IEnumerable<Behaviour> list, Func<Behaviour, bool> first = null)
        {
            foreach (var b in list.ToList())
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && (first == null || first(b)))
                {
                    try { Call(b, name); }
                    catch (Exception e) { Debug.Log(e.InnerException ?? e); }
                }
            }
        }

        /// Runs one frame: OnEnable, Start, Update, coroutines, OnGUI, visibility, end of frame.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            frameCount++;
            DestroyPending();
            var all = SceneManager.active.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
            // The loop calls OnEnable, Start and Update but no Awake, FixedUpdate or LateUpdate,
            // which Unity's loop also calls.
            Each("OnEnable", all, b => !b.enableCalled && (b.enableCalled = true));
            Each("Start", all, b => !b.started && (b.started = true));
            Each("Update", all);
            Resume(r => !(r.wait is WaitForEndOfFrame) && r.frame < frameCount && Time.time >= r.until);
            GUI.drawn.Clear();
            // OnGUI runs once per frame here, whereas Unity calls it more than once per frame, at
            // least for layout and for repaint.
            Each("OnGUI", all);
            var cam = Camera.main;
            foreach (var rd in SceneManager.active.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<Renderer>().ToList())
            {
                // A renderer counts as seen when the main camera sees its transform's position,
                // whereas Unity judges visibility by the renderer's bounds against any camera.
                bool seen = cam != null && rd.enabled && cam.Sees(rd.transform.position);
                if (seen != rd.visible)
                {
                    rd.visible = seen;
                    Each(seen ? "OnBecameVisible" : "OnBecameInvisible", rd.gameObject.components.OfType<MonoBehaviour>());
                }
            }
            Resume(r => r.wait is WaitForEndOfFrame);
            DestroyPending();
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        // Objects destroyed by messages between frames go before the frame, the others at its end.
        static void DestroyPending()
        {
            foreach (var o in toDestroy.ToList())
            {
                if (o is GameObject g) Remove(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            toDestroy.Clear();
        }

        internal static void Remove(GameObject g)
        {
            foreach (var c in g.transform.children.ToList()) Remove(c.gameObject);
            Each("OnDestroy", g.components.OfType<Behaviour>());
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            g.transform.parentRaw?.children.Remove(g.transform);
            SceneManager.active.objects.Remove(g);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        public int buildIndex;
        internal List<GameObject> objects = new List<GameObject>();
        public GameObject[] GetRootGameObjects() { return objects.Where(g => g.transform.parent == null).ToArray(); }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene { buildIndex = -1 };
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static string pending;

        /// Host part: the scenes of the build, in build order.
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string name) { pending = name; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            int index = scenes.FindIndex(s => s.name == pending);
            pending = null;
            foreach (var g in active.objects.ToList()) Engine.Remove(g);
            active = new Scene { name = scenes[index].name, buildIndex = index };
            scenes[index].build();
        }
    }
}
