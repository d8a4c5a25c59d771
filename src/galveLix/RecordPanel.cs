/*
 * Recording menu panel whose share and time-slider handlers have empty bodies and whose OnEnable
 * and Update only call MenuPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace galveLix
{
	public class RecordPanel : MenuPanel
	{

		public RecordPanel()
		{
		}

		public void shareButtonClick()
		{
		}
		
		public void updateTimeSlider(float value)
		{
		}
		
		public override void OnEnable()
		{
			base.OnEnable();
		}
		
		public override void Update()
		{
			base.Update();
		}
	}
}
