/*
 * Fades two child images, LeftButtonArea and RightButtonArea, between transparent and opaque
 * white. show and hide set the start and end colors and reset progress. Update waits out any
 * delay, then advances the blend by Time.deltaTime, so a full fade takes one second. The object is
 * deactivated once alpha reaches zero.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
	public class TutorialInput : MonoBehaviour
	{

		private Image leftImage;
		private Image rightImage;

		private Color _fromColor;
		private Color _destColor;
		private Color _color;
		private float _lerp;
		private float _delay;

		public TutorialInput ()
		{
		}

		public bool isOpened {
			get {
				return gameObject.activeSelf;
			}
		}

		public void show (float delay)
		{
			_delay = delay;
			_fromColor = new Color (1, 1, 1, 0);
			_destColor = new Color (1, 1, 1, 1);
			_lerp = 0;
			gameObject.SetActive (true);
		}

		public void hide ()
		{
			_fromColor = new Color (1, 1, 1, 1);
			_destColor = new Color (1, 1, 1, 0);
			_lerp = 0;
			gameObject.SetActive (true);
		}

		public void OnEnable ()
		{
			Transform leftTransform = transform.FindChild("LeftButtonArea");
			Transform rightTransform = transform.FindChild("RightButtonArea");

			leftImage = leftTransform.GetComponent<Image>();
			rightImage = rightTransform.GetComponent<Image>();

			// OnEnable runs when show activates the object, so both images start at _fromColor
			// before the first Update. When hide is called on an already active object, OnEnable
			// does not run again.
			leftImage.color = _fromColor;
			rightImage.color = _fromColor;
		}

		public void Update()
		{
			if(_delay > 0)
			{
				_delay -= Time.deltaTime;
				return;
			}
			_lerp = Mathf.Clamp01 (_lerp + 1f * Time.deltaTime);
			_color = Color.Lerp (_fromColor, _destColor, _lerp);

			// Only a fade-out ends at alpha 0, which happens when _lerp reaches 1.
			if(_color.a == 0)
			{
				gameObject.SetActive(false);
			}

			leftImage.color = _color;
			rightImage.color = _color;
		}
	}
}
