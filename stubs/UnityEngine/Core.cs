// Stand-in for the Unity engine: objects, components, prefabs and the frame loop that calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal virtual bool Alive => !destroyed;

        // A destroyed object compares equal to null, as the scripts' null checks expect.
        public static bool operator ==(Object a, Object b) => a is null || !a.Alive ? b is null || !b.Alive : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Returns the name alone; Unity also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) { if (!(obj is null)) Engine.doomed.Add(obj); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => Alive && (transform.parent is null ? !prefab : transform.parent.gameObject.InScene);
        public Renderer renderer => GetComponent<Renderer>();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
        internal Component Attach(Component c) { c.gameObject = this; components.Add(c); return c; }
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Matches the whole name only; Unity's Find also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active.FirstOrDefault(o => o.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active.FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Alive => !destroyed && gameObject.Alive;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public Renderer renderer => gameObject.renderer;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public sealed class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // A child's world position is its parent's plus its localPosition.
        public Vector3 position
        {
            // The parent's rotation and scale are not applied to localPosition here, unlike Unity,
            // which applies both.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set { var keep = position; Link(value); position = keep; }
        }

        internal void Link(Transform value) { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        /// <summary>
        /// Looks only at direct children by exact name; Unity's Transform.Find also accepts a path.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>The host's side of the engine: the scene, one frame of the loop, prefabs and instantiation.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Exceptions thrown by the scripts; as in Unity they are logged and the frame goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

        internal static IEnumerable<GameObject> Active => objects.Where(o => o.InScene && o.activeInHierarchy);
        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene).ToList();
        internal static List<T> All<T>() where T : Component => Active.SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Empties the scene and the clock, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); routines.Clear(); touching.Clear(); errors.Clear();
            Time.time = 0; frameCount = 0;
            Input.EndFrame();
            Application.openedURLs.Clear();
            iPhoneKeyboard.current = null;
        }

        /// <summary>Keeps the object out of the scene, as a prefab to instantiate.</summary>
        public static GameObject Prefab(GameObject o) { o.prefab = true; return o; }

        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> waiting;
            while ((waiting = All<MonoBehaviour>().Where(s => !s.started).ToList()).Count > 0)
                foreach (var s in waiting) { s.started = true; Send(s, "Start"); }
            foreach (var s in All<MonoBehaviour>().Where(s => s.started)) Send(s, "Update");
            // Collisions are checked after Update here; Unity runs its physics step, with
            // OnCollisionEnter, before Update.
            Collide();
            // Any yielded value other than a WWW resumes on the next frame. So a WaitForSeconds
            // does not wait its time, and a yielded IEnumerator is not run as a nested routine, as
            // it would be in Unity.
            foreach (var r in routines.ToList())
            {
                if (!r.owner.Alive) routines.Remove(r);
                else if (r.body.Current is WWW www ? www.isDone : r.frame < frameCount) Step(r);
            }
            // OnGUI is called once a frame here; Unity calls it once per GUI event, often several
            // times a frame.
            foreach (var s in All<MonoBehaviour>().Where(s => s.started)) Send(s, "OnGUI");
            foreach (var o in doomed.ToList())
            {
                if (o is GameObject g) { g.transform.Link(null); Sweep(g); }
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            doomed.Clear();
            Input.EndFrame();
        }

        static void Sweep(GameObject g)
        {
            foreach (var child in g.transform.children.ToList()) Sweep(child.gameObject);
            g.destroyed = true;
            objects.Remove(g);
        }

        // Unity finds the messages by name on each script.
        static void Send(MonoBehaviour s, string message, params object[] args)
        {
            var key = (s.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = s.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // Scripts have no enabled flag here, so every script on an active object gets its
            // messages; Unity skips disabled scripts.
            if (method == null || !s.Alive || !s.gameObject.activeInHierarchy) return;
            try { method.Invoke(s, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        static void Log(Exception e) { errors.Add(e); Console.Error.WriteLine(e); }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            try
            {
                r.frame = frameCount;
                if (!r.body.MoveNext()) routines.Remove(r);
            }
            catch (Exception e) { routines.Remove(r); Log(e); }
        }

        static void Collide()
        {
            // Only BoxCollider pairs are tested, as unrotated boxes, and no Rigidbody is needed,
            // whereas Unity requires one on at least one side. There is no OnCollisionStay or
            // OnCollisionExit.
            var boxes = All<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var pair = (boxes[i], boxes[j]);
                    if (!boxes[i].Overlaps(boxes[j])) continue;
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    foreach (var s in boxes[i].gameObject.components.OfType<MonoBehaviour>().ToList()) Send(s, "OnCollisionEnter", new Collision { gameObject = boxes[j].gameObject });
                    foreach (var s in boxes[j].gameObject.components.OfType<MonoBehaviour>().ToList()) Send(s, "OnCollisionEnter", new Collision { gameObject = boxes[i].gameObject });
                }
            touching = now;
        }

        // The copy's fields that point into the original's hierarchy point into the copy's.
        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.Link(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in source.transform.children) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        // Scripts keep their public fields (Unity's serialized ones); engine components keep all their state.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || t.Assembly == typeof(Engine).Assembly) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
