using UnityEngine;

namespace Bumperball.Misc
{
	public class DynamicWalls : MonoBehaviour 
	{
		//Wall offsets for themes of different widths. Offsets are presented in percent.
		[SerializeField] private float[] themeWallOffsets;

		[SerializeField] private GameObject leftWall; 
		[SerializeField] private GameObject rightWall; 

		public void Set( int id )
		{
			Vector3 position = Camera.main.ViewportToWorldPoint( new Vector3( themeWallOffsets[ id ], 0f, 0f ) );
			position.y = 0f;
			position.z = 0f;
			leftWall.transform.position = position;
			rightWall.transform.position = -position;
		}
	}
}
