// Stand-in for the rest of the Unity engine that the scripts use (UnityEngine): camera, screen, input, prefs,
// resources (art is missing: sprites and clips are blank placeholders), renderers, animator, audio, logging.
// What a player would see or hear prints one short line.
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        public static Camera main {
            get { return Engine.objects.Where(obj => obj.tag == "MainCamera" && obj.activeInHierarchy).Select(obj => obj.GetComponent<Camera>()).FirstOrDefault(); }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point) {
            Vector3 center = transform.position;
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            return new Vector3(center.x + (point.x - 0.5f) * width, center.y + (point.y - 0.5f) * height, center.z + point.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) {
            return ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 point) {
            return new Vector3(point.x * Screen.width, point.y * Screen.height, point.z);
        }
    }

    public static class Screen {
        /// <summary>
        /// The screen size is fixed and portrait; Unity reports the real screen or window size.
        /// </summary>
        public static int width = 720, height = 1280;
    }

    // Mouse button 0 only; the host sets it.
    public static class Input {
        private static bool held, pressed, released;

        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(bool down, Vector3 position) {
            pressed |= down && !held;
            released |= !down && held;
            held = down;
            mousePosition = position;
        }

        internal static void EndFrame() { pressed = released = false; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
    }

    // Kept in memory; the host reads them from a file and writes them back, as the device keeps them between runs.
    public static class PlayerPrefs {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // One key a line: key, type and value, tab-separated. A missing file is a fresh install.
        public static void Load(string file) {
            DeleteAll();
            foreach (string[] line in File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('\t')) : new string[0][]) {
                values[line[0]] = Convert.ChangeType(line[2], Type.GetType("System." + line[1]), CultureInfo.InvariantCulture);
            }
        }

        public static void Save(string file) {
            File.WriteAllLines(file, values.Select(entry => entry.Key + "\t" + entry.Value.GetType().Name + "\t" + Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object value; return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { object value; return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue; }
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    public class Sprite : Object {
        /// <summary>
        /// Every sprite is a one-unit square at the origin, whereas Unity's bounds come from the
        /// sprite's texture rectangle and pixels per unit.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); } }
    }

    public class AudioClip : Object { }

    public static class Resources {
        // A text asset is a file of any extension under the output's Resources/ folder; there is no art.
        public static Object Load(string path, Type type) {
            if (type == typeof(TextAsset)) {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string found = Directory.Exists(Path.GetDirectoryName(file)) ? Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").FirstOrDefault() : null;
                return found == null ? null : new TextAsset { name = path, text = File.ReadAllText(found) };
            }
            // Any path gives a blank sprite or clip, even one with no asset behind it, where Unity
            // returns null.
            return type == typeof(Sprite) ? new Sprite { name = path } : type == typeof(AudioClip) ? new AudioClip { name = path } : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // A sprite sheet holds two frames: normal and hit.
        public static T[] LoadAll<T>(string path) where T : Object {
            return new[] { path + "_0", path + "_1" }.Select(frame => Load<T>(frame)).ToArray();
        }
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds {
            get { return new Bounds(transform.position, new Vector3(sprite.bounds.size.x * transform.localScale.x, sprite.bounds.size.y * transform.localScale.y, 0)); }
        }
    }

    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component {
        /// <summary>
        /// This emits nothing; Unity spawns count particles.
        /// </summary>
        public void Emit(int count) { }
    }

    public struct AnimatorStateInfo {
        internal string state;

        public bool IsName(string name) { return state == name; }
    }

    // No timeline: the state is the one last played, as the animation's own events would leave it.
    public class Animator : Behaviour {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state = "";

        public float speed = 1;

        /// <summary>
        /// Layer and normalizedTime are ignored here, and speed is never read.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateName; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() {
            // isPlaying stays true until Stop is called, while in Unity it turns false by itself
            // when a non-looping clip ends.
            isPlaying = true;
            Console.WriteLine("sound: play {0} ({1})", name, clip);
        }

        public void Stop() {
            isPlaying = false;
            Console.WriteLine("sound: stop {0} ({1})", name, clip);
        }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public enum SystemLanguage { English, French, German, Spanish }

    public static class Application {
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    public class Canvas : Behaviour { }
}
