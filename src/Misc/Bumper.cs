/*
 * A bumper that sizes itself from a saved preference and relaunches the ball on contact, faster
 * the closer the ball is above its centre.
 */
using UnityEngine;

namespace Bumperball.Misc
{
	public class Bumper : MonoBehaviour 
	{
		public bool Triggered { get; private set; }

		private void Start()
		{
			// A missing key returns 0, which scales the bumper down to nothing.
			float bumperSize = PlayerPrefs.GetFloat( "f_bumperSize" );
			transform.localScale = new Vector3( bumperSize, bumperSize, bumperSize );
		}

		private void OnCollisionEnter2D( Collision2D collision )
		{
			if( collision.gameObject.tag == "Player" )
			{
				float distance 		= collision.transform.position.y - transform.position.y;
				float epsillon 		= 0.2f;
				// Speed is 60 divided by the clamped height; for example, 0.5 above gives 120.
				// Heights below 0.2, including contact from below, count as 0.2, which caps the
				// speed at 300 before ClampVelocity is applied.
				distance 			= 1 / ( Mathf.Clamp( distance, epsillon, 999f ) );
				distance 			*= 60f;

				Rigidbody2D rigidbody = collision.gameObject.GetComponent< Rigidbody2D >();

				//Multiply velocity for distance and direction
				Vector3 velocity 	= rigidbody.velocity.normalized * distance;
				rigidbody.velocity 	= velocity;

				Triggered = true;

				// A near-vertical bounce, with a horizontal share of the direction of at most 0.3,
				// counts as a perfect hit.
				if( Mathf.Abs( velocity.normalized.x ) <= 0.3f )
					collision.gameObject.GetComponent< Controllers.BallController >().PerfectHit();
				else
					collision.gameObject.GetComponent< Controllers.BallController >().ComboBreak();
				
				rigidbody.velocity = rigidbody.GetComponent< Controllers.BallController >().ClampVelocity( rigidbody.velocity );
			}
		}
	}
}
