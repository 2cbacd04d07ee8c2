/*
 * Plays the wall bounce sound each time an object tagged Player collides with this wall.
 */
using UnityEngine;
using Bumperball.Manager;

namespace Bumperball.Misc
{
	public class Wall : MonoBehaviour 
	{
		private void OnCollisionEnter2D( Collision2D collision )
		{
			if( collision.gameObject.tag == "Player" )
			{
				SoundsManager.PlayWallBounce();
			}
		}
	}
}
