/*
 * Prepares startup state: copies the bundled settings file into PlayerPrefs for other components,
 * fills default preference keys and restores the saved sound setting.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Bumperball.UI.ThemeSelection;

namespace Bumperball {
    public class Initializer : MonoBehaviour {
        [SerializeField]
        private GameObject soundsOnButton;
        [SerializeField]
        private GameObject soundsOffButton;

        private void Start() {
            LoadSettings();

            if (!PlayerPrefs.HasKey("rated")) {
                PlayerPrefs.SetInt("rated", 0);
            }

            ThemeHelper.VerifyUnlocks();

            // A stored 1 or 0 is used directly as the listener volume and shows the matching on or
            // off button.
            if (PlayerPrefs.HasKey("sounds")) {
                int sound = PlayerPrefs.GetInt("sounds");
                AudioListener.volume = sound;
                soundsOnButton.SetActive(sound == 1);
                soundsOffButton.SetActive(sound == 0);
            }
        }

        // The game's settings: f_ keys are floats, i_ keys ints
        private void LoadSettings() {
            TextAsset xmlAsset = (TextAsset)Resources.Load("Settings", typeof(TextAsset));
            using (XmlReader reader = XmlReader.Create(new StringReader(xmlAsset.text))) {
                // Skips to the settings element and steps inside it; reading an element's content
                // moves past it, so only non-element nodes need an explicit Read.
                reader.ReadToFollowing("settings");
                reader.Read();
                while (!reader.EOF) {
                    if (reader.NodeType != XmlNodeType.Element) {
                        reader.Read();
                    } else if (reader.Name.StartsWith("f_")) {
                        PlayerPrefs.SetFloat(reader.Name, reader.ReadElementContentAsFloat());
                    } else {
                        PlayerPrefs.SetInt(reader.Name, reader.ReadElementContentAsInt());
                    }
                }
            }
        }
    }
}
