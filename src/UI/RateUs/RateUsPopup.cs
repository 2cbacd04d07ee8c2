/*
 * Handles the rate-us popup buttons. Yes opens the configured rating URL, Yes and No both set
 * rated to 1, and all three buttons hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.RateUs
{
    public class RateUsPopup : MonoBehaviour
    {
        [SerializeField]
        private string rateUsURL;

        public void OnClickYes()
        {
            Application.OpenURL(rateUsURL);
            PlayerPrefs.SetInt("rated", 1);
            gameObject.SetActive(false);
        }

        public void OnClickNo()
        {
            PlayerPrefs.SetInt("rated", 1);
            gameObject.SetActive(false);
        }

        public void OnClickLater()
        {
            gameObject.SetActive(false);
        }
    }
}
