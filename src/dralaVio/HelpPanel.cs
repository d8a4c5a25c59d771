using UnityEngine;

namespace dralaVio
{
	/// <summary>
	/// The workshop's help screen, opened by the menu bar's help button.
	/// </summary>
	public class HelpPanel : Panel
	{
		//--------------------------------------------------------------------------
		//  PUBLIC METHODS
		//--------------------------------------------------------------------------
		public void okButtonClick()
		{
			close();

			SoundPlayer.instance.play("ButtonClick");
		}
	}
}
