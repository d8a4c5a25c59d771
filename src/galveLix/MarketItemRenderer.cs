using UnityEngine;

namespace galveLix
{
	/// <summary>
	/// One place of the market carousel. The MarketController creates it, places it and shows it
	/// (OnBecameVisible) when it comes into view; the subclass loads its content then.
	/// The content turns slowly and spins up for a moment when the item is selected.
	/// </summary>
	public class MarketItemRenderer : MonoBehaviour
	{
		public const float ANGLE_DEFAULT = 150f;

		public Transform contentTransform;
		public MarketController parentList;

		protected int _index;
		protected float _angle = ANGLE_DEFAULT;
		protected float _angleIncrement = 0.5f;
		// -1 means idle; MarketVehicleRenderer counts it up from below zero to burst a gift box.
		protected float _lerp = -1f;

		private bool _isAvailable;
		private bool _selected;

		public int index
		{
			get { return _index; }
		}

		public bool isAvailable
		{
			get { return _isAvailable; }
			set { _isAvailable = value; }
		}

		public bool selected
		{
			get { return _selected; }
			set
			{
				if (value && !_selected)
				{
					_angleIncrement = 5f;
				}
				_selected = value;
			}
		}

		public virtual void init(int index, string name)
		{
			_index = index;
			gameObject.name = name;

			if (contentTransform != null)
			{
				branoren.ObjectPool.poolInstance(contentTransform.gameObject);
				contentTransform = null;
			}

			_angle = ANGLE_DEFAULT;
			_angleIncrement = 0.5f;
			_lerp = -1f;
			_selected = false;
		}

		public virtual void OnBecameVisible()
		{
			if (contentTransform != null)
			{
				contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
			}
		}

		public virtual void Update()
		{
			if (contentTransform && !_selected)
			{
				_angleIncrement = 0.5f;
				_angle += 0.5f * 20f * Time.deltaTime;

				contentTransform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
				contentTransform.localScale = Vector3.Lerp(contentTransform.localScale, Vector3.one * 0.75f, 1.5f * Time.deltaTime);
			}
		}
	}
}
