/*
 * CustomEvent built from a type string alone; GAME_OVER supplies one such type.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	public class GameEvent : CustomEvent
	{
		public const string GAME_OVER = "gameOver";

		public GameEvent(string type)
			: base(type,null)
		{
		}
	}
}
