// The start: does Unity's part for the game's scripts. Builds the scene, runs the frames and takes the
// player's input from standard input, one command a line; after each command it prints what changed. Its one
// optional argument is a file that keeps the game's saved data (PlayerPrefs) between runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class Session {
        /// <summary>
        /// These hold the scene as last reported: each object's activeSelf and look, each Text's
        /// string and local height, and the volume. Report compares the present scene against them
        /// and then retakes them.
        /// </summary>
        private static Dictionary<GameObject, bool> shown;
        private static Dictionary<Text, string> texts;
        private static Dictionary<Text, float> heights;
        private static Dictionary<GameObject, string> looks;
        private static float volume;

        /// <summary>
        /// Lines are trimmed, and blank lines or lines starting with # are skipped without an echo.
        /// A failing command prints "error:" with its message and the loop goes on. Run's Report is
        /// then skipped, so what that command changed shows up in the next report. The saved-data
        /// file is read before the scene is built and written only after input ends.
        /// </summary>
        public static void Main(string[] args) {
            if (args.Length > 0) {
                PlayerPrefs.Load(args[0]);
            }
            Start();
            string line;
            while ((line = Console.ReadLine()) != null) {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) {
                    continue;
                }
                Console.WriteLine("> " + line);
                try {
                    Run(line);
                } catch (Exception e) {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            if (args.Length > 0) {
                PlayerPrefs.Save(args[0]);
            }
        }

        // Builds the scene and runs its first frame.
        public static void Start() {
            Scene.Build();
            // The snapshot is taken before the first frame, so the report lists what Awake and
            // Start changed rather than every object the build made.
            Snapshot();
            Engine.Frame();
            Report();
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any system locale.
        /// </summary>
        private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        // wait S | down X Y | move X Y | up | drag OBJECT DX | click OBJECT METHOD [ARGS...]
        public static void Run(string line) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0]) {
                case "wait":
                    // Seconds become frames at 0.02 each, rounded half to even. So wait 1 runs 50
                    // frames and wait 0.1 runs 5, while wait 0.01 gives 0.5, which rounds to 0 and
                    // runs none.
                    for (int frames = (int)Math.Round(Number(words[1]) / Time.deltaTime); frames > 0; frames--) {
                        Engine.Frame();
                    }
                    break;
                case "down":
                case "move":
                    // down and move both hold the mouse pressed at the given point and run one
                    // frame; up releases it at the last point.
                    Input.SetMouse(true, new Vector3(Number(words[1]), Number(words[2])));
                    Engine.Frame();
                    break;
                case "up":
                    Input.SetMouse(false, Input.mousePosition);
                    Engine.Frame();
                    break;
                case "drag":
                    // drag shifts the object itself along x by DX in world units, with no mouse
                    // input, then runs one frame.
                    Target(words[1]).transform.position += new Vector3(Number(words[2]), 0);
                    Engine.Frame();
                    break;
                case "click":
                    // click runs no frame; only the report follows it.
                    Click(words[1], words[2], words.Skip(3).ToArray());
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
            Report();
        }

        // The object named, or found by a component's type name.
        private static GameObject Target(string target) {
            // Object names are tried first, then the short type name of any component, both in
            // creation order. Prefabs are outside Engine.Objects and cannot be targeted.
            GameObject obj = Scene.Find(target) ?? Engine.Objects.FirstOrDefault(o => o.GetComponents<Component>().Any(c => c.GetType().Name == target));
            if (obj == null) {
                throw new ArgumentException("no object " + target);
            }
            return obj;
        }

        // What a button's On Click entry or an animation event does: calls the method on the object's
        // components, else on the object.
        private static void Click(string target, string method, string[] args) {
            GameObject obj = Target(target);
            foreach (object receiver in obj.GetComponents<Component>().Append<object>(obj)) {
                // GetMethods without flags lists public methods only, and the first with the name
                // and enough parameters wins. Components are tried first, starting with the
                // transform, then the GameObject. For example, "click themeSelectionScreen
                // SetActive true" reaches GameObject.SetActive, with "true" turned into a bool by
                // Convert.ChangeType. Parameters beyond the given words take their defaults, or
                // null.
                MethodInfo info = receiver.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length >= args.Length);
                if (info != null) {
                    object[] values = info.GetParameters().Select((parameter, i) => i < args.Length ? Convert.ChangeType(args[i], parameter.ParameterType, CultureInfo.InvariantCulture)
                        : parameter.HasDefaultValue ? parameter.DefaultValue : null).ToArray();
                    // DoNotWrapExceptions lets the method's own exception reach Main, which then
                    // prints that message rather than a TargetInvocationException's.
                    info.Invoke(receiver, BindingFlags.DoNotWrapExceptions, null, values, null);
                    return;
                }
            }
            throw new ArgumentException("no method " + method + " on " + target);
        }

        private static void Snapshot() {
            shown = Engine.Objects.ToDictionary(obj => obj, obj => obj.activeSelf);
            looks = Engine.Objects.ToDictionary(obj => obj, Look);
            texts = Engine.Objects.SelectMany(obj => obj.GetComponents<Text>()).ToDictionary(text => text, text => text.text);
            heights = texts.Keys.ToDictionary(text => text, text => text.transform.localPosition.y);
            volume = AudioListener.volume;
        }

        // What the game draws for the object: its sprite and colour; null when it draws nothing.
        private static string Look(GameObject obj) {
            SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
            Image image = obj.GetComponent<Image>();
            if (renderer == null && image == null) {
                return null;
            }
            return Look(renderer != null ? renderer.sprite : image.sprite, renderer != null ? renderer.color : image.color);
        }

        private static string Look(Sprite sprite, Color color) {
            // White is left out. A colour (1, 0.5, 0) at full alpha gives the sprite name followed
            // by ", colour (1, 0.5, 0), alpha 1", while white gives only the alpha.
            string rgb = color.r == 1 && color.g == 1 && color.b == 1 ? "" : string.Format(CultureInfo.InvariantCulture, ", colour ({0:0.##}, {1:0.##}, {2:0.##})", color.r, color.g, color.b);
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}, alpha {2:0.##}", sprite == null ? "no sprite" : sprite.name, rgb, color.a);
        }

        // One line for one object, or the name and count of several of one name.
        private static void Count(string what, IEnumerable<GameObject> objects) {
            foreach (IGrouping<string, GameObject> group in objects.GroupBy(obj => obj.name)) {
                Console.WriteLine(group.Count() == 1 ? what + group.Key : what + group.Key + " x " + group.Count());
            }
        }

        // Objects that appeared or went, were shown or hidden, each changed look, text, text height and the volume.
        private static void Report() {
            Count("gone: ", shown.Keys.Where(obj => !Engine.Objects.Contains(obj)));
            // New objects that share a name with another new one are printed once as name x count
            // and skipped in the loop below, so their looks and texts go unlisted. A lone new
            // object is printed with its world position to one decimal.
            ILookup<string, GameObject> added = Engine.Objects.Where(obj => !shown.ContainsKey(obj)).ToLookup(obj => obj.name);
            Count("new: ", added.Where(group => group.Count() > 1).SelectMany(group => group));
            string blank = Look(null, Color.white);
            foreach (GameObject obj in Engine.Objects) {
                bool wasShown;
                // A new object's look is compared with no sprite, white and alpha 1, so a new
                // renderer still in that state prints no look line.
                string look = Look(obj), before = blank;
                if (!shown.TryGetValue(obj, out wasShown)) {
                    if (added[obj.name].Count() > 1) {
                        continue;
                    }
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "new: {0} at ({1:0.0}, {2:0.0})", obj.name, obj.transform.position.x, obj.transform.position.y));
                } else {
                    if (wasShown != obj.activeSelf) {
                        Console.WriteLine((obj.activeSelf ? "shown: " : "hidden: ") + obj.name);
                    }
                    before = looks[obj];
                }
                if (look != null && look != before) {
                    Console.WriteLine("look {0}: {1}", obj.name, look);
                }
                foreach (Text text in obj.GetComponents<Text>()) {
                    string was;
                    // Texts missing from the last snapshot, such as those on new objects, are not
                    // compared, so they never print a text or moved line.
                    if (texts.TryGetValue(text, out was) && was != text.text) {
                        Console.WriteLine("text {0}: {1}", obj.name, text.text);
                    }
                    float height;
                    if (heights.TryGetValue(text, out height) && height != text.transform.localPosition.y) {
                        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "moved {0}: height {1:0.##}", obj.name, text.transform.localPosition.y));
                    }
                }
            }
            if (volume != AudioListener.volume) {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound: volume {0:0.##}", AudioListener.volume));
            }
            Snapshot();
        }
    }
}
