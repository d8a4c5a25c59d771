/*
 * Shop tile that shows a vehicle model. The model is taken from the pool the first time the tile
 * becomes visible. Its saturation then fades toward full or none depending on availability, and
 * while selected it spins at a decaying speed. explode starts a countdown in _lerp; Update later
 * spawns a randomly chosen gift box at the tile and passes it to parentList.
 */
using dralaVio;
using branoren;
using UnityEngine;

namespace galveLix
{
	public class MarketVehicleRenderer : MarketItemRenderer
	{
		private string _vehicleName;
		private VehicleBase _content;
		private int _giftBoxIndex;

		public string vehicleName { get { return _vehicleName; } }

		public void explode()
		{
			// In Update, -1 means idle; starting at -0.25 makes Update count up for about a
			// quarter second before it spawns the box.
			_lerp = -0.25f;

			// The integer overload excludes its max, so the index runs from 1 to 12.
			_giftBoxIndex = Random.Range(1, 12 + 1);

			if (!ObjectPool.hasInstance("GiftBoxRigid_" + _giftBoxIndex))
				ObjectPool.poolInstanceFromResourses("Market/GiftBoxRigid_" + _giftBoxIndex);
		}
		
		public override void init(int index, string vehicleName)
		{
			base.init(index, vehicleName);
			 
			_vehicleName = vehicleName;
		}
		
		public override void OnBecameVisible()
		{
			base.OnBecameVisible();
			
			// The model is fetched only once; later visibility events reuse it.
			if (contentTransform == null)
			{
				if (!ObjectPool.hasInstance(vehicleName))
					ObjectPool.poolInstanceFromResourses("Vehicles/" + vehicleName);
				
				GameObject content = ObjectPool.getInstance(vehicleName);
				
				contentTransform = content.transform;
				contentTransform.parent = transform;
				contentTransform.localPosition = Vector3.zero;
				contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
				contentTransform.localScale = Vector3.one;

				_content = contentTransform.GetComponent<VehicleBase>();
				_content.marketState(false);

				// The model starts at its final saturation, so it does not fade on first show.
				if (isAvailable)
					_content.saturation = 1f;
				else
					_content.saturation = 0f;
			}
		}

		public override void Update()
		{
			base.Update();

			if (contentTransform)
			{
				if (isAvailable)
				{
					float saturation = _content.saturation;
					// Fades in at 0.75 per second (about 1.3 s from 0 to 1) and out at 1.5 per
					// second (about 0.67 s), with Clamp01 keeping the value in 0..1.
					if (saturation < 1f)
					{
						saturation = Mathf.Clamp01(saturation + 0.75f * Time.deltaTime);
						_content.saturation = saturation;
					}
				}
				else
				{
					float saturation = _content.saturation;
					if (saturation > 0f)
					{
						saturation = Mathf.Clamp01(saturation - 1.5f * Time.deltaTime);
						_content.saturation = saturation;
					}
				}

				if (selected)
				{
					// Spin speed drops 2.5 per second down to a floor of 0.5, which times 80 gives
					// 40 degrees per second; scale eases back toward one.
					_angleIncrement = Mathf.Clamp(_angleIncrement - 2.5f * Time.deltaTime, 0.5f, 90f);
					_angle += _angleIncrement * 80f * Time.deltaTime;
					
					contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
					
					contentTransform.localScale = Vector3.Lerp(contentTransform.localScale, Vector3.one, 1.5f * Time.deltaTime);
				}
			}

			if (_lerp != -1f)
			{
				if (_lerp < 0f)
				{
					_lerp += Time.deltaTime;
				}
				else
				{
					// Resets to the idle value first, so each explode spawns only one box.
					_lerp = -1f;
					
					GameObject giftBox = ObjectPool.getInstance("GiftBoxRigid_" + _giftBoxIndex);
					giftBox.transform.parent = transform.parent;
					giftBox.transform.localPosition = transform.localPosition;
					// The box takes the model's world scale.
					giftBox.transform.localScale = contentTransform.lossyScale;
					
					parentList.explodeGift(giftBox);
				}
			}
		}
	}
}
