/*
 * Ends the game when an object tagged Player touches the ground, destroying that object before
 * calling GameOver.
 */
using UnityEngine;
using Bumperball.Controllers;

namespace Bumperball.Misc
{
	public class Ground : MonoBehaviour 
	{
		[SerializeField] private Managers.GameManager gameManager;

		private void OnCollisionEnter2D( Collision2D collision )
		{
			if( collision.gameObject.tag == "Player" )
			{
				Destroy( collision.gameObject );
				gameManager.GameOver();
			}
		}
	}
}
