// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with the life cycle called by name, Instantiate that
// deep-copies a tree and re-points its references, and Engine, the host's frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }
        internal bool destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static GameObject Instantiate(GameObject original, Transform parent) {
            // Every field of each copied GameObject and component is copied, private ones
            // included, and listeners added at run time are kept, pointed at the copies; Unity's
            // Instantiate copies only serialized fields, so there the clone's other fields start
            // from their initializers and such listeners are not carried over.
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (Transform t in original.transform.Tree()) {
                map[t.gameObject] = Copy(t.gameObject);
                foreach (Component c in t.gameObject.components) {
                    map[c] = Copy(c);
                }
            }
            foreach (object copy in map.Values.ToList()) {
                Remap(copy, map);
            }
            var clone = (GameObject)map[original];
            clone.name += "(Clone)";
            foreach (object o in map.Values) {
                if (o is GameObject go) {
                    Engine.objects.Add(go);
                } else if (o is Behaviour b) {
                    b.awoken = b.started = false;
                }
            }
            clone.transform.parentTransform = null;
            clone.transform.SetParent(parent);
            if (clone.activeInHierarchy) {
                clone.Cascade(true);
            }
            return clone;
        }

        static object Copy(object o) {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        // Points every reference into the copied tree at the copy: objects, list items, delegates
        // (event listeners) and [Serializable] classes of the game's assembly.
        static void Remap(object o, Dictionary<object, object> map) {
            for (Type t = o.GetType(); t != null; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!f.FieldType.IsValueType) {
                        f.SetValue(o, RemapValue(f.GetValue(o), map));
                    }
                }
            }
        }

        static object RemapValue(object v, Dictionary<object, object> map) {
            if (v == null || v is string || v is Object && !map.ContainsKey(v)) {
                return v;
            }
            if (map.TryGetValue(v, out object mapped)) {
                return mapped;
            }
            if (v is Delegate d) {
                return d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            if (v is IList list) {
                IList copy = v is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(v.GetType());
                for (int i = 0; i < list.Count; i++) {
                    object item = RemapValue(list[i], map);
                    if (copy is Array) {
                        copy[i] = item;
                    } else {
                        copy.Add(item);
                    }
                }
                return copy;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly == typeof(Object).Assembly) {
                object copy = map[v] = Copy(v);
                Remap(copy, map);
                return copy;
            }
            return v;
        }

        // Destroys at the end of this frame, or after t seconds.
        public static void Destroy(Object obj, float t = 0f) {
            if (obj != null) {
                Engine.destroys.Add((obj, Time.time + t));
            }
        }

        internal void DestroyNow() {
            if (destroyed) {
                return;
            }
            if (this is GameObject go) {
                go.transform.SetParent(null);
                foreach (Transform child in go.transform.children.ToList()) {
                    child.gameObject.DestroyNow();
                }
                foreach (Component c in go.components.ToList()) {
                    c.DestroyNow();
                }
                Engine.objects.Remove(go);
            } else if (this is Component c) {
                // Only OnDestroy is called here; Unity calls OnDisable first on a behaviour that
                // is enabled and active.
                if (c is Behaviour b && b.awoken) {
                    b.Call("OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }

        // The stand-in host loads no second scene, so there is nothing to keep an object from.
        public static void DontDestroyOnLoad(Object target) {
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; private set; }
        public string tag = "Untagged";

        // A GameObject has a RectTransform in place of a Transform when one is asked for.
        public GameObject(string name, params Type[] components) {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components.Where(t => t != typeof(RectTransform))) {
                AddComponent(t);
            }
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) {
                Cascade(value);
            }
        }

        // Wakes (Awake once, then OnEnable) or puts to sleep the tree, parents first; an object
        // that turns itself off in Awake holds back its children.
        internal void Cascade(bool on) {
            foreach (Component c in components.ToList()) {
                if (c is Behaviour b) {
                    if (on) {
                        b.Wake();
                        if (!activeInHierarchy) {
                            return;
                        }
                    } else {
                        // Going inactive stops this behaviour's coroutines but calls no OnDisable,
                        // which Unity calls on each enabled behaviour.
                        b.generation++;
                    }
                }
            }
            foreach (Transform child in transform.children.ToList()) {
                if (child.gameObject.active) {
                    child.gameObject.Cascade(on);
                }
            }
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // The serializer leaves a public list empty, not null.
            foreach (FieldInfo f in type.GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))) {
                if (f.GetValue(c) == null) {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) {
                b.Wake();
            }
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() {
            return transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        // Calls the method of that name, private or public, on every behaviour of this object.
        public void SendMessage(string methodName, object value = null) {
            // With no receiver this does nothing, whereas Unity's SendMessage by default logs an
            // error when no component has the method.
            foreach (Behaviour b in components.OfType<Behaviour>().ToList()) {
                b.Call(methodName, value);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() {
            return gameObject.GetComponentsInChildren<T>();
        }

        public bool CompareTag(string tag) {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, started;
        // Raised when the object goes inactive; a coroutine of an older generation stops.
        internal int generation;

        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        internal void Wake() {
            if (!awoken) {
                awoken = true;
                Call("Awake");
            }
            if (isActiveAndEnabled) {
                Call("OnEnable");
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Finds the most derived method of that name, private or public; an exception is logged, as
        // the engine does, and the frame goes on.
        internal void Call(string name, object value = null) {
            int count = value == null ? 0 : 1;
            if (!methods.TryGetValue((GetType(), name, count), out MethodInfo m)) {
                for (Type t = GetType(); m == null && t != typeof(Component); t = t.BaseType) {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                }
                methods[(GetType(), name, count)] = m;
            }
            try {
                m?.Invoke(this, count == 0 ? null : new[] { value });
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(string methodName) {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
        }

        // Runs to the first yield at once, like the engine; WaitForSeconds or null resume it later.
        public void StartCoroutine(IEnumerator routine) {
            var r = new Engine.Routine { owner = this, generation = generation, routine = routine };
            if (r.Resume()) {
                // A null yield sets the wake time to the current time, so a routine started in
                // Update resumes again in the same frame's coroutine pass of Engine.Step, where
                // Unity waits for the next frame; Unity also refuses to start a coroutine on an
                // inactive object, which this runs anyway.
                Engine.routines.Add(r);
            }
        }
    }

    public class Transform : Component {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        // World position; the stand-in's transforms only translate.
        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform p) {
            // The local position is kept, so the world position moves with the new parent; Unity's
            // SetParent keeps the world position by default.
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        // A path of child names, such as "Box Effect/Box".
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) {
                    return null;
                }
            }
            return t;
        }

        internal IEnumerable<Transform> Tree() {
            return new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));
        }
    }

    public class RectTransform : Transform {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;
        /// <summary>
        /// These are fields of their own here; in Unity they are tied to sizeDelta and
        /// anchoredPosition.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Taken from sizeDelta around a centred pivot; Unity's rect also depends on the pivot and
        /// anchors, and equals this only for a centred pivot and anchors that meet at a point.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            if (axis == Axis.Horizontal) {
                sizeDelta.x = size;
            } else {
                sizeDelta.y = size;
            }
        }
    }

    // The host's side: steps frames, delivers key presses, and resets for a fresh scene.
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static List<Routine> routines = new List<Routine>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly List<string> log = new List<string>();
        public static bool quit;

        internal class Routine {
            public MonoBehaviour owner;
            public int generation;
            public IEnumerator routine;
            public float wake;

            public bool Resume() {
                if (!routine.MoveNext()) {
                    return false;
                }
                wake = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0f);
                return true;
            }
        }

        // One frame: Start before a behaviour's first Update, Update, coroutines, then the
        // destroys that fall due.
        public static void Step(float deltaTime) {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<Behaviour> live = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Behaviour>().ToList();
            foreach (Behaviour b in live.Where(b => !b.started && b.isActiveAndEnabled)) {
                b.started = true;
                b.Call("Start");
            }
            // Unity also runs FixedUpdate and LateUpdate each frame; only Start and Update are
            // called here.
            foreach (Behaviour b in live.Where(b => b.started && b.isActiveAndEnabled)) {
                b.Call("Update");
            }
            foreach (Routine r in routines.ToList()) {
                if (r.owner.destroyed || r.owner.generation != r.generation) {
                    routines.Remove(r);
                } else if (r.wake <= Time.time && !r.Resume()) {
                    routines.Remove(r);
                }
            }
            keysUp.Clear();
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList()) {
                destroys.Remove(d);
                d.obj.DestroyNow();
            }
        }

        public static void KeyUp(KeyCode key) {
            keysUp.Add(key);
        }

        // Destroys everything for a fresh scene, with empty PlayerPrefs, the clock at 0 and the
        // editor's platform.
        public static void Reset() {
            foreach (GameObject go in objects.ToList()) {
                go.DestroyNow();
            }
            destroys.Clear();
            routines.Clear();
            keysUp.Clear();
            log.Clear();
            quit = false;
            Time.time = 0f;
            PlayerPrefs.DeleteAll();
            Application.platform = RuntimePlatform.LinuxEditor;
        }
    }
}
