// A plain stand-in for the Unity engine, which these machines lack: objects, components and
// the frame loop that the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        internal bool destroyed;

        internal bool kept;

        // As in Unity, a destroyed object compares equal to null.
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Here destruction happens at once, where Unity waits until the end of the frame. A
        /// destroyed GameObject's children stay alive here, though Unity would destroy them too.
        /// </summary>
        public static void Destroy(Object obj) {
            obj.destroyed = true;
            if (obj is GameObject go) {
                GameObject.all.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
        }

        public static void DontDestroyOnLoad(Object target) => target.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Component =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object {
        internal static List<GameObject> all = new List<GameObject>();

        internal List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public bool activeSelf = true;

        public Transform transform;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag; Unity would also send OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        // Unity's messages are found by name, private ones included.
        internal void Send(string message, object argument = null) {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { argument });
        }
    }

    public class Transform : Component {
        /// <summary>
        /// Position and scale are plain world values. Moving a parent here doesn't move its
        /// children, unlike Unity, where they follow it.
        /// </summary>
        public Vector3 position;

        public Quaternion rotation = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        public Transform parent;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        // The up vector is taken as world up.
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => LookAt(worldPosition);

        public void LookAt(Vector3 worldPosition) {
            Vector3 f = (worldPosition - position).normalized;
            if (f.magnitude == 0) return;
            rotation = Quaternion.Euler((float)(-Math.Asin(f.y) * 180 / Math.PI), (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), 0);
        }
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The frame loop: the host calls Frame once for each 0.02 s of real time.
    /// </summary>
    public static class Engine {
        static List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new();

        internal static bool inFrame;

        internal static int pendingScene = -1;

        static IEnumerable<T> Live<T>() where T : Component => Object.FindObjectsOfType<T>().Where(c => c != null);

        static void Each(string message) {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
                if (m.enabled && m.gameObject.activeInHierarchy) m.Send(message);
        }

        internal static void Awaken() {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
                if (!m.awoken) { m.awoken = true; m.Send("Awake"); }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        public static void Frame() {
            inFrame = true;
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Awaken();
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
                if (m.enabled && !m.started && m.gameObject.activeInHierarchy) { m.started = true; m.Send("Start"); }
            if (Time.timeScale > 0) {
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("Update");
            foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>()) agent.Step();
            foreach (Animator animator in Live<Animator>()) animator.Step();
            var waiting = routines;
            routines = new();
            foreach (var r in waiting)
                if (r.owner != null) { if (Time.time >= r.until) Resume(r.owner, r.routine); else routines.Add(r); }
            Each("LateUpdate");
            Each("OnGUI");
            inFrame = false;
            if (pendingScene >= 0) SceneManagement.SceneManager.LoadScene(pendingScene);
            Input.last = new HashSet<string>(Input.held);
        }
    }
}
