/*
 * Slides pooled feedback signs along the side wall and keeps the wall level with the camera.
 * pushItem builds a pending batch and throws away any batch still waiting. popItems moves the
 * pending batch into the active list, and only does so while the wall is free. Update animates
 * active items, frees the wall once the batch's first item is well on its way out, and pools
 * finished items, so batches play one after another. The wall keeps the z offset from the camera
 * measured in Start.
 */
using dralaVio;
using branoren;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace galveLix
{
	/*
	 *  Контроллер системы обратной связи. Стрелочки, красные кресты, рекламные баннеры...
	 */ 
	
	public class SideWallController : MonoBehaviour
	{
		public const string SIGN_ARROW = "SignArrow";
		public const string SIGN_CROSS = "SignCross";
		public const string SIGN_SLASH = "SignSlash";
		public const string SIGN_SQUARE = "SignSquare";
		public const string SIGN_REMINDER = "Reminder";
		public const string AD_OUTOFBRAKES = "AdOutOfBrakes";
		
		private Transform _cameraTransform;
		private Vector3 _shift;

		private SideWallItem _headObject;
		private bool _isSideWallFree = true;
		private List<SideWallItem> _objectList = new List<SideWallItem>();
		private List<SideWallItem> _objectNextList = new List<SideWallItem>();
		
		public void addItem(string name)
		{
			//	эта фигня чтобы реклама не так часто появлялась 1 к 20.
			if (UnityEngine.Random.value < 0.05f)
				name = AD_OUTOFBRAKES;

			pushItem(name);
		}

		public void removeItem()
		{
			for (int i = 0; i < _objectList.Count; i++)
			{
				SideWallItem item = _objectList[i];
			}
		}
		
		public void pushItem(string name, string label = "")
		{
			// A new push replaces any waiting batch; its items go back to the pool unseen.
			if(_objectNextList.Count > 0)
			{
				for (int i = 0; i < _objectNextList.Count; i++)
				{
					SideWallItem item = _objectNextList[i];
					ObjectPool.poolInstance(item.gameObject);
				}

				_objectNextList.Clear();
			}
			
			GameObject itemGameObject = ObjectPool.getInstance(name);
			itemGameObject.transform.parent = transform;

			SideWallItem sideWallItem = itemGameObject.GetComponent<SideWallItem>();
			// Reminders and ads are single items with no delay at index 0. Other signs make three
			// copies with delays of 0, 0.15 and 0.3 s and indices -1, 0 and 1, which Update turns
			// into z offsets of +gap, 0 and -gap.
			if (name == SIGN_REMINDER || name == AD_OUTOFBRAKES)
			{
				sideWallItem.init(0f, 0);
				
				//	нужно указать текст для отображения на боковой стене.
				if(name == SIGN_REMINDER)
					(sideWallItem as SideWallLabelItem).label = label;
				
				_objectNextList.Add(sideWallItem);
			}
			else
			{
				sideWallItem.init(0f, -1);
				_objectNextList.Add(sideWallItem);
				
				for (int i = 1; i < 3; i++)
				{
					itemGameObject = ObjectPool.getInstance(name);
					itemGameObject.transform.parent = transform;
					
					sideWallItem = itemGameObject.GetComponent<SideWallItem>();
					sideWallItem.init(0.15f * i, i - 1);
					
					_objectNextList.Add(sideWallItem);
				}
			}
		}

		private void popItems()
		{
			if (_objectNextList.Count > 0)
			{
				// The batch's first item becomes the head; the wall stays busy until the head
				// moves out.
				_headObject = _objectNextList[0];
				_isSideWallFree = false;
				while (_objectNextList.Count > 0)
				{
					SideWallItem item = _objectNextList[0];
					_objectList.Add(item);
					_objectNextList.RemoveAt(0);
				}
			}
		}
		
		public void Start()
		{
			CameraController cameraController = GalveLix.instance.mainCamera;
			
			_cameraTransform = cameraController.transform;
			_shift = transform.position - _cameraTransform.position;

			// Returns every child present at start to the pool; the loop only ends as each child
			// leaves this transform.
			while (transform.childCount > 0)
			{
				Transform item = transform.GetChild(0);
				ObjectPool.poolInstance(item.gameObject);
			}
		}
		
		public void Update()
		{
			for (int i = 0; i < _objectList.Count; i++)
			{
				SideWallItem item = _objectList[i];

				if(item.delayTime > 0)
				{
					item.delayTime -= Time.deltaTime;
					continue;
				}

				// z = -54·lerp³ - gap·index. A lerp of 1 puts an item at -54, 0 at its resting
				// spot and -1 at +54; at 0.5 it is at -6.75.
				Vector3 position = item.localPosition;
				position.z = -(54f * Mathf.Pow(item.lerpPosition, 3));
				position.z -= (item.gap * item.index);
				item.localPosition = position;

				// While lerp is 0 or more it falls 0.85 per second, about 1.2 s to arrive. Once it
				// is just below 0 it waits showTime through stageTime, then carries on to -1. A
				// stageTime of exactly -1 holds the item in place.
				if (item.lerpPosition < 0)
				{
					if (item.stageTime > 0)
					{
						item.stageTime -= Time.deltaTime;
					}
					else if (item.stageTime != -1)
					{
						item.lerpPosition = Mathf.Clamp(item.lerpPosition - (0.85f * Time.deltaTime), -1, 1);
					}
				}
				else
				{
					item.lerpPosition = Mathf.Clamp(item.lerpPosition - (0.85f * Time.deltaTime), -1, 1);
				}
			}

			if(_objectList.Count > 0)
			{
				SideWallItem firstItem = _objectList[0];
				// The wall is freed when the head passes -0.6 on its way out, so the next batch
				// starts while this one is still leaving.
				if (firstItem == _headObject && firstItem.lerpPosition < -0.6f)
				{
					_isSideWallFree = true;
					_headObject = null;
				}
				// Clamp makes -1 exact. Only the first active item is checked, so at most one item
				// is removed per frame.
				if (firstItem.lerpPosition == -1)
				{
					_objectList.RemoveAt(0);

					ObjectPool.poolInstance(firstItem.gameObject);
				}
			}

			if (_isSideWallFree)
			{
				popItems();
			}

			Vector3 newPosition = transform.position;
			// Only z follows the camera.
			newPosition.z = _cameraTransform.position.z + _shift.z;

			transform.position = newPosition;
		}
	}
}
