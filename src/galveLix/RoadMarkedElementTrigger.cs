/*
 * When the player enters, pushes a reminder sign carrying the parent marked segment's
 * sideWallLabel onto the side wall.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
	public class RoadMarkedElementTrigger : MonoBehaviour
	{
		public void OnTriggerEnter( Collider collider )
		{
			if( collider.CompareTag("Player") )
			{
				// Requires this object to be a direct child of a RoadMarkedElement.
				Transform       elementTransform    = transform.parent;
				RoadMarkedElement element           = elementTransform.GetComponent<RoadMarkedElement>();
				SideWallController sideWall         = GalveLix.instance.sideWall;
				sideWall.pushItem( SideWallController.SIGN_REMINDER, element.sideWallLabel );
			}
		}
	}
}
