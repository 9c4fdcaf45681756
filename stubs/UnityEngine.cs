// Stand-in for the Unity engine's object model (UnityEngine): objects, components, transforms, the
// life cycle of scripts, Instantiate and Destroy, and the player loop that the host drives through
// Engine. Not Unity and no renderer: only what the game's scripts call, doing the same work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// In this stub the type is dropped, so AddComponent adds no required component, unlike
        /// Unity, which adds each component the attribute names.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public enum Space { World, Self }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) Engine.destroyQueue.Add((obj, Time.time + t));
        }

        // Scripts of the type on active objects, in the order the objects were made.
        public static Object[] FindObjectsOfType(Type type) => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)))
        {
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Behaviour b) Engine.behaviours.Add(b);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(components.Where(c => !c.destroyed).OfType<T>());
        }

        /// <summary>
        /// In this stub only a whole name matches, whereas Unity reads a name that holds '/' as a
        /// path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Here only a method with exactly one parameter is called, and a message that no script
        /// receives passes silently. Unity also calls a receiver that has no parameters and, by
        /// default, logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, methodName, value);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        [NonSerialized] internal bool awoken, started;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => on && go != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<IEnumerator> routines = new List<IEnumerator>();

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == (object)this && t.method == methodName);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null));
        /// <summary>
        /// In this stub the routine starts even on an inactive object, whereas Unity refuses to
        /// start it and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            routines.Add(routine);
            Engine.Step(this, routine);
            return new Coroutine();
        }
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (was != gameObject.activeInHierarchy)
            {
                if (was) Engine.Deactivate(gameObject); else Engine.Activate(gameObject);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent == null ? v : parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent != null) p = parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 sizeDelta;
    }

    // The host's side of the engine: it runs frames, presses the screen and resets between tests.
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Timer> timers = new List<Timer>();
        internal static List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static double gameTime;
        static float fixedTime;

        // Exceptions that scripts threw: logged and passed over, as Unity does.
        public static List<Exception> errors = new List<Exception>();
        public const float frameTime = 1 / 60f;

        public static void Press() => Input.down = true;
        public static void Release() => Input.up = true;

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            Time.deltaTime = frameTime * Time.timeScale;
            gameTime += Time.deltaTime;
            Time.time = (float)gameTime;

            List<Action> queued = nextFrame.ToList();
            nextFrame.Clear();
            queued.ForEach(a => Guard(a));

            StartPending();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in Started()) Update(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }

            StartPending();
            // In this stub no LateUpdate is ever sent, so such methods never run, unlike Unity,
            // which calls them after every Update.
            foreach (Behaviour b in Started()) Update(b, "Update");
            Input.down = Input.up = false;

            foreach (Timer t in timers.Where(t => t.due <= gameTime).OrderBy(t => t.due).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.rate < 0) timers.Remove(t); else t.due += Math.Max(t.rate, 1e-4f);
                if (t.owner.destroyed) timers.Remove(t);
                else Guard(() => Method(t.owner.GetType(), t.method, 0).Invoke(t.owner, null));
            }

            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().Where(m => m.routines.Count > 0).ToList())
            {
                foreach (IEnumerator r in m.routines.ToList()) Step(m, r);
            }

            DG.Tweening.DOTween.Tick(Time.deltaTime);

            foreach (var d in destroyQueue.Where(d => d.due <= gameTime + 1e-6).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
            SceneManagement.SceneManager.LoadPending();
        }

        // Clears the world between tests: objects, timers, tweens, time and saved values in memory.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            timers.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            errors.Clear();
            DG.Tweening.DOTween.Clear();
            gameTime = fixedTime = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Input.down = Input.up = false;
            Physics.touching.Clear();
            SceneManagement.SceneManager.pending = null;
            PlayerPrefs.Load(null);
            AndroidJavaObject.calls.Clear();
        }

        static List<Behaviour> Started() => behaviours.Where(b => b.started).ToList();

        // A script that an earlier one turned off in this pass is passed over.
        static void Update(Behaviour b, string message)
        {
            if (!b.destroyed && b.isActiveAndEnabled) Send(b, message);
        }

        static void StartPending()
        {
            foreach (Behaviour b in behaviours.Where(b => b.awoken && !b.started).ToList())
            {
                if (!b.on || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        internal static void Step(MonoBehaviour m, IEnumerator r)
        {
            // In this stub a WaitForSeconds counts its own field down, so yielding the same
            // instance twice waits only the first time. Any other yielded value, a nested
            // coroutine included, resumes on the next frame, whereas Unity waits for a nested
            // coroutine to finish.
            if (r.Current is WaitForSeconds w)
            {
                if (w.seconds > 0)
                {
                    w.seconds -= Time.deltaTime;
                    if (w.seconds > 0) return;
                }
            }
            bool more = false;
            Guard(() => more = r.MoveNext());
            if (!more) m.routines.Remove(r);
        }

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
            {
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            }
            return methods[(type, name, args)] = mi;
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            // In this stub a message method that returns IEnumerator, such as a Start written as a
            // coroutine, only builds its iterator and none of its body runs, whereas Unity runs it
            // as a coroutine.
            MethodInfo mi = Method(b.GetType(), message, args.Length);
            if (mi != null && !b.destroyed) Guard(() => mi.Invoke(b, args));
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t ? t.InnerException : e;
                errors.Add(inner);
                Debug.LogError(inner);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.on && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (go.activeInHierarchy && !b.destroyed) Wake(b);
            }
            foreach (Transform c in go.transform.children.ToList())
            {
                if (c.gameObject.active && go.activeInHierarchy) Activate(c.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>())
            {
                if (b.awoken && b.on) Send(b, "OnDisable");
                (b as MonoBehaviour)?.routines.Clear();
            }
            foreach (Transform c in go.transform.children.ToList())
            {
                if (c.gameObject.active) Deactivate(c.gameObject);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // In this stub a destroyed component gets neither OnDisable nor OnDestroy, whereas
            // Unity sends OnDisable to an enabled, active script and OnDestroy to one that was
            // awoken.
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            // In this stub scripts on a destroyed object get OnDestroy with no OnDisable first,
            // unlike Unity, which disables active, enabled scripts before destroying them.
            foreach (Behaviour b in go.components.OfType<Behaviour>())
            {
                if (b.awoken) Send(b, "OnDestroy");
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            go.destroyed = true;
            go.components.ForEach(k => k.destroyed = true);
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent == null)
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            else
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            if (copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            var copy = new GameObject(source.name, st is RectTransform) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            Transform ct = copy.transform;
            if (st is RectTransform rect) ((RectTransform)ct).sizeDelta = rect.sizeDelta;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var k = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(k);
                map[c] = k;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = ct;
                ct.children.Add(cc.transform);
            }
            return copy;
        }

        // Copies what Unity serializes: every field of the engine's own types, public and
        // [SerializeField] fields of scripts; references inside the copied tree point at the copy.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // In this stub public readonly fields are copied too, though Unity serializes
                    // no readonly field.
                    if (f.IsNotSerialized || (t.Assembly != engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            // In this stub only generic lists are rebuilt: an array or an instance of a
            // serializable plain class keeps the same reference in the clone, whereas Unity gives
            // the clone its own copy.
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
