/*
 * Shows the market's gift as a pooled, spinning gift box, with its number picked at random on each
 * init, and swaps that box for the cups model when the controller asks. The controller inits it,
 * shows it, then calls hideBox or showCups at the burst.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	/// <summary>
	/// The gift of the market: a closed gift box (pooled Market/GiftBox_1..12) until the MarketController
	/// opens it, then nothing (a won vehicle shows beside it) or the cups (prefab Market/Gift, GiftController).
	/// giftName is the vehicle the gift stands for.
	/// </summary>
	public class MarketGiftRenderer : MarketItemRenderer
	{
		private string _giftName;
		private int _boxIndex;

		public string giftName { get { return _giftName; } }

		public int boxIndex { get { return _boxIndex; } }

		public override void init(int index, string giftName)
		{
			base.init(index, giftName);

			_giftName = giftName;
			// Random.Range's upper bound is exclusive for integers, so the box is number 1 to 12.
			_boxIndex = Random.Range(1, 12 + 1);
		}

		public override void OnBecameVisible()
		{
			base.OnBecameVisible();

			// Loads only when there is no content, so showing again keeps the same box; init pools
			// the old box first.
			if (contentTransform == null)
			{
				if (!ObjectPool.hasInstance("GiftBox_" + _boxIndex))
					ObjectPool.poolInstanceFromResourses("Market/GiftBox_" + _boxIndex);

				setContent(ObjectPool.getInstance("GiftBox_" + _boxIndex));

				GiftBoxController giftBox = contentTransform.GetComponent<GiftBoxController>();
				// A box that is not available is drawn grey; openGift marks it available before
				// showing it, so it is in full colour.
				if (isAvailable)
					giftBox.saturation = 1f;
				else
					giftBox.saturation = 0f;
			}
		}

		public override void Update()
		{
			base.Update();

			if (contentTransform && selected)
			{
				// The spin starts at 5 when the box is selected and falls by 2.5 per second to
				// 0.5: from 400° a second to 40° a second after 1.8 s.
				_angleIncrement = Mathf.Clamp(_angleIncrement - 2.5f * Time.deltaTime, 0.5f, 90f);
				_angle += _angleIncrement * 80f * Time.deltaTime;

				contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
			}
		}

		public void hideBox()
		{
			if (contentTransform != null)
			{
				ObjectPool.poolInstance(contentTransform.gameObject);
				contentTransform = null;
			}
		}

		public void showCups(int amount)
		{
			hideBox();

			if (!ObjectPool.hasInstance("Gift"))
				ObjectPool.poolInstanceFromResourses("Market/Gift");

			setContent(ObjectPool.getInstance("Gift"));

			GiftController gift = contentTransform.GetComponent<GiftController>();
			gift.amount = amount;
		}

		/// <summary>
		/// The content keeps the current angle, so swapping the box for the cups does not jump.
		/// </summary>
		private void setContent(GameObject content)
		{
			contentTransform = content.transform;
			contentTransform.parent = transform;
			contentTransform.localPosition = Vector3.zero;
			contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
			contentTransform.localScale = Vector3.one;
		}
	}
}
