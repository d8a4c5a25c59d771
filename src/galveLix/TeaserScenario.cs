using UnityEngine;
using branoren;

namespace galveLix
{
	/// <summary>
	/// Сценарий игры (имитация заезда для тизера).
	/// </summary>
	public class TeaserScenario : GalveLix
	{
		/// <summary>
		/// Текущее действие в сценарии.
		/// </summary>
		private Action _currentAction;
		/// <summary>
		/// Индекс действия в последовательности сценария.
		/// </summary>
		private int _actionIndex = 0;
		
		/// <summary>
		/// Последовательность сценария.
		/// </summary>
		private readonly Action[] actions = new Action[]
		{
			new Action(){frameTime=6.06f,action=Action.SLOW_DOWN},
			new Action(){frameTime=7.73f,action=Action.SLOW_DOWN},
			new Action(){frameTime=13.86f,action=Action.SLOW_DOWN},
			new Action(){frameTime=17.3f,action=Action.BONUS},
			new Action(){frameTime=22.76f,action=Action.SLOW_DOWN},
			new Action(){frameTime=22.76f,action=Action.CRASH},
		};

		/// <summary>
		/// Производит переход к следующему действию.
		/// </summary>
		private void nextAction()
		{
			_actionIndex++;
			Console.trace("nextAction(): "+_actionIndex);
			if(_actionIndex<actions.Length)
			{
				_currentAction = actions[_actionIndex];
			}
			else
			{
				_currentAction = null;	
			}
		}

		/// <summary>
		/// Вызывается игроком для снижения скорости.
		/// </summary>
		public void slowDownButtonClick()
		{
			Console.trace("slowDownButtonClick");
			PlayerController player = GalveLix.instance.player;
			player.speedThreshold -= player.transmissionStep*0.25f;
			player.transmissionDown.Play();
			player.pitchThreshold -= 0.35f;
		}

		/// <summary>
		/// Вызывается игроком на столкновении с бонусом.
		/// </summary>
		public void bonusButtonClick()
		{
			Console.trace("bonusButtonClick");
			GalveLix.instance.addCups(1, transform.position);
		}

		/// <summary>
		/// Вызывается игроком на столкновении с масляной лужей.
		/// </summary>
		public void oilPuddleButtonClick()
		{
			Console.trace("oilPuddleButtonClick");
			PlayerController player = GalveLix.instance.player;
			player.state = "uncontrollable";
			player.oilPuddle.Play();	
		}

		/// <summary>
		/// Вызывается игроком для имитации аварии.
		/// </summary>
		public void crashButtonClick()
		{
			Console.trace("crashButtonClick");
			PlayerController player = GalveLix.instance.player;
			player.explode(0.5f);
		}

		/// <summary>
		/// Вызывается движком при создании сцены.
		/// </summary>
		public override void Start()
		{
			base.Start();
			ScreenOverlay.instance.fadeOut(0f,0f,true);
			player.isAutomatic = false;
			mainMenu.showGameMenu(false);
			_currentAction = actions[0];
		}

		/// <summary>
		/// Вызывается движком на каждый кадр.
		/// </summary>
		public override void Update()
		{
			base.Update();
			//Выполняем задания в указанный момент времени.
			if(_currentAction!=null && _currentAction.frameTime < Time.timeSinceLevelLoad)
			{
				if(_currentAction.action == Action.BONUS)
				{
					bonusButtonClick();
					nextAction();
				}
				else if(_currentAction.action == Action.CRASH)
				{
					crashButtonClick();
					nextAction();
				}
				else if(_currentAction.action == Action.SLOW_DOWN)
				{
					slowDownButtonClick();
					nextAction();
				}
				else
				{
					throw new UnityException("Unsupported action type: "+_currentAction.action+".");
				}
			}
		}
	}

	/// <summary>
	/// Действие сценария.
	/// </summary>
	internal class Action
	{
		public const int SLOW_DOWN = 1;
		public const int BONUS = 2;
		public const int CRASH = 3;

		private float _frameTime;
		private bool _isFired;
		private int _action = 10;

		public Action()
		{
		}

		public Action(float frameTime, int action)
		{
			this.frameTime = frameTime;
			this.action = action;
		}

		/// <summary>
		/// Время выполнения действия.
		/// </summary>
		public float frameTime
		{
			get
			{
				return _frameTime;
			}
			set
			{
				_frameTime = value;
			}
		}

		/// <summary>
		/// Тип действия.
		/// </summary>
		public int action
		{
			get
			{
				return _action;
			}
			set
			{
				_action = value;
			}
		}

		/// <summary>
		/// Флаг установлен, если действие выполнено.
		/// </summary>
		public bool isFired
		{
			get
			{
				return _isFired;
			}
			set
			{
				_isFired = value;
			}
		}
	}
}
