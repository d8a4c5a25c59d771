/*
 * Start menu bar that, in tutorial mode, also accents the start-game button 1.5 s after the base
 * show, with no repeat interval.
 */
using UnityEngine;

namespace galveLix
{

	public class StartMenuBar : MenuBar
	{
		public bool isTutorialMode;

		public override void show (float delay = 0)
		{
			base.show (delay);

			if (isTutorialMode) {
				Transform buttonLayout = layoutTransform.FindChild ("Buttons");
				Transform startGameButton = buttonLayout.FindChild ("StartGameButton");
				ElementAccentuator accentuator = startGameButton.GetComponent<ElementAccentuator> ();
				accentuator.delay = 1.5f;
				accentuator.interval = 0;
				accentuator.accent (true);
			}
		}
	}
}
