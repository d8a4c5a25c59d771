/*
 * Starts the ad service and its rewarded video, then loads the "main" scene two seconds later. Ad
 * listeners stay registered only while this object is enabled.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

namespace galveLix {
	public class Lander : MonoBehaviour {
		private void loadGameInvoker() {
			SceneManager.LoadScene("main");
		}

		public void OnEnable() {
			AdsSonicDecorator.instance.addListeners();
		}
		
		public void OnDisable() {
			AdsSonicDecorator.instance.removeListeners();
		}

		// Use this for initialization
		void Start () {
			AdsSonicDecorator.instance.init();
			AdsSonicDecorator.instance.initRewardedVideo();

			Invoke("loadGameInvoker", 2f);
		}
	}
}
