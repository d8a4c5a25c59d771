/*
 * Animates a two-line title sliding in from opposite sides: the first line starts 700 units left
 * of its scene position, the second 850 units right. open restarts progress from 0, moving forward
 * at 1 per second. close reverses it at 2 per second, and Update deactivates the panel when
 * progress hits 0. setOpenState places both lines at their targets without animating.
 */
using UnityEngine;
using System.Collections.Generic;
using branoren;
using UnityEngine.Purchasing;
using UnityEngine.UI;


namespace galveLix
{
	public class TitlePanel : MenuPanel
	{	
		private Transform firstLineTransform;
		private Transform secondLineTransform;
		private Vector3 _fromFirstLinePosition;
		private Vector3 _destFirstLinePosition;
		private Vector3 _fromSecondLinePosition;
		private Vector3 _destSecondLinePosition;
		private float _lerpPosition;
		private float _lerpDirection = 1;

		public override void open (float delay = 0, Dictionary<string, object> data = null)
		{
			base.open (delay, data);

			_lerpPosition = 0;
			_lerpDirection = 1;
			transform.localScale = Vector3.one;
		}

		public void setOpenState () 
		{
			_lerpPosition = 1;
			_lerpDirection = 1;
			transform.localScale = Vector3.one;

			gameObject.SetActive (true);
		}
		
		public override void close ()
		{
			_lerpDirection = -2;
		}

		private void updateTitlePosition () 
		{
			firstLineTransform.localPosition = Vector3.Lerp (_fromFirstLinePosition, _destFirstLinePosition, LerpEase.easeInOut (_lerpPosition));
			secondLineTransform.localPosition = Vector3.Lerp (_fromSecondLinePosition, _destSecondLinePosition, LerpEase.easeInOut (_lerpPosition));
		}
		
		public override void Awake ()
		{
		}
		
		public override void OnEnable ()
		{
			if (firstLineTransform == null) {
				firstLineTransform = transform.FindChild ("FirstLine");
				secondLineTransform = transform.FindChild ("SecondLine");
				
				// The scene positions become the targets only on the first enable; because
				// firstLineTransform is already set afterwards, later enables don't recapture them
				// mid-slide.
				_destFirstLinePosition = firstLineTransform.localPosition;
				_destSecondLinePosition = secondLineTransform.localPosition;
				_fromFirstLinePosition = _destFirstLinePosition - new Vector3 (700, 0, 0);
				_fromSecondLinePosition = _destSecondLinePosition + new Vector3 (850, 0, 0);
				
				updateTitlePosition ();
			}
		}
		
		public override void Update ()
		{
			_lerpPosition = Mathf.Clamp01 (_lerpPosition + _lerpDirection * Time.deltaTime);
			updateTitlePosition ();
			
			// Reached only while moving backward, so a close takes 0.5 s from fully open.
			if (_lerpPosition == 0) {
				gameObject.SetActive (false);
			}
		}
	}
}
