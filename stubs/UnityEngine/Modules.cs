// A plain stand-in for the Unity engine, which these machines lack: navigation, scenes, events
// and UI.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.AI {
    /// <summary>No navigation mesh: the agent walks straight toward its destination, level.</summary>
    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f;

        public bool autoBraking = true;

        public bool pathPending => false;

        Vector3? target;

        public Vector3 destination {
            get => target ?? transform.position;
            set => target = value;
        }

        public float remainingDistance => Level(destination - transform.position).magnitude;

        static Vector3 Level(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal void Step() {
            if (!enabled) return;
            Vector3 left = Level(destination - transform.position);
            float step = speed * Time.deltaTime;
            transform.position += left.magnitude <= step ? left : left.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        /// <summary>The host's builder: makes the objects of the scene with this build index.</summary>
        public static Action<int> builder;

        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>
        /// Asked for during a frame, the load happens at its end. Awake runs once the builder has
        /// made and set up all the scene's objects, as a scene's fields are set before Awake.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) {
            Engine.pendingScene = sceneBuildIndex;
            if (Engine.inFrame) return;
            Engine.pendingScene = -1;
            foreach (GameObject g in GameObject.all.ToArray()) {
                GameObject root = g;
                while (root.transform.parent != null) root = root.transform.parent.gameObject;
                if (!root.kept) Object.Destroy(g);
            }
            active = sceneBuildIndex;
            builder(sceneBuildIndex);
            Engine.Awaken();
        }
    }
}

namespace UnityEngine.Events {
    public class UnityEvent {
        Action calls;

        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T> {
        Action<T> calls;

        public void AddListener(Action<T> call) => calls += call;
        public void Invoke(T value) => calls?.Invoke(value);
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Button : Behaviour {
        public bool interactable = true;

        public UnityEvent onClick = new();
    }

    /// <summary>A new value calls onValueChanged, as in Unity.</summary>
    public class Toggle : Behaviour {
        bool on;

        public UnityEvent<bool> onValueChanged = new();

        public bool isOn {
            get => on;
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    /// <summary>Ranges from 0 to 1; a new value calls onValueChanged, as in Unity.</summary>
    public class Slider : Behaviour {
        float current;

        public UnityEvent<float> onValueChanged = new();

        public float value {
            get => current;
            set { value = Mathf.Clamp01(value); if (current != value) { current = value; onValueChanged.Invoke(value); } }
        }
    }
}
