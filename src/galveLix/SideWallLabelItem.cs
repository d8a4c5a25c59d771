/*
 * Shows text on a side wall item and makes it blink once a label is set. Setting label caches the
 * Canvas Text, keeps its colour and starts a counter. Update uses that counter to swing the alpha
 * ever faster and ends with the label fully opaque. init sets the counter back to -1, which stops
 * the blinking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace galveLix{
	public class SideWallLabelItem : SideWallItem {
		Transform canvasTransform;
		Text labelText;
		Color labelColor;

		float _explodeCounter = -1;
		float _waveBlinkCounter = -1;
		public string label{
			set{
				canvasTransform = transform.FindChild("Canvas");
				labelText = canvasTransform.FindChild("Text").GetComponent<Text>();
				labelText.text = value;
				labelColor = labelText.color;
				_explodeCounter = 0;
				_waveBlinkCounter = 0;
			}
		}

		public override void init (float delayTime, int index)
		{
			base.init (delayTime, index);
			_explodeCounter = -1;
			_waveBlinkCounter = -1;
		}

		public void Update(){
			if(_explodeCounter >= 0){
				_explodeCounter += Time.deltaTime;
				_waveBlinkCounter += 3.5f * Time.deltaTime;
				float angle = _waveBlinkCounter + Mathf.PI/2;
				labelColor.a = Mathf.Cos(angle*angle*0.5f);
				labelText.color = labelColor;
				// After about 9/3.5 ≈ 2.6 s the blinking stops and alpha returns to 1.
				if(_waveBlinkCounter > 9){
					labelColor.a = 1;
					labelText.color = labelColor;
					_explodeCounter = -1;
				}
			}
		}
	}
}
