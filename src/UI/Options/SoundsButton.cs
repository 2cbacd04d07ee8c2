/*
 * Saves the sound toggle as 1 or 0, and mutes or restores the global audio volume.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.Options
{
    public class SoundsButton : MonoBehaviour
    {
        public void OnClick(bool enabled)
        {
            PlayerPrefs.SetInt("sounds", enabled ? 1 : 0);
            AudioListener.volume = (enabled ? 1 : 0);
        }
    }
}
