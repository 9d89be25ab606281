/*
 * Runs the in-race tutorial as a chain of text slides driven by the player's actions. open must
 * run first, because it stores the player and the cup count and builds the delay and show timers
 * that later calls use. Update watches the current slide's condition and starts the delay timer.
 * When that timer fires, onDelayTimerComplete reopens the panel and nextSlide advances the slide,
 * sets its text and starts the show timer, whose end closes the panel. gameOver skips the wait and
 * shows a given slide at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using branoren;
using doodleRace;

namespace doodleRace
{
	public class TutorialPanel: MenuPanel
	{
	
		private Transform stateCommonTransform;
		private Transform stateCupTransform;
	
	
		private Timer _delayTimer;
		private Timer _showTimer;
		private float _speedThreshold;
		private int _cups;
	
		private PlayerController _player;
	
		private string _currentSlide = string.Empty;
		public string currentSlide { get { return _currentSlide; } }
	
		public void gameOver (string id)
		{
		
			// An id outside the chain, such as tutorial_lose or tutorial_crash, matches no branch
			// in nextSlide. That slide's text then stays up without the show timer.
			_currentSlide = id;
		
			_showTimer.reset ();
			_delayTimer.reset ();
		
			onDelayTimerComplete ();
		}
	
		private void nextSlide ()
		{
			if (_currentSlide == string.Empty) {
			
				_currentSlide = "tutorial_driving";
				// While driving is taught, the transmission time is set to the largest float. The
				// barrel slide sets it to 8.
				_player.transmissionTime = float.MaxValue;
			
				MainMenu mainMenu = DoodleRace.instance.mainMenu;
				mainMenu.tutorialInput.show (1.0f);
				
				
			} else
			if (_currentSlide == "tutorial_driving") {
			
				_currentSlide = "tutorial_no_brakes";
			 
			} else
			if (_currentSlide == "tutorial_no_brakes") {
				_currentSlide = "tutorial_hit_barrel";
			
				_player.transmissionTime = 8.0f;
			
			} else
			if (_currentSlide == "tutorial_hit_barrel") {
			
				_currentSlide = "tutorial_hit_cup";
			
			} else
			if (_currentSlide == "tutorial_hit_cup") {
			
				// After tutorial_hit_obstacle no branch matches, so a later call shows the same
				// slide again.
				_currentSlide = "tutorial_hit_obstacle";
			} 
		
			AnalyticsDecorator.instance.proceedTutorial (_currentSlide, false);
		
		
			stateCommonTransform.gameObject.SetActive(false);
			stateCupTransform.gameObject.SetActive (false);
			
			
			try
			{
			
			if (_currentSlide == "tutorial_hit_cup")
			{
				stateCupTransform.gameObject.SetActive (true);
				
				
				//ищем обект предназначенный для сообщения
				Transform firstLineTransform = stateCupTransform.FindChild ("FirstLine");
				Transform secondLineTransform = stateCupTransform.FindChild ("SecondLineText");
				
				Transform firstTextTransform = firstLineTransform.FindChild ("Text");
				Text label = firstTextTransform.GetComponent<Text>();
				
				Text description = secondLineTransform.GetComponent<Text>();
				
				
				
				string message = LocaleManager.getString (_currentSlide);
				// Formatting with an empty string fills the {0} placeholder of the cup message
				// with nothing before the message is split.
				message = string.Format(message, "");
				// The localized text must contain a comma. The part before it goes on the first
				// line and the part after it on the second. Without a comma, parts[1] throws and is
				// rethrown as a UnityException.
				string[] parts = message.Split (new string[]{","}, System.StringSplitOptions.None);
				
				label.text = parts[0];
			
			
				description.text = parts[1];
			}
			else
			{
				stateCommonTransform.gameObject.SetActive(true);
				
				//ищем обект предназначенный для сообщения
				Transform descTransform = stateCommonTransform.FindChild ("Text");
				
				Text desc = descTransform.GetComponent<Text>();
				
				//присваиваем строку
				desc.text = LocaleManager.getString (_currentSlide);
				
				
			}
			}
			catch(System.Exception e)
			{
				throw new UnityException("Unexpected exception in '" + name + "'" + " (" + e.Message + ").");
			}
		
		
			if (_currentSlide != "tutorial_lose" &&
			    _currentSlide != "tutorial_crash") {
				_showTimer.start ();
			}
		}
	
	
		private void onDelayTimerComplete (CustomEvent customEvent = null)
		{
		
			base.open(0);
		
			Console.trace ("onDelayTimerComplete");
		
			nextSlide ();
		}
	
		private void onShowTimerComplete (CustomEvent customEvent = null)
		{
			close ();
		
			if (_currentSlide == "tutorial_no_brakes") {
				// Only the no-brakes slide advances on its own: its show time ends, and the delay
				// timer then leads to the barrel slide.
				_delayTimer.start ();
			}
		}
	
		public override void open (float delay = 0)
		{
			base.open(delay);
		
			_player = DoodleRace.instance.player;
			_cups = SettingManager.instance.cups;
		
			// New timers are built on every open, so the listeners always belong to the current
			// timers.
			_delayTimer = new Timer (2500, 1);
			_delayTimer.addEventListener ("timerComplete", onDelayTimerComplete);
		
			_showTimer = new Timer (5000, 1);
			_showTimer.addEventListener ("timerComplete", onShowTimerComplete);
		}
	
		public override void OnEnable ()
		{
			base.OnEnable();
			stateCommonTransform = layoutTransform.FindChild("StateCommon");
			stateCupTransform = layoutTransform.FindChild("StateCup"); 
		}
	
	
	
		public override void Update ()
		{
			base.Update ();
		
			if (_delay <= 0) {
				if (_currentSlide == string.Empty) {
					nextSlide ();
				} else
				if (_currentSlide == "tutorial_driving") {
				
					// Tilting past 0.5 in either direction counts as steering, but only once the
					// driving slide's show time is over.
					if (_player.acceleration.x < -0.5f || 
					    _player.acceleration.x > 0.5f) {
				
					    if (_showTimer.running) {
						    return;
						}
				
						if (! _delayTimer.running) {
				
							if (_currentSlide == "tutorial_driving") {
								MainMenu mainMenu = DoodleRace.instance.mainMenu;
								mainMenu.tutorialInput.hide();
							}
				
							_delayTimer.start ();
						}
					}
				} else
				if (_currentSlide == "tutorial_hit_barrel") {
		
					// _speedThreshold keeps last frame's value, so a drop from one frame to the
					// next counts as hitting a barrel. A running show time is cut short before the
					// tutorial moves on.
					if (_player.speedThreshold < _speedThreshold && !_delayTimer.running) {
				
						if (_showTimer.running) {
							onShowTimerComplete (null);
				
							_showTimer.reset ();
						}
				
						_delayTimer.start ();
					}
		
					_speedThreshold = _player.speedThreshold;
				} else
				if (_currentSlide == "tutorial_hit_cup") {
				
					// A cup is detected when the count saved in open is exceeded.
					if (_cups < SettingManager.instance.cups && !_delayTimer.running) {
				
						if (_showTimer.running) {
							onShowTimerComplete (null);
				
							_showTimer.reset ();
						}
				
						_delayTimer.start ();
					}
				}
		
			
				if (! gameObject.activeSelf) {	
					gameObject.SetActive (true);				
				}
			}
		}
	}
}
