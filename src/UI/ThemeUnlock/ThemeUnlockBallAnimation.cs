/*
 * Controls the reward ball's animation through animation events. OpeningEvent shows the reward and
 * freezes the animator until the player presses; Update then resumes it and bursts 50 particles.
 * MovingEvent fades the machine, and FadedEvent rewinds the ball animation, shows the OK button
 * and hides this object.
 */
using UnityEngine;

namespace Bumperball.UI.ThemeUnlock
{
    public class ThemeUnlockBallAnimation : MonoBehaviour
    {
        [SerializeField]
        private ThemeUnlockAnimation machineAnimation;
        [SerializeField]
        private GameObject okButton;
        [SerializeField]
        private ParticleSystem particles;
        [SerializeField]
        private RewardBall rewardBall;
        [SerializeField]
        private AudioSource openingSound;
        

        bool awaitsClick;

        void Update()
        {
            // GetMouseButton stays true while the button is held, but awaitsClick is cleared at
            // once, so the burst fires only once per opening.
            if (awaitsClick && Input.GetMouseButton(0))
            {
                awaitsClick = false;
                GetComponent<Animator>().speed = 1.0f;
                particles.Emit(50);
            }
        }

        public void MovingEvent()
        {
            machineAnimation.FadeAway();
        }

        public void OpeningEvent()
        {
            rewardBall.gameObject.SetActive(true);
            GetComponent<Animator>().speed = 0.0f;
            awaitsClick = true;
        }

        public void SoundPlay()
        {
            openingSound.Play();
        }

        public void FadedEvent()
        {
            GetComponent<Animator>().Play("BallAnimation", -1, 0);
            okButton.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
