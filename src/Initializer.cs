using UnityEngine;
using Bumperball.UI.ThemeSelection;

namespace Bumperball {
    public class Initializer : MonoBehaviour {
        [SerializeField]
        private GameObject soundsOnButton;
        [SerializeField]
        private GameObject soundsOffButton;

        private void Start() {

            if (!PlayerPrefs.HasKey("rated")) {
                PlayerPrefs.SetInt("rated", 0);
            }

            ThemeHelper.VerifyUnlocks();

            if (PlayerPrefs.HasKey("sounds")) {
                int sound = PlayerPrefs.GetInt("sounds");
                AudioListener.volume = sound;
                soundsOnButton.SetActive(sound == 1);
                soundsOffButton.SetActive(sound == 0);
            }
        }
    }
}
