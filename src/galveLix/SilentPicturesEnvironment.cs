/*
 * Drives two Standard Assets image effects on the main camera. Activation turns the sepia tone on
 * and sets noise-and-scratches from the saved fx setting. The fxEnabled setter updates
 * noise-and-scratches and keeps sepia on, while deactivation turns both off. Each override calls
 * the base version first.
 */
using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;

namespace galveLix
{
	public class SilentPicturesEnvironment : Environment
	{
		public override bool fxEnabled
		{
			set
			{
				base.fxEnabled = value;
				Camera camera = Camera.main;
				NoiseAndScratches noiseAndScratches = camera.GetComponent<NoiseAndScratches>();
				SepiaTone sepiaTone = camera.GetComponent<SepiaTone>();
				noiseAndScratches.enabled = value;
				sepiaTone.enabled = true;
			}
		}
		
		public override void activate(Environment environment)
		{
			base.activate(environment);
			Camera camera = Camera.main;
			NoiseAndScratches noiseAndScratches = camera.GetComponent<NoiseAndScratches>();
			SepiaTone sepiaTone = camera.GetComponent<SepiaTone>();
			noiseAndScratches.enabled = SettingManager.instance.fxEnabled;
			sepiaTone.enabled = true;
		}
		
		public override void deactivate()
		{
			base.deactivate();
			Camera camera = Camera.main;
			NoiseAndScratches noiseAndScratches = camera.GetComponent<NoiseAndScratches>();
			SepiaTone sepiaTone = camera.GetComponent<SepiaTone>();
			noiseAndScratches.enabled = false;
			sepiaTone.enabled = false;
		}
	}
}
