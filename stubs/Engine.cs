// Stand-in for the Unity engine's object model and frame loop (UnityEngine): game objects and components,
// messages, coroutines, Instantiate and Destroy, and Engine.Frame, the one call that runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        // Unity's null rule: a destroyed object equals null.
        private static bool Gone(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = source.Clone(null);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            Engine.Wake(clone);
            return original is GameObject ? clone as T : clone.GetComponent<T>();
        }

        public static void Destroy(Object obj, float t = 0) {
            Engine.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Components added here get no Awake until Engine.Wake runs at the next Frame or on
        /// SetActive(true); Unity calls Awake at once when an active object gets a component.
        /// </summary>
        public GameObject(string name, params Type[] types) {
            this.name = name;
            activeSelf = true;
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in types.Where(type => type != typeof(RectTransform))) {
                AddComponent(type);
            }
            Engine.objects.Add(this);
        }

        private Component Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type, true)); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // Active objects only, as Unity does by default.
        public T[] GetComponentsInChildren<T>() {
            if (!activeInHierarchy) {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// Only Awake is sent on activation here; Unity also sends OnEnable and OnDisable when an
        /// object is shown or hidden.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
            if (value) {
                Engine.Wake(this);
            }
        }

        /// <summary>
        /// The options are ignored: with RequireReceiver, Unity logs an error when no component has
        /// the method, while this stub stays silent.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) { Message(methodName); }

        internal void Message(string methodName, object argument = null) {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                behaviour.Call(methodName, argument);
            }
        }

        internal IEnumerable<GameObject> Tree() {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(child => child.gameObject.Tree()));
        }

        // Copies the object, its components with their field values, and its children.
        internal GameObject Clone(Transform parent) {
            GameObject clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1)) {
                Component copy = clone.AddComponent(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        // Every field is copied, including private fields that are not serialized,
                        // and references into the copied hierarchy keep pointing at the original.
                        // Unity copies only serialized fields and redirects such references to the
                        // clone.
                        field.SetValue(copy, field.GetValue(component));
                    }
                }
                (copy as MonoBehaviour)?.Reset();
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
    }

    public class Behaviour : Component {
        /// <summary>
        /// Setting enabled sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal bool awoken, started;

        internal void Reset() { awoken = started = false; }

        // Calls a message method, private ones too, as Unity does.
        internal void Call(string methodName, object argument = null) {
            var key = new KeyValuePair<Type, string>(GetType(), methodName);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method)) {
                method = methods[key] = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method != null && !destroyed) {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            Engine.Advance(new Engine.Routine { owner = this, steps = routine });
            return new Coroutine();
        }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(routine => routine.owner == this); }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public Vector3 position {
            // Only positions add up here; Unity's Transform also applies the parent's rotation and
            // scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 world = position;
            if (parent != null) {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null) {
                parent.children.Add(this);
            }
            if (worldPositionStays) {
                position = world;
            }
        }
    }

    public class RectTransform : Transform {
        /// <summary>
        /// anchoredPosition is just localPosition's x and y here; in Unity it is measured from the
        /// anchors.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 sizeDelta { get; set; }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    public class WaitForEndOfFrame { }

    public static class Time {
        /// <summary>
        /// deltaTime is fixed at 0.02 s here, where Unity gives the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    // The host's part of Unity: the scene's objects and the frame loop.
    public static class Engine {
        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float until;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static int frameCount;

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // Starts an empty scene: no objects, default gravity, no input, time 0.
        public static void Clear() {
            Time.time = 0;
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            Physics2D.Reset();
            Input.SetMouse(false, Vector3.zero);
            Input.EndFrame();
        }

        // A prefab is an asset, not part of the scene: it gets no messages and is only copied.
        public static GameObject Prefab(GameObject prefab) {
            foreach (GameObject part in prefab.Tree()) {
                objects.Remove(part);
            }
            return prefab;
        }

        internal static void Wake(GameObject root) {
            if (!objects.Contains(root)) {
                return;
            }
            foreach (MonoBehaviour behaviour in root.Tree().Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.GetComponents<MonoBehaviour>())) {
                if (!behaviour.awoken) {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
        }

        // The components of the active objects.
        internal static List<T> Active<T>() {
            return objects.Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.GetComponents<T>()).ToList();
        }

        // Sends the message to each enabled behaviour of the active objects that is due for it.
        private static void Each(Func<MonoBehaviour, bool> due, string message) {
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && due(behaviour)) {
                    behaviour.Call(message);
                }
            }
        }

        // One frame, which is also one fixed step.
        public static void Frame() {
            frameCount++;
            Time.time += Time.deltaTime;
            foreach (GameObject obj in objects.Where(obj => obj.transform.parent == null).ToList()) {
                Wake(obj);
            }
            Each(behaviour => !behaviour.started && (behaviour.started = true), "Start");
            Each(behaviour => behaviour.started, "FixedUpdate");
            Physics2D.Step(Time.fixedDeltaTime);
            Resume(routine => routine.steps.Current is WaitForFixedUpdate);
            Each(behaviour => behaviour.started, "Update");
            Resume(routine => routine.frame < frameCount && (routine.steps.Current == null || routine.steps.Current is WaitForSeconds && Time.time >= routine.until));
            Resume(routine => routine.steps.Current is WaitForEndOfFrame);

            foreach (var entry in doomed.Where(entry => entry.Value <= Time.time).ToList()) {
                doomed.Remove(entry);
                Remove(entry.Key);
            }
            Input.EndFrame();
        }

        private static void Remove(Object obj) {
            GameObject gameObject = obj as GameObject;
            if (gameObject == null) {
                obj.destroyed = true;
                (obj as Component)?.gameObject.components.Remove((Component)obj);
                return;
            }
            foreach (GameObject part in gameObject.Tree().ToList()) {
                part.destroyed = true;
                part.components.ForEach(component => component.destroyed = true);
                objects.Remove(part);
            }
            gameObject.transform.SetParent(null);
        }

        internal static void Advance(Routine routine) {
            routines.Remove(routine);
            if (!routine.steps.MoveNext()) {
                return;
            }
            routine.frame = frameCount;
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.until = Time.time + (wait == null ? 0 : wait.seconds);
            routines.Add(routine);
        }

        private static void Resume(Func<Routine, bool> due) {
            foreach (Routine routine in routines.ToList()) {
                if (!routine.owner.gameObject.activeInHierarchy) {
                    routines.Remove(routine);
                } else if (routines.Contains(routine) && due(routine)) {
                    Advance(routine);
                }
            }
        }
    }
}
