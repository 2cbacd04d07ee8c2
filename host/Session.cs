// The start: does Unity's part for the game's scripts. Builds the scene, runs the frames and takes the
// player's input from standard input, one command a line; after each command it prints what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class Session {
        private static Dictionary<GameObject, bool> shown;
        private static Dictionary<Text, string> texts;

        public static void Main() {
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
        }

        // Builds the scene and runs its first frame.
        public static void Start() {
            Scene.Build();
            Snapshot();
            Engine.Frame();
            Report();
        }

        private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        // wait S | down X Y | move X Y | up | click OBJECT METHOD [ARGS...]
        public static void Run(string line) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0]) {
                case "wait":
                    for (int frames = (int)Math.Round(Number(words[1]) / Time.deltaTime); frames > 0; frames--) {
                        Engine.Frame();
                    }
                    break;
                case "down":
                case "move":
                    Input.SetMouse(true, new Vector3(Number(words[1]), Number(words[2])));
                    Engine.Frame();
                    break;
                case "up":
                    Input.SetMouse(false, Input.mousePosition);
                    Engine.Frame();
                    break;
                case "click":
                    Click(words[1], words[2], words.Skip(3).ToArray());
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
            Report();
        }

        // What a button's On Click entry or an animation event does: calls the method on the object's
        // components, else on the object. The object is named, or found by a component's type name.
        private static void Click(string target, string method, string[] args) {
            GameObject obj = Scene.Find(target) ?? Engine.Objects.FirstOrDefault(o => o.GetComponents<Component>().Any(c => c.GetType().Name == target));
            if (obj == null) {
                throw new ArgumentException("no object " + target);
            }
            foreach (object receiver in obj.GetComponents<Component>().Append<object>(obj)) {
                MethodInfo info = receiver.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length >= args.Length);
                if (info != null) {
                    object[] values = info.GetParameters().Select((parameter, i) => i < args.Length ? Convert.ChangeType(args[i], parameter.ParameterType, CultureInfo.InvariantCulture)
                        : parameter.HasDefaultValue ? parameter.DefaultValue : null).ToArray();
                    info.Invoke(receiver, BindingFlags.DoNotWrapExceptions, null, values, null);
                    return;
                }
            }
            throw new ArgumentException("no method " + method + " on " + target);
        }

        private static void Snapshot() {
            shown = Engine.Objects.ToDictionary(obj => obj, obj => obj.activeSelf);
            texts = Engine.Objects.SelectMany(obj => obj.GetComponents<Text>()).ToDictionary(text => text, text => text.text);
        }

        // Each object shown or hidden, each text whose value changed.
        private static void Report() {
            foreach (GameObject obj in Engine.Objects) {
                bool wasShown;
                if (shown.TryGetValue(obj, out wasShown) && wasShown != obj.activeSelf) {
                    Console.WriteLine((obj.activeSelf ? "shown: " : "hidden: ") + obj.name);
                }
                foreach (Text text in obj.GetComponents<Text>()) {
                    string before;
                    if (texts.TryGetValue(text, out before) && before != text.text) {
                        Console.WriteLine("text {0}: {1}", obj.name, text.text);
                    }
                }
            }
            Snapshot();
        }
    }
}
