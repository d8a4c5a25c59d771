/*
 * Segment that carries text. sideWallLabel holds what its trigger sends to the side wall, and
 * label writes directly to the Text under the Canvas child. RoadElement.create never gives this
 * type a utility pole.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
	public class RoadMarkedElement : RoadElement
	{
		private string _sideWallLabel   = string.Empty;

		public string sideWallLabel
		{
			set { _sideWallLabel = value; }
			get { return _sideWallLabel; }
		}
		public string label
		{
			set
			{	
				// Looked up on every set; the property has no getter.
				Transform   canvasTransform = transform.FindChild( "Canvas" );
				Text        labelText       = canvasTransform.FindChild( "Text").GetComponent<Text>();
				labelText.text              = value;
			}
		}
	}
}
