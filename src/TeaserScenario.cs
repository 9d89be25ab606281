/*
 * A scripted teaser run that replaces player input with a timeline of actions fired at set times
 * since level load. Start sets the scene up as a live game under manual control and arms the first
 * action. Each Update fires at most one due action and moves to the next, stopping once the list
 * runs out. Each handler applies a gameplay effect straight to the shared player.
 */
using doodleRace;
using branoren;
using UnityEngine;


namespace doodleRace
{
	/// <summary>
	/// A timeline entry holding a trigger time in seconds and an action code; a code left at 10
	/// matches no branch, and Update throws for it.
	/// </summary>
	class Action
	{
		public const int SLOW_DOWN = 1;
		public const int BONUS = 2;
		public const int CRASH = 3;

		int _action = 10;
		public int action { get { return _action; } set { _action = value; } }

		float _frameTime;
		public float frameTime { get { return _frameTime; } set { _frameTime = value; } }

		bool _isFired;
		public bool isFired { get { return _isFired; } set { _isFired = value; } }

		public Action() {}

		public Action(float frameTime, int action)
		{
			this.frameTime = frameTime;
			this.action = action;
		}
	}


	public class TeaserScenario : DoodleRace
	{
		Action _currentAction;
		int _actionIndex;
		/// <summary>
		/// Entries must be sorted by frameTime, since only the current one is checked; the two at
		/// 22.76 s fire on consecutive frames.
		/// </summary>
		readonly Action[] actions =
		{
			new Action() { frameTime = 6.06f, action = Action.SLOW_DOWN },
			new Action() { frameTime = 7.73f, action = Action.SLOW_DOWN },
			new Action() { frameTime = 13.86f, action = Action.SLOW_DOWN },
			new Action() { frameTime = 17.3f, action = Action.BONUS },
			new Action() { frameTime = 22.76f, action = Action.SLOW_DOWN },
			new Action() { frameTime = 22.76f, action = Action.CRASH }
		};


		void nextAction()
		{
			_actionIndex++;
			Console.trace("nextAction(): " + _actionIndex);

			// Past the end, null stops all further processing in Update.
			if (_actionIndex < actions.Length)
			{
				_currentAction = actions[_actionIndex];
			}
			else
			{
				_currentAction = null;
			}
		}


		public void slowDownButtonClick()
		{
			Console.trace("slowDownButtonClick");

			PlayerController player = DoodleRace.instance.player;

			// Takes a quarter of one transmission step off the speed threshold and drops the pitch
			// by 0.35.
			player.speedThreshold -= player.transmissionStep * 0.25f;
			player.transmissionDown.Play();

			player.pitchThreshold -= 0.35f;
		}


		public void bonusButtonClick()
		{
			Console.trace("bonusButtonClick");

			DoodleRace.instance.addCups(1, this.transform.position);
		}


		public void oilPuddleButtonClick()
		{
			Console.trace("oilPuddleButtonClick");

			PlayerController player = DoodleRace.instance.player;

			player.state = "uncontrollable";
			player.oilPuddle.Play();
		}


		public void crashButtonClick()
		{
			Console.trace("crashButtonClick");

			PlayerController player = DoodleRace.instance.player;

			player.explode(0.5f);
		}


		override public void Start()
		{
			base.Start();

			// Clears the overlay immediately so the teaser starts visible.
			ScreenOverlay.instance.fadeOut(0.0f, 0.0f, true);

			player.isAutomatic = false;

			SettingManager.instance.isGamePlaying = true;

			mainMenu.showGameMenu(false);

			_currentAction = actions[0];
		}


		override public void Update()
		{
			base.Update();

			// frameTime is compared with time since level load, so the timeline restarts with each
			// level load.
			if (_currentAction != null && _currentAction.frameTime < Time.timeSinceLevelLoad)
			{
				if (_currentAction.action == Action.BONUS)
				{
					bonusButtonClick();

					nextAction();
				}
				else if (_currentAction.action == Action.CRASH)
				{
					crashButtonClick();

					nextAction();
				}
				else if (_currentAction.action == Action.SLOW_DOWN)
				{
					slowDownButtonClick();

					nextAction();
				}
				else
				{
					throw new UnityException("Unsupported action type: " + _currentAction.action + ".");
				}
			}
		}
	}
}
