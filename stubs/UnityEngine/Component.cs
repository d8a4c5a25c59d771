// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject; its name is the object's;
// GetComponent* look on the owning object; Behaviour.enabled switches the per-frame messages and OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public Component() { }

		internal override string GetObjectName() { return _gameObject != null ? _gameObject.name : base.GetObjectName(); }
		internal override void SetObjectName(string value)
		{
			if (_gameObject != null) _gameObject.name = value; else base.SetObjectName(value);
		}

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject._transform; } }
		public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour && _gameObject != null) Engine.SyncBehaviour((MonoBehaviour)this);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy; } }
	}
}
