using UnityEngine;

namespace galveLix
{
	/// <summary>
	/// Base of the environments under EnvironmentSettings (Day, Night, Cosmos, ...). Each one is a child
	/// named after its VehicleBase.Environment value; its children are its look (lights, sky, ...), so the
	/// environment shows exactly while its object is active. An optional child "Fx" holds the effects
	/// shown only with FX on.
	/// </summary>
	public class Environment : MonoBehaviour
	{
		[Tooltip("Decoration set along the road: Decoration/<set>_1.._5 and Constructor/Environment<set>.")]
		public string roadDecoration = "Bush";

		public virtual bool fxEnabled
		{
			set
			{
				updateFx(value);
			}
		}

		public virtual void activate(Environment previous)
		{
			gameObject.SetActive(true);

			updateFx(SettingManager.instance.fxEnabled);
		}

		public virtual void deactivate()
		{
			gameObject.SetActive(false);
		}

		private void updateFx(bool value)
		{
			Transform fxTransform = transform.FindChild("Fx");
			if (fxTransform)
			{
				fxTransform.gameObject.SetActive(value);
			}
		}
	}
}
