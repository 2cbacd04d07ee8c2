/*
 * Runs a scripted tutorial as a stage counter that Update advances when the ball's vertical
 * direction changes or the player clicks. InitiateTutorial starts the counter at stage 0 and shows
 * the first message. LaunchTrajectoryIsOk and CanReleaseBumper move the counter from 0 to 1 and
 * from 2 to 3 when they are given positions near their targets. At each pause the ball's velocity
 * is saved and its body is made kinematic to freeze it, and the saved velocity is put back when
 * play resumes. After stage 6 the component disables itself.
 */
using UnityEngine;
using System.Collections;
using Bumperball.Controllers;

namespace Bumperball.Managers
{
	public class TutotialManager : MonoBehaviour 
	{
		public static TutotialManager instance;

		[SerializeField] private GameObject message1;

		[SerializeField] private GameObject message2;

		[SerializeField] private GameObject message3;

		[SerializeField] private GameObject message4;

		private bool initiated;

		/// <summary>
		/// Stage 0 waits for the launch; 1, 3 and 5 wait for a change of ball direction; 2 is
		/// bumper placement; 4 and 6 wait for a click; 7 is finished.
		/// </summary>
		private int stage;

		/// <summary>
		/// Velocity saved when the ball is frozen and reapplied when it is released.
		/// </summary>
		private Vector2 ballVelocityTemp;

		/// <summary>
		/// Target sling point; LaunchTrajectoryIsOk accepts any position within 0.5 of it on each
		/// axis.
		/// </summary>
		private Vector3 launchPosition = new Vector3( 0f, -3.5f, 0f );

		private void Awake()
		{
			instance = this;
		}

		private void Update () 
		{
			if ( !initiated )
				return;
			
			if ( stage == 1 )
			{
				// The ball has started falling after the launch, so it is frozen and the bumper
				// hint is shown.
				if ( GameManager.Ball.GetComponent<Rigidbody2D>().velocity.y < 0f )
				{
					ballVelocityTemp = GameManager.Ball.GetComponent<Rigidbody2D>().velocity;
					GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic = true;
					stage = 2;
					message2.SetActive( true );
				}
			}

			if ( stage == 3 )
			{
				if ( GameManager.Ball.GetComponent<Rigidbody2D>().velocity.y > 0f )
				{
					ballVelocityTemp = GameManager.Ball.GetComponent<Rigidbody2D>().velocity;
					GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic = true;
					stage = 4;
					message3.SetActive( true );
				}
			}

			 if ( stage == 4 )
			{
				if ( Input.GetMouseButtonDown( 0 ) )
				{
					GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic = false;
					GameManager.Ball.GetComponent<Rigidbody2D>().velocity = ballVelocityTemp;
					message3.SetActive( false );
					stage = 5;
				}
			}

			if ( stage == 5 )
			{
				if ( GameManager.Ball.GetComponent<Rigidbody2D>().velocity.y < 0f )
				{
					ballVelocityTemp = GameManager.Ball.GetComponent<Rigidbody2D>().velocity;
					GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic = true;
					stage = 6;
					message4.SetActive( true );
					// Input is unlocked before the final pause.
					GameManager.InputLocked = false;
				}
			}

			if ( stage == 6 )
			{
				if ( Input.GetMouseButtonDown( 0 ) )
				{
					GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic = false;
					GameManager.Ball.GetComponent<Rigidbody2D>().velocity = ballVelocityTemp;
					message4.SetActive( false );
					stage = 7;
					// Disabling stops Update; InitiateTutorial enables the component again.
					this.enabled = false;
				}
			}
		}

		public void InitiateTutorial()
		{
			this.enabled = true;
			GameManager.InputLocked = true;
			initiated = true;
			stage = 0;

			message1.SetActive( true );
		}

		public bool LaunchTrajectoryIsOk( Vector2 slingPosition )
		{
			// Example: (0.3, -3.2) passes because both differences are 0.3, while (0.6, -3.5)
			// fails on x. When the check passes, the sling is snapped to the exact target.
			if ( Mathf.Abs( slingPosition.x - launchPosition.x ) <= 0.5f &&
				Mathf.Abs( slingPosition.y - launchPosition.y ) <= 0.5f ) {
				GameManager.Ball.GetComponent<BallController>().SlingPosition = launchPosition;
				stage = 1;
				message1.SetActive( false );

				return true;
			} else {
				return false;
			}
		}

		public bool CanPlaceBumper()
		{
			// Placement is allowed only while the ball is frozen at stage 2.
			if ( stage == 2 )
				return GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic;
			
			return false;
		}

		public bool CanReleaseBumper( Vector3 bumperPosition )
		{
			// The bumper must lie within 0.5 of x = 0, the column the ball was launched from.
			if ( stage == 2 && Mathf.Abs( 0f - bumperPosition.x ) <= 0.5f ) {
				stage = 3;
				message2.SetActive( false );
				
				GameManager.Ball.GetComponent<Rigidbody2D>().isKinematic = false;
				GameManager.Ball.GetComponent<Rigidbody2D>().velocity = ballVelocityTemp;

				return true;
			} else {
				return false;
			}
		}

		private IEnumerator InputLocker()
		{
			yield return new WaitForFixedUpdate();

			GameManager.InputLocked = true;
		}
	}
}
