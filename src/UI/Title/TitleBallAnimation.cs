/*
 * Gives the title screen ball a random theme sprite on each animation loop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.Title
{
    public class TitleBallAnimation : MonoBehaviour
    {
        Animator animator;
        Image image;
        bool spriteChanged;

        // Use this for initialization
        void Start()
        {
            animator = GetComponent<Animator>();
            image = GetComponent<Image>();
        }

        // Update is called once per frame
        void Update()
        {
            // spriteChanged limits the swap to once per visit to WaitAnimation, and entering
            // TitleAnimation allows the next swap.
            if (!spriteChanged && animator.GetCurrentAnimatorStateInfo(0).IsName("WaitAnimation"))
            {
                // The int overload of Random.Range leaves out its maximum, so the ids range from 1
                // to 20.
                image.sprite = Resources.Load<Sprite>("Graphics/Themes/Balls/" + UnityEngine.Random.Range(1, 21));
                spriteChanged = true;
            }

            if (animator.GetCurrentAnimatorStateInfo(0).IsName("TitleAnimation"))
            {
                spriteChanged = false;
            }
                
        }
    }
}
