// A plain stand-in for the Unity engine, which these machines lack: time, input, settings,
// sound, art, camera, GUI and animator. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    /// <summary>
    /// Engine services held as static fields and in-memory collections that the host writes and the
    /// game reads; unlike Unity, where Time.time and deltaTime are read-only properties the engine
    /// advances, here they are plain fields that change only when the host sets them.
    /// </summary>
    public static class Time {
        public static float time, deltaTime, fixedTime, timeScale = 1, fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { P }

    /// <summary>The host sets the axes and the held buttons and keys before each frame.</summary>
    public static class Input {
        public static Dictionary<string, float> axes = new();

        public static HashSet<string> held = new();

        internal static HashSet<string> last = new();

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetKeyDown(string name) => held.Contains(name) && !last.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        public static bool GetMouseButton(int button) => held.Contains("mouse" + button);
    }

    /// <summary>Kept in memory for the run; unset keys read the default.</summary>
    public static class PlayerPrefs {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, whereas Unity
        /// writes PlayerPrefs to disk.
        /// </summary>
        static Dictionary<string, float> values = new();

        public static int GetInt(string key) => (int)values.GetValueOrDefault(key);
        public static float GetFloat(string key, float defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application {
        /// <summary>
        /// A writable field starting at the program's own folder; Unity's persistentDataPath is a
        /// read-only per-user data folder.
        /// </summary>
        public static string persistentDataPath = AppContext.BaseDirectory;

        /// <summary>Set by Quit: the host ends.</summary>
        public static bool hasQuit;

        public static void Quit() => hasQuit = true;
    }

    /// <summary>Public fields, through System.Text.Json.</summary>
    public static class JsonUtility {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class AudioClip : Object { }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour {
        /// <summary>The names of the clips started, for the host to print.</summary>
        public static List<string> played = new();

        public AudioClip clip;

        public bool isPlaying;

        public void Play() {
            isPlaying = true;
            played.Add(clip != null ? clip.name : gameObject.name);
        }

        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object {
        Dictionary<string, Texture> textures = new();

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1280 by 720 here, while Unity reports the real window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class GUI {
        public static Color color = new Color(1, 1, 1, 1);

        public static int depth;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Bool parameters only; the host attaches a StateMachineBehaviour to a parameter as the
    /// controller asset attaches it to the state that the parameter turns on.
    /// </summary>
    public class Animator : Behaviour {
        Dictionary<int, bool> values = new(), shown = new();

        List<(int id, StateMachineBehaviour behaviour)> states = new();

        public static int StringToHash(string name) {
            int hash = 17;
            foreach (char c in name) hash = hash * 31 + c;
            return hash;
        }

        public void SetBool(int id, bool value) => values[id] = value;
        public bool GetBool(int id) => values.GetValueOrDefault(id);

        public void AddBehaviour(string parameter, StateMachineBehaviour behaviour) => states.Add((StringToHash(parameter), behaviour));

        internal void Step() {
            foreach (var (id, state) in states) {
                bool now = GetBool(id), was = shown.GetValueOrDefault(id);
                if (now && !was) state.OnStateEnter(this, default, 0);
                else if (now) state.OnStateUpdate(this, default, 0);
                else if (was) state.OnStateExit(this, default, 0);
                shown[id] = now;
            }
        }
    }
}
