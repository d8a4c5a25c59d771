using System;
using UnityEngine;

namespace dralaVio
{
	/// <summary>
	/// A yes/no question. Its OK and Cancel buttons close it and raise onCloseEvent with the answer.
	/// </summary>
	public class ConfirmationPanel : Panel
	{
		public enum ActionType
		{
			OK,
			Cancel
		}

		public event Action<ActionType> onCloseEvent;

		//--------------------------------------------------------------------------
		//  PRIVATE METHODS
		//--------------------------------------------------------------------------
		private void closeWith(ActionType type)
		{
			Console.trace("ConfirmationPanel::closeWith(): " + type);

			close();

			SoundPlayer.instance.play("ButtonClick");

			if (onCloseEvent != null)
				onCloseEvent(type);
		}

		//--------------------------------------------------------------------------
		//  PUBLIC METHODS
		//--------------------------------------------------------------------------
		public void okButtonClick()
		{
			closeWith(ActionType.OK);
		}

		public void cancelButtonClick()
		{
			closeWith(ActionType.Cancel);
		}
	}
}
