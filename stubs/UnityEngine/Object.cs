// Stand-in for the Unity engine (UnityEngine.dll), not the engine itself: the object model
// (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, Transform) and a
// lifecycle driven by a frame loop that the start program calls (see Engine.RunFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private bool _destroyed;

        public Object()
        {
        }

        /// <summary>
        /// The constructor that the engine glue uses to create an object over a native pointer.
        /// </summary>
        protected Object(UIntPtr dummy)
        {
        }

        /// <summary>
        /// The engine's serialization hooks, which the glue's overrides replace.
        /// </summary>
        public virtual void Unity_Serialize(int depth)
        {
        }

        public virtual void Unity_Deserialize(int depth)
        {
        }

        public virtual void Unity_RemapPPtrs(int depth)
        {
        }

        public string name { get; set; }

        public HideFlags hideFlags { get; set; }

        internal bool IsDestroyed
        {
            get { return _destroyed; }
        }

        public int GetInstanceID()
        {
            // A runtime hash of the reference, which two live objects can share, while Unity gives
            // every live object its own instance ID.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Gives only the name, or null when no name was set; Unity's ToString also names the
            // object's type.
            return name;
        }

        /// <summary>
        /// Unity's Object compares equal to null once it is destroyed.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a._destroyed;
            bool bNull = ReferenceEquals(b, null) || b._destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && _destroyed);
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>
        /// The delay t is ignored and the object is removed at once, mid-frame; Unity waits t
        /// seconds and until after the current update loop before destroying it.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyAll();
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            obj._destroyed = true;
        }

        /// <summary>
        /// Does nothing, since this stub has no scene loading; Unity keeps the target alive when a
        /// new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Includes components on inactive objects and disabled behaviours, while Unity leaves
            // out objects that are not active; prefabs are not in All, so they are left out here
            // too.
            return GameObject.All.SelectMany(g => g.Components).Where(c => type.IsInstanceOfType(c)).Cast<Object>()
                .Concat(GameObject.All.Where(g => type.IsInstanceOfType(g))).ToArray();
        }

        /// <summary>
        /// Clones a GameObject (with its components and children), or the GameObject of a component
        /// and returns the clone's matching component; other objects are copied member by member.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go)
            {
                return go.Clone(null);
            }
            if (original is Component c)
            {
                int index = c.gameObject.Components.IndexOf(c);
                return c.gameObject.Clone(null).Components[index];
            }
            // A shallow copy, so reference-type fields are shared with the original; Unity's
            // Instantiate copies the serialized data of, for example, a ScriptableObject into new
            // objects.
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13
    }

    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();

        private bool _activeSelf = true;

        /// <summary>
        /// An asset rather than a scene object: its components get no lifecycle calls and it is
        /// not found by FindObjectOfType; Instantiate makes a scene copy of it.
        /// </summary>
        internal bool IsPrefab { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        private GameObject(string name, bool isPrefab)
        {
            this.name = name;
            IsPrefab = isPrefab;
            if (!isPrefab)
            {
                All.Add(this);
            }
            AddComponent<Transform>();
        }

        /// <summary>
        /// Makes a prefab, as the start program builds the assets that a scene would reference.
        /// </summary>
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            GameObject prefab = new GameObject(name, true);
            prefab.transform.parent = parent;
            return prefab;
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        /// <summary>
        /// Null until set, while a Unity object starts with the tag "Untagged".
        /// </summary>
        public string tag { get; set; }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return _activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            foreach (MonoBehaviour mb in IsPrefab ? new MonoBehaviour[0] : GetComponentsInChildren<MonoBehaviour>(true))
            {
                Engine.SetActive(mb, value);
            }
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            Components.Add(c);
            if (c is MonoBehaviour mb && !IsPrefab)
            {
                Engine.Register(mb);
            }
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        /// <summary>
        /// This object's components of type T and its children's, inactive ones included when
        /// asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(GetComponents<T>());
                foreach (Transform child in transform.Children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            // Searches inactive objects too; Unity's GetComponentInChildren without arguments only
            // finds components on active objects.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.Children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            // Engine.Call matches methods by argument count, so only receivers with one parameter
            // are called; Unity also calls a receiver that takes no parameter and logs an error
            // when no receiver exists, which does not happen here.
            foreach (Component c in Components.ToList())
            {
                Engine.Call(c, methodName, value);
            }
        }

        internal void RemoveComponent(Component c)
        {
            Engine.Unregister(c);
            Components.Remove(c);
        }

        internal void DestroyAll()
        {
            foreach (Transform child in transform.Children.ToList())
            {
                Destroy(child.gameObject);
            }
            transform.parent = null;
            foreach (Component c in Components.Skip(1).ToList())
            {
                Destroy(c);
            }
            All.Remove(this);
        }

        /// <summary>
        /// Copies this object, its components and children into the scene. References between
        /// the copied objects point at the copies, as the engine's Instantiate does; the copies'
        /// components are added (and awoken) once all are made.
        /// </summary>
        internal GameObject Clone(Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<GameObject, Component>> added = new List<KeyValuePair<GameObject, Component>>();
            GameObject copy = CloneHierarchy(parent, map, added);
            foreach (KeyValuePair<GameObject, Component> pair in added)
            {
                for (Type t = pair.Value.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(pair.Value) as Object;
                        if (!ReferenceEquals(value, null) && map.TryGetValue(value, out Object mapped))
                        {
                            f.SetValue(pair.Value, mapped);
                        }
                    }
                }
            }
            foreach (KeyValuePair<GameObject, Component> pair in added)
            {
                pair.Key.Attach(pair.Value);
            }
            return copy;
        }

        private GameObject CloneHierarchy(Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, Component>> added)
        {
            // Unity appends (Clone) again to a name that already ends with it, giving a doubled
            // suffix; here such a name is kept as it is, and child copies keep their names as in
            // Unity.
            GameObject copy = new GameObject(name.EndsWith("(Clone)") || parent != null ? name : name + "(Clone)");
            map[this] = copy;
            map[transform] = copy.transform;
            copy.layer = layer;
            copy.tag = tag;
            copy._activeSelf = _activeSelf;
            Transform t = copy.transform;
            t.localPosition = transform.localPosition;
            t.localScale = transform.localScale;
            t.localRotation = transform.localRotation;
            t.parent = parent;
            foreach (Component c in Components.Skip(1))
            {
                Component clone = c.CloneComponent();
                map[c] = clone;
                added.Add(new KeyValuePair<GameObject, Component>(copy, clone));
            }
            foreach (Transform child in transform.Children.ToList())
            {
                child.gameObject.CloneHierarchy(t, map, added);
            }
            return copy;
        }
    }

    public partial class Component : Object
    {
        public Component()
        {
        }

        protected Component(UIntPtr dummy) : base(dummy)
        {
        }

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }

        /// <summary>
        /// A new component of the same type, as the engine's Instantiate makes it: the engine's own
        /// state and the script's serialized fields (public or [SerializeField]) are copied, a
        /// serializable plain object among them as a copy of its own; other fields keep the values
        /// the script's constructor gives them.
        /// </summary>
        internal Component CloneComponent()
        {
            Component clone = (Component)Activator.CreateInstance(GetType(), true);
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Component).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized))
                    {
                        object value = f.GetValue(this);
                        if (!engine && value != null && !(value is Object) && value.GetType().IsClass && value.GetType().IsSerializable && !(value is string))
                        {
                            value = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                        }
                        f.SetValue(clone, value);
                    }
                }
            }
            return clone;
        }
    }

    public partial class Behaviour : Component
    {
        public Behaviour()
        {
        }

        protected Behaviour(UIntPtr dummy) : base(dummy)
        {
        }

        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    // Sent even when the object is inactive or its behaviour was never awoken;
                    // Unity calls OnEnable and OnDisable only for a behaviour on an active object.
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

    }

    public partial class MonoBehaviour : Behaviour
    {
        public MonoBehaviour()
        {
        }

        protected MonoBehaviour(UIntPtr dummy) : base(dummy)
        {
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine, this);
            Engine.Coroutines.Add(c);
            c.Step();
            return c;
        }

    }

    public partial class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        protected ScriptableObject(UIntPtr dummy) : base(dummy)
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public partial class Transform : Component, IEnumerable
    {
        private Transform _parent;

        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // Rotation is ignored: a parent at (1, 0, 0) with scale 2 and a local position of (1,
            // 1, 0) gives (3, 2, 0), which matches Unity only when every parent is unrotated.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Vector3.Scale(value - _parent.position, Vector3.Reciprocal(_parent.lossyScale)); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            // Returns the local rotation with no parent rotation combined in, unlike Unity's world
            // rotation.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                {
                    _parent.Children.Remove(this);
                }
                // Local position, rotation and scale are kept, so the world position moves with
                // the new parent; Unity's parent setter and SetParent(p) keep the world position
                // instead.
                _parent = value;
                if (value != null)
                {
                    value.Children.Add(this);
                }
            }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string childName)
        {
            // Matches the name of a direct child only; Unity's Find also accepts a path of names
            // separated by slashes.
            return Children.FirstOrDefault(c => c.gameObject.name == childName);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // Ignores rotation, as position does, so results match Unity only for unrotated
            // hierarchies.
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Vector3.Scale(point - position, Vector3.Reciprocal(lossyScale));
        }

        public void SetParent(Transform p)
        {
            parent = p;
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// A running coroutine: steps its enumerator each frame, waiting on what it yields.
    /// </summary>
    public sealed partial class Coroutine
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingOn;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            _stack.Push(routine);
            Owner = owner;
        }

        internal MonoBehaviour Owner { get; private set; }

        internal bool Done { get; private set; }

        internal void Step()
        {
            if (_waitingOn is WaitForSeconds w && Time.time < w.Until)
            {
                return;
            }
            if (_waitingOn is WWW www && !www.isDone)
            {
                return;
            }
            if (_waitingOn is Coroutine inner && !inner.Done)
            {
                return;
            }
            _waitingOn = null;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                // Any value other than WaitForSeconds, WWW or Coroutine, null included, waits only
                // until the next Step a frame later; Unity gives values such as WaitForEndOfFrame
                // or WaitForFixedUpdate their own timing.
                _waitingOn = top.Current;
                if (_waitingOn is WaitForSeconds wait)
                {
                    wait.Until = Time.time + wait.Seconds;
                }
                return;
            }
            Done = true;
            Engine.Coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;
        internal float Until;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// The engine's frame loop as the start program drives it: Awake when a component is added,
    /// Start before its first Update, then Update and OnGUI each frame; OnMouseDown on the object
    /// whose collider a new touch hits.
    /// </summary>
    public static class Engine
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> _awoken = new HashSet<MonoBehaviour>();
        private static readonly DateTime _startTime = DateTime.UtcNow;

        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>
        /// Awake (and OnEnable when enabled) as soon as the object is active in the scene; an
        /// inactive one is woken when it is activated.
        /// </summary>
        internal static void Register(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
            Wake(mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.gameObject.activeInHierarchy && _awoken.Add(mb))
            {
                Call(mb, "Awake");
                if (mb.enabled)
                {
                    Call(mb, "OnEnable");
                }
            }
        }

        internal static void SetActive(MonoBehaviour mb, bool active)
        {
            if (!_awoken.Contains(mb))
            {
                Wake(mb);
            }
            else if (mb.enabled && mb.gameObject.activeInHierarchy == active)
            {
                Call(mb, active ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Unregister(Component c)
        {
            if (c is MonoBehaviour mb && _behaviours.Remove(mb))
            {
                Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                Coroutines.RemoveAll(co => co.Owner == mb);
                _started.Remove(mb);
                _awoken.Remove(mb);
            }
        }

        /// <summary>
        /// Calls the most derived method of that name (any access) taking the given arguments.
        /// </summary>
        internal static void Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(Flags | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == args.Length);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return mb.enabled && mb.gameObject != null && mb.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Runs one frame: Start for new behaviours, Update, coroutines, OnGUI.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            float now = (float)(DateTime.UtcNow - _startTime).TotalSeconds;
            Time.deltaTime = deltaTime;
            Time.realtimeSinceStartup = now;
            Time.time += deltaTime * Time.timeScale;
            foreach (MonoBehaviour mb in _behaviours.ToList())
            {
                if (Runs(mb) && _started.Add(mb))
                {
                    Call(mb, "Start");
                }
            }
            foreach (Touch touch in Input.touches)
            {
                RaycastHit hit;
                if (touch.phase == TouchPhase.Began && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit, float.MaxValue, ~0))
                {
                    foreach (MonoBehaviour mb in hit.collider.gameObject.GetComponents<MonoBehaviour>())
                    {
                        Call(mb, "OnMouseDown");
                    }
                }
            }
            foreach (MonoBehaviour mb in _behaviours.ToList())
            {
                if (Runs(mb) && _behaviours.Contains(mb))
                {
                    Call(mb, "Update");
                }
            }
            foreach (Coroutine c in Coroutines.ToList())
            {
                c.Step();
            }
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in _behaviours.ToList())
            {
                if (Runs(mb) && _behaviours.Contains(mb))
                {
                    Call(mb, "OnGUI");
                }
            }
            GUI.EndFrame();
            Input.EndFrame();
        }

        /// <summary>
        /// Sends OnApplicationPause to every behaviour, as the engine does when the app is
        /// suspended or resumed.
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in _behaviours.ToList())
            {
                Call(mb, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Destroys every object, calling OnDestroy, as the engine does on quit.
        /// </summary>
        public static void Shutdown()
        {
            foreach (GameObject go in GameObject.All.ToList())
            {
                Object.Destroy(go);
            }
        }
    }
}
