using dralaVio;
using branoren;
using UnityEngine;

namespace galveLix
{
	/// <summary>
	/// Floating power-up pickup. Only the Player tag claims it: it activates the player's power-up,
	/// reports to the quest system and plays its sound. Any of the three tags shatters it. The
	/// static hasOnRoad flag is cleared on pickup, or on disable while the collider is still
	/// enabled.
	/// </summary>
	public class PowerUpController : DestructibleObstacle
	{
		/// <summary>
		/// Static, so one flag covers every power-up instance.
		/// </summary>
		public static bool hasOnRoad = false;

		private Transform _modelTransform;
		private AudioSource _bonusAdd;

		public override void explode()
		{
			_brokenTransform.localPosition = _solidTransform.localPosition;
			_brokenTransform.localScale = _solidTransform.localScale;
			
			base.explode();
		}
		
		public void OnTriggerEnter(Collider collider)
		{
			if (collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleWheel"))
			{
				// Avatar or wheel contact destroys it without activating anything.
				if (collider.CompareTag("Player"))
				{
					hasOnRoad = false;

					PlayerController player = GalveLix.instance.player;
					player.activatePowerUp();

					SettingManager.instance.questTrigger(this);
					
					_bonusAdd.Play();
				}

				explode();
			}
		}

		public override void Awake()
		{
			base.Awake();
			
			_modelTransform = _solidTransform.FindChild("Model");
			_bonusAdd = transform.FindChild("Sound").GetComponent<AudioSource>();
		}

		public override void OnDisable()
		{
			if (_collider.enabled)
			{
				hasOnRoad = false;
			}
			
			base.OnDisable();
		}

		public override void Update()
		{
			base.Update();
			
			Vector3 localPosition = _modelTransform.localPosition;
			// Same bob and squash cycle as the other pickups.
			localPosition.y = 0.2f + Mathf.Sin(Time.timeSinceLevelLoad * 14f) * 0.2f;
			
			Vector3 localScale = _modelTransform.localScale;
			localScale.x = 0.9f + Mathf.Sin(Mathf.PI + Time.timeSinceLevelLoad * 14f) * 0.1f;
			localScale.y = 0.9f + Mathf.Sin(Time.timeSinceLevelLoad * 14f) * 0.1f;
			localScale.z = localScale.x;
			
			_modelTransform.localPosition = localPosition;
			_modelTransform.localScale = localScale;
		}
	}
}
