/*
 * Wraps a button so that setting interactable also shows the Icon's Disabled child whenever the
 * button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace galveLix
{
	public class WorkshopButton : MonoBehaviour
	{
		private Transform _iconTransform;

		public WorkshopButton ()
		{}

		public bool interactable {
			set {
				transform.GetComponent<Button>().interactable = value;
				_iconTransform.FindChild ("Disabled").gameObject.SetActive (!value);
			}
		}
		
		public void Awake ()
		{
			_iconTransform = transform.FindChild ("Icon");
		}
	}
}
