/*
 * Holds the animation state of one sign, which SideWallController reads and writes every frame.
 * init puts the sign at the entry point, z -54, with lerpPosition 1, and copies showTime into
 * stageTime as the countdown.
 */
using UnityEngine;

namespace galveLix
{
	public class SideWallItem : MonoBehaviour
	{
		[Tooltip("How long item shows on stage.")]
		public float showTime;
		[Tooltip("Space between elements of one series.")]
		public float gap;

		/// <summary>
		/// Place within a batch; multiplied by gap to offset the item along z.
		/// </summary>
		[HideInInspector]
		public int index;
		[HideInInspector]
		public float delayTime;
		[HideInInspector]
		public float stageTime;
		[HideInInspector]
		public bool isHideEventTriggered;
		[HideInInspector]
		public float lerpPosition;

		public Vector3 localPosition
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public virtual void init(float delayTime, int index)
		{
			this.delayTime = delayTime;
			this.index = index;
			
			lerpPosition = 1f;
			stageTime = showTime;

			transform.localPosition = new Vector3(-0.036f, 0f, -54f);
			transform.localRotation = Quaternion.identity;
		}
	}
}
