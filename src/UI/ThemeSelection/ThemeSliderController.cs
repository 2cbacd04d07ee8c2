/*
 * Drives the theme selection carousel. Each frame it picks the child ThemeButton with the largest
 * scale, which ThemeButton gives to the one nearest the screen center, and slides the whole strip
 * toward centering it at 100 units per second. When the centered theme changes, it updates the
 * label and starts the background reveal, and for an unlocked theme it plays the start sound. It
 * shows exactly one of the equip button, the selected mark and the buy button, and Equip and Buy
 * act on the centered theme.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Bumperball.Managers;
using Bumperball.Manager;
using Bumperball.Services;

namespace Bumperball.UI.ThemeSelection
{
    public class ThemeSliderController : MonoBehaviour
    {
        [SerializeField]
        private IAPurchases purchaseService;
        [SerializeField]
        private GameObject equipButton;
        [SerializeField]
        private GameObject selectedImage;
        [SerializeField]
        private GameObject buyButton;
        [SerializeField]
        private BackgroundPopup backgroundPopup;
        [SerializeField]
        private Text themeLabel;
        

        float screenCenter;
        List<ThemeButton> buttons;
        int lastTheme;

        void Awake()
        {
            screenCenter = Screen.width / 2;
            // The buttons are collected once; later frames only reorder this list.
            buttons = GetComponentsInChildren<ThemeButton>().ToList();
        }

        void Update()
        {
            // Sorting by scale each frame keeps buttons[0] as the button closest to the center;
            // Equip and Buy rely on this.
            buttons = buttons.OrderByDescending(x => x.GetComponent<RectTransform>().localScale.x).ToList();
            float nearestButtonDiff = screenCenter - buttons[0].GetComponent<RectTransform>().position.x;
            var pos = GetComponent<RectTransform>().position;
            // MoveTowards limits each frame's move, so the strip settles on the button without
            // overshooting it.
            pos = Vector3.MoveTowards(pos, pos + new Vector3(nearestButtonDiff, 0, 0), 100 * Time.deltaTime);
            GetComponent<RectTransform>().position = pos;

            var themeId = buttons[0].GetComponent<ThemeButton>().ThemeId;
            // lastTheme starts at 0, so on the first frame the centered theme counts as new
            // whenever its id is not 0.
            if (themeId != lastTheme)
            {
                themeLabel.text = buttons[0].GetComponent<ThemeButton>().ThemeName;
                backgroundPopup.ShowBackground(themeId);
            }

                

            if (ThemeHelper.IsThemeUnlocked(themeId))
            {
                if(themeId != lastTheme)
                    SoundsManager.PlayCharacterStart(themeId);
                if (themeId == GameManager.CurrentTheme)
                {
                    equipButton.SetActive(false);
                    selectedImage.SetActive(true);
                    buyButton.SetActive(false);
                }
                else
                {
                    equipButton.SetActive(true);
                    selectedImage.SetActive(false);
                    buyButton.SetActive(false);
                }
            }
            else
            {
                equipButton.SetActive(false);
                selectedImage.SetActive(false);
                buyButton.SetActive(true);
            }

            lastTheme = themeId;
        }

        /// <summary>
        /// Disabling the component stops Update, which freezes the carousel and the state of its
        /// buttons.
        /// </summary>
        public void SetActive(bool isActive)
        {
            enabled = isActive;
        }

        public void Equip()
        {
            GameManager.SetTheme(buttons[0].GetComponent<ThemeButton>().ThemeId);
        }

        public void Buy()
        {
            purchaseService.BuyTheme(buttons[0].GetComponent<ThemeButton>().ThemeId);
        }

        /// <summary>
        /// Centers the equipped theme's button in one jump, with no animation; it expects a button
        /// whose id matches the current theme.
        /// </summary>
        public void CenterOnSelected()
        {
            ThemeButton theme = null;
            foreach(var button in buttons)
            {
                if(button.ThemeId == GameManager.CurrentTheme)
                {
                    theme = button;
                    break;
                }
            }

            float nearestButtonDiff = screenCenter - theme.GetComponent<RectTransform>().position.x;
            transform.position = transform.position + new Vector3(nearestButtonDiff, 0, 0);
        }
    }
}
