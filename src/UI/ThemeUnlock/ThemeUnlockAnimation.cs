/*
 * Runs the theme-unlock machine sequence. SetTheme makes the overlay visible, picks the free-theme
 * or default message and sets up the reward ball. StartAnimation shakes the machine with sound for
 * two seconds, waits one more second, then shows the ball and the mask. FadeAway and FadedEvent
 * take the scene down again; FadedEvent resets the animator to AwaitState and hides the overlay,
 * so the next unlock starts from the same state. ThemeUnlockBallAnimation calls FadeAway from its
 * moving event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.ThemeUnlock
{
    public class ThemeUnlockAnimation : MonoBehaviour
    {
        [SerializeField]
        private Animator machineAnimator;
        [SerializeField]
        private Animator ballAnimator;
        [SerializeField]
        private GameObject mask;
        [SerializeField]
        private GameObject glass;
        [SerializeField]
        private GameObject balls;
        [SerializeField]
        private RewardBall rewardBall;
        [SerializeField]
        private GameObject defaultText;
        [SerializeField]
        private GameObject freeText;
        [SerializeField]
        private AudioSource animaSound;

        public void SetTheme(int themeId)
        {
            GetComponent<Image>().color = new Color(1, 1, 1, 1);
            glass.SetActive(true);
            balls.SetActive(true);

            // A pending free theme (flag 1) gets the free text once and is then marked 2, so later
            // unlocks use the default text.
            if(PlayerPrefs.GetInt("freeTheme") == 1)
            {
                PlayerPrefs.SetInt("freeTheme", 2);
                defaultText.SetActive(false);
                freeText.SetActive(true);
            }
            else
            {
                defaultText.SetActive(true);
                freeText.SetActive(false);
            }
                

            rewardBall.SetTheme(themeId);
        }

        public void StartAnimation()
        {
            StartCoroutine(UnlockAnimation());
        }

        IEnumerator UnlockAnimation()
        {
            animaSound.Play();
            machineAnimator.SetBool("IsShaking", true);
            yield return new WaitForSeconds(2);
            machineAnimator.SetBool("IsShaking", false);
            animaSound.Stop();
            yield return new WaitForSeconds(1);
            ballAnimator.gameObject.SetActive(true);
            mask.SetActive(true);
        }

        public void FadeAway()
        {
            mask.SetActive(false);
            machineAnimator.SetBool("IsFading", true);
        }

        /// <summary>
        /// Undoes SetTheme: it clears fading, rewinds the root animator to the start of AwaitState,
        /// makes the image transparent, and hides the glass and balls.
        /// </summary>
        public void FadedEvent()
        {
            machineAnimator.SetBool("IsFading", false);
            GetComponent<Animator>().Play("AwaitState", -1, 0);
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            glass.SetActive(false);
            balls.SetActive(false);
        }
    }
}
