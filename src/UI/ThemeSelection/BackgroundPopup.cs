/*
 * Reveals a theme's background by growing a mask over a popup image that holds the new sprite.
 * When the reveal completes, the sprite is copied to the real background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.ThemeSelection
{
    public class BackgroundPopup : MonoBehaviour
    {
        [SerializeField]
        private RectTransform mask;
        [SerializeField]
        private Image popupBackground;
        [SerializeField]
        private Image realBackground;

        public void ShowBackground(int themeId)
        {
            popupBackground.rectTransform.sizeDelta = popupBackground.canvas.GetComponent<RectTransform>().sizeDelta;
            // Stops any reveal in progress, so a quick theme change restarts from an empty mask
            // and an older sprite never replaces a newer one.
            StopAllCoroutines();
            StartCoroutine(PopupCoroutine(themeId));
        }

        private IEnumerator PopupCoroutine(int themeId)
        {
            mask.sizeDelta = new Vector2(0, 0);
            popupBackground.sprite = Resources.Load<Sprite>("Graphics/Themes/Backgrounds/" + themeId.ToString() + "F");
            // The mask grows 1250 units per second on each axis (25 × 50 × deltaTime), so it
            // reaches 500 in about 0.4 seconds and then stops.
            while (mask.sizeDelta.x < 500)
            {
                mask.sizeDelta += new Vector2(25, 25) * Time.deltaTime * 50;
                yield return new WaitForEndOfFrame();
            }
            realBackground.sprite = popupBackground.sprite;
        }
    }
}
