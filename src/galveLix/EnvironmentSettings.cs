/*
 * Keeps one Environment, chosen from this object's children, as the active one and switches
 * between them by child name. Awake hides every child and selects "Day", and Start activates it
 * with no predecessor. activate deactivates the current environment, activates the named one with
 * the old one as its argument, and, when the road decoration differs, makes sure that decoration's
 * five prefabs are pooled. It then tells every RoadElement under the given transform to change
 * environment.
 */
using UnityEngine;
using System;
using branoren;

namespace galveLix
{
	public class EnvironmentSettings : MonoBehaviour
	{
		private Environment _environment;

		public string roadDecoration
		{
			get
			{
				return _environment.roadDecoration;
			}
		}
		
		public bool fxEnabled
		{
			set
			{
				_environment.fxEnabled = value;
			}
		}
		
		public void activate(string name, Transform itemsTransform)
		{
			// Asking for the environment that is already active returns at once, so nothing is
			// pooled and road items are left untouched.
			if(_environment.name == name)
			{
				return;
			}

			Environment previousEnvironment = _environment;
			previousEnvironment.deactivate();
			Transform environmentTransform = transform.FindChild(name);
			_environment = environmentTransform.GetComponent<Environment>();
			_environment.activate(previousEnvironment);
			if(previousEnvironment.roadDecoration != _environment.roadDecoration)
			{
				// The "_1" pool stands for the whole set, so all five pools are created only the
				// first time a decoration is used.
				if(!ObjectPool.hasInstance(_environment.roadDecoration+"_1"))
				{
					ObjectPool.poolInstanceFromResourses("Decoration/"+_environment.roadDecoration+"_1",32);
					ObjectPool.poolInstanceFromResourses("Decoration/"+_environment.roadDecoration+"_2",8);
					ObjectPool.poolInstanceFromResourses("Decoration/"+_environment.roadDecoration+"_3",8);
					ObjectPool.poolInstanceFromResourses("Decoration/"+_environment.roadDecoration+"_4",8);
					ObjectPool.poolInstanceFromResourses("Decoration/"+_environment.roadDecoration+"_5",8);
				}
				for (int i = 0; i < itemsTransform.childCount; i++)
				{
					Transform item = itemsTransform.GetChild(i);
					RoadElement element = item.GetComponent<RoadElement>();
					element.changeEnvironment(this); 
				}
			}
		}
		
		public void Awake()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				child.gameObject.SetActive(false);
			}
			_environment = transform.FindChild("Day").GetComponent<Environment>();
		}

		public void Start()
		{
			_environment.activate(null);
		}
	}
}
