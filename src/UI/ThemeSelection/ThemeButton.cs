/*
 * One theme entry in the selection carousel. It turns gray while its theme is locked, and it
 * shrinks and rises the farther it sits from the screen's horizontal center. Start stores the
 * center and a falloff distance of 1.5 times half the screen width. Update recomputes the scale
 * and Y every frame from the current position, which ThemeSliderController moves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.ThemeSelection
{
    public class ThemeButton : MonoBehaviour
    {
        [SerializeField]
        private int themeId;
        [SerializeField]
        private string themeName;

        float screenCenter;
        float relativeDistance;
        float defaultPositionX;
        RectTransform rectTransform;
        Image image;

        public int ThemeId { get { return themeId; } }
        public string ThemeName { get { return themeName; } }

        // Use this for initialization
        void Start()
        {
            image = GetComponent<Image>();
            screenCenter = Screen.width / 2;
            relativeDistance = screenCenter * 1.5f;
            rectTransform = GetComponent<RectTransform>();
            defaultPositionX = rectTransform.position.x;
        }

        // Update is called once per frame
        void Update()
        {
            if (ThemeHelper.IsThemeUnlocked(themeId))
            {
                image.color = Color.white;
            }
            else
            {
                image.color = new Color(0.25f, 0.25f, 0.25f, 1);
            }

            // The scale is 1 at the center and falls linearly to 0 at the falloff distance. For
            // example, a 1000-wide screen gives a center of 500 and a distance of 750, so a button
            // at x 875 gets (750 − 375) / 750 = 0.5.
            float scaleFactor = ((relativeDistance - Mathf.Abs(rectTransform.position.x - screenCenter)) / relativeDistance);
            rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

            var newPosition = rectTransform.localPosition;
            // Smaller buttons sit higher: Y is −30 at full scale and 7.5 at a scale of 0.5.
            newPosition.y = 75 * (1 - scaleFactor) - 30;
            rectTransform.localPosition = newPosition;
        }
    }
}
