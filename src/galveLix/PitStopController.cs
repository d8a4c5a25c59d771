using dralaVio;
using branoren;
using UnityEngine;

namespace galveLix
{
	/// <summary>
	/// Reports the player's entry to the quest system; it has no other effect.
	/// </summary>
	public class PitStopController : ObjectBase
	{
		public void OnTriggerEnter(Collider collider)
		{
			if (collider.CompareTag("Player"))
			{
				SettingManager.instance.questTrigger(this);
			}
		}
	}
}
