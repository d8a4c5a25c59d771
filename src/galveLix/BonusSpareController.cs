/*
 * Floating pickup that grants a random spare part. The player or the vehicle avatar claims it: it
 * clears the obstacle manager's spare flag, reports to the quest system, adds the drawn part at
 * its position and plays its sound, then shatters. A wheel contact only shatters it. Disabling it
 * while its collider is still enabled clears the spare flag as well.
 */
using dralaVio;
using branoren;
using System;
using UnityEngine;

namespace galveLix
{
	public class BonusSpareController : DestructibleObstacle
	{
		private Transform _modelTransform;
		private AudioSource _bonusAdd;

		public override void explode()
		{
			// Aligns the broken model with the solid model's animated offset and scale before
			// shattering.
			_brokenTransform.localPosition = _solidTransform.localPosition;
			_brokenTransform.localScale = _solidTransform.localScale;
			
			base.explode();
		}

		private Spare.ItemType getSpareType()
		{
			// One uniform draw picks the part. Below 0.5 gives Cube, 0.5 up to 0.75 gives
			// Suspension, and the rest gives Avatar, so the odds are 50/25/25. For example, 0.6
			// yields Suspension.
			float value = UnityEngine.Random.value;
			
			if (value < 0.5f)
				return Spare.ItemType.Cube;
			else if (value < 0.75f)
				return Spare.ItemType.Suspension;
			else
				return Spare.ItemType.Avatar;
		}

		public void OnTriggerEnter(Collider collider)
		{
			if (collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar") || collider.CompareTag("VehicleWheel"))
			{
				// Only this block grants a part; a wheel hit just explodes it.
				if (collider.CompareTag("Player") || collider.CompareTag("VehicleAvatar"))
				{
					GalveLix.instance.obstacleManager.hasSpare = false;

					SettingManager.instance.questTrigger(this);

					GalveLix.instance.addSpare(getSpareType(), transform.position);
					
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
				// Clears the flag so the manager may place another spare.
				GalveLix.instance.obstacleManager.hasSpare = false;
			}
			
			base.OnDisable();
		}

		public override void Update()
		{
			base.Update();
			
			Vector3 localPosition = _modelTransform.localPosition;
			// Same bob and squash as the other pickups: height from 0 to 0.4, with x/z scale
			// moving opposite to y between 0.8 and 1.0.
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
