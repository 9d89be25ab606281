/*
 * Animated menu widgets and the notification lines shown under the main menu. MenuBar slides its
 * ContentLayout child up from an offscreen offset of -164. MenuPanel opens by scaling its height
 * and sliding its layout in from the side, and closes by running both in reverse, deactivating
 * itself when the scale reaches zero. Most bars here are MenuPanel subclasses, and Notifications
 * picks up to two of them to open after each show() call. Click handlers share one static cooldown
 * in MenuPanel, so a single input can't fire two actions in a row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using branoren;

namespace doodleRace
{
	/// <summary>
	/// A bottom bar that slides vertically; on each frame it turns a tap or click that lands
	/// outside every UI element into a "change" event.
	/// </summary>
	public class MenuBar : MonoBehaviourDispatcher
	{
		protected Transform layoutTransform;
		
		/// <summary>
		/// Signed rate per second for _lerpMovement: +2.5 while showing and -2.5 while hiding, so a
		/// full slide takes 0.4 s.
		/// </summary>
		private float _lerpMovementIncrement;
		/// <summary>
		/// Slide progress kept in [0, 1]; 0 is fully offscreen and 1 is fully in place.
		/// </summary>
		private float _lerpMovement;
		
		private bool _patternScrollerEnabled = true;

		/// <summary>
		/// Seconds to wait before the slide starts; Update counts it down and does nothing else
		/// until it reaches zero.
		/// </summary>
		protected float _delay;
		
		public bool isVisible
		{
			get { return gameObject.activeSelf; }
		}

		/// <summary>
		/// Toggles the Bevel and PatternMask children of every item under the layout; each item
		/// must have both children, or the lookup result is null and SetActive throws.
		/// </summary>
		public bool patternScrollerEnabled
		{
			get { return _patternScrollerEnabled; }
			set
			{ 
				_patternScrollerEnabled = value;
				
				// The guard lets the setter run before OnEnable has cached the layout.
				if (layoutTransform)
				foreach (Transform item in layoutTransform)
				{
					Transform backgroundTransform = item.FindChild("Bevel");
					Transform maskTransform = item.FindChild("PatternMask");
					
					backgroundTransform.gameObject.SetActive(value);
					maskTransform.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Only reverses the slide direction; the bar deactivates itself in Update once it is back
		/// offscreen.
		/// </summary>
		public void hide()
		{
			_lerpMovementIncrement = -2.5F;
		}
		
		/// <summary>
		/// Activating the object runs OnEnable, which resets the layout to the offscreen position
		/// before the slide begins.
		/// </summary>
		public virtual void show(float delay=0.0F)
		{
			_lerpMovementIncrement = +2.5F;
			_delay = delay;
			
			gameObject.SetActive(true);
		}
		
		public virtual void OnEnable()
		{
			layoutTransform = transform.FindChild("ContentLayout");
			
			Vector3 localPosition = layoutTransform.localPosition;
			// Starts the layout at the offscreen offset, the same value Update uses to detect that
			// hiding has finished.
			localPosition.y = -164F;
			layoutTransform.localPosition = localPosition;

			patternScrollerEnabled = SettingManager.instance.fxEnabled;
		}

		/// <summary>
		/// Skipped while the screen overlay is up. On touch platforms only touches that begin this
		/// frame count, and the first one refused by the shared cooldown ends the scan, so at most
		/// one "change" fires per cooldown window.
		/// </summary>
		private void updateClickEvents()
		{
			if (ScreenOverlay.instance.objectEnabled) return;

			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				for (int i=0;i<Input.touchCount;i++)
				{
					Touch touch = Input.GetTouch(i);
					
					if (touch.phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						// The cooldown also guards against taps that land in the same input as a
						// button press handled elsewhere through invalidateEvent.
						if (!MenuPanel.invalidateEvent()) return;
						
						dispatchEvent(new CustomEvent("change"));
					}
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
				{
					if (!MenuPanel.invalidateEvent()) return;

					dispatchEvent(new CustomEvent("change"));
				}
			}
		}

		public void Update()
		{
			// While a delay is pending, no movement or input handling happens on this frame.
			if (_delay > 0.0F)
			{
				_delay -= Time.deltaTime;
			}
			else
			{
				// Example: at 60 fps with increment +2.5, progress grows by about 0.042 per frame
				// and is clamped at 1.
				_lerpMovement = Mathf.Clamp01(_lerpMovement + _lerpMovementIncrement * Time.deltaTime);
				
				float lerpBack   = LerpEase.easeOutBack(_lerpMovement);
				
				Vector3 localPosition = layoutTransform.localPosition;
				// The target goes from -164 at progress 0 to 0 at progress 1; easeOutBack shapes
				// the curve between them.
				localPosition.y       = -164F * (1F - lerpBack);

				// The bar turns itself off only when the eased target is exactly the offscreen
				// offset, which is where a hide ends.
				if (localPosition.y == -164F)
				{
					gameObject.SetActive(false);
				}

				// The position eases toward the target at 12 times deltaTime per frame instead of
				// jumping, which smooths the motion on top of the eased curve.
				layoutTransform.localPosition = Vector3.Lerp(layoutTransform.localPosition, localPosition, 12F * Time.deltaTime);

				updateClickEvents();
			}
		}
	}

	/// <summary>
	/// Base for panels and notification bars that open by growing their height and sliding their
	/// layout in, then close in reverse and report "closing" and "close" events.
	/// </summary>
	public class MenuPanel : MonoBehaviourDispatcher
	{
		protected Transform layoutTransform;
		
		private float _lerpScaleIncrement;
		private float _lerpScale;
		
		private float _lerpMovementDirection;
		private float _lerpMovementIncrement;
		private float _lerpMovement;
		
		protected float _delay;
		
		protected bool _isComplete;
		
		/// <summary>
		/// Starts at float.MaxValue, so the first call to invalidateEvent succeeds without any
		/// prior accumulation.
		/// </summary>
		private static float _eventInvalidateInterval = float.MaxValue;
		
		/// <summary>
		/// Adds this frame's deltaTime to the shared cooldown; the cooldown only advances when this
		/// method is called.
		/// </summary>
		public static void invalidateInputAction()
		{
			_eventInvalidateInterval += Time.deltaTime;
		}
		
		/// <summary>
		/// Passes once at least 0.65 s has accumulated since the last success, then resets to zero.
		/// For example, if invalidateInputAction is called once per frame at 60 fps, about 39
		/// frames must pass before the next action is accepted.
		/// </summary>
		public static bool invalidateEvent()
		{
			if (_eventInvalidateInterval > 0.65F)
			{
				_eventInvalidateInterval = 0;
				
				return true;
			}
			
			return false;
		}
		
		public DoodleRace doodleRace
		{
			get { return DoodleRace.instance; }
		}

		public MainMenu mainMenu
		{
			get { return DoodleRace.instance.mainMenu; }
		}

		public bool isClosed
		{
			get { return !gameObject.activeSelf; }
		}

		public bool isOpened
		{
			get { return gameObject.activeSelf; }
		}

		public bool isComplete
		{
			get { return _isComplete; }
		}

		/// <summary>
		/// Reads and writes the active state of the PatternMask child, which must exist on the
		/// panel itself.
		/// </summary>
		public virtual bool patternScrollerEnabled
		{
			get
			{
				Transform transform = base.transform.FindChild("PatternMask");
				return transform.gameObject.activeSelf;
			}
			set
			{
				Transform transform = base.transform.FindChild("PatternMask");
				transform.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Reverses scale and slide together and clears any pending open delay, so closing starts
		/// on the next frame.
		/// </summary>
		public virtual void close()
		{
			_lerpMovementDirection = +512F;
			_lerpMovementIncrement = -2.5F;
			_lerpScaleIncrement    = -2.0F;
			// The layout now heads toward +512 as progress falls, so it exits on the opposite side
			// from where it came in.
			_delay                 = 0;
			
			dispatchEvent(new CustomEvent("closing"));
		}
		
		/// <summary>
		/// Puts the layout at -512 and collapses the height to zero right away, so the panel always
		/// grows in from nothing, even if it was already open.
		/// </summary>
		public virtual void open(float delay=0.0F)
		{
			_lerpMovementDirection = -512F;
			_lerpMovementIncrement = +2.5F;
			_lerpScaleIncrement    = +3.0F;
			_delay                 = delay;
			
			if(layoutTransform)
			{
				Vector3 localPosition = layoutTransform.localPosition;
				localPosition.x = _lerpMovementDirection;
				layoutTransform.localPosition = localPosition;
			}
			
			// The zero height is what Update scales up from; Update squares the scale progress to
			// get the height.
			transform.localScale = new Vector3(1.0F, 0F, 1.0F);

			// "open" is dispatched before activation, so listeners run while OnEnable has not yet
			// been called for this opening.
			dispatchEvent(new CustomEvent("open"));
			
			gameObject.SetActive(true);
		}
		
		public virtual void updateLocale()
		{
		}
		
		public virtual void OnEnable()
		{
			layoutTransform = transform.FindChild("ContentLayout");

			patternScrollerEnabled = SettingManager.instance.fxEnabled;
		}

		public virtual void Update()
		{
			if (_delay > 0.0F)
			{
				_delay -= Time.deltaTime;
			}
			else
			{
				// The scale runs at +3 per second on open (about 0.33 s) and -2 per second on
				// close (0.5 s).
				_lerpScale    = Mathf.Clamp01(_lerpScale    + _lerpScaleIncrement * Time.deltaTime);
				_lerpMovement = Mathf.Clamp01(_lerpMovement + _lerpMovementIncrement * Time.deltaTime);
				
				if(layoutTransform)
				{
					float lerpBack   = LerpEase.easeOutBack(_lerpMovement);
					Vector3 localPosition = layoutTransform.localPosition;
					// x goes from the side offset at progress 0 to 0 at progress 1, and is then
					// smoothed with the same 12 times deltaTime lerp as MenuBar.
					localPosition.x = _lerpMovementDirection * (1.0F - lerpBack);
					layoutTransform.localPosition = Vector3.Lerp(layoutTransform.localPosition, localPosition, 12F * Time.deltaTime);
				}
				
				Vector3 localScale = transform.localScale;
				// Squaring makes the height grow slowly at first; for example, a progress of 0.5
				// gives a height of 0.25.
				localScale.y = Mathf.Pow(_lerpScale, 2.0F);
				
				if (localScale.y == 1.0F)
				{
				}
				else
				if (localScale.y == 0.0F)
				{
					// A height of exactly zero only occurs once the clamped scale progress has
					// reached 0, which is the end of a close; the "close" event follows
					// deactivation.
					gameObject.SetActive(false);
					
					dispatchEvent(new CustomEvent("close"));
				}
				
				transform.localScale = localScale;
			}
		}
	}
	
	/// <summary>
	/// A panel with no behaviour of its own; its overrides only forward to MenuPanel.
	/// </summary>
	public class RecordPanel : MenuPanel
	{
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
	
	/// <summary>
	/// A panel that shows the current boost type and a pulsing power-up icon. Its OnEnable and
	/// Update don't call the base versions, so the MenuPanel layout caching, pattern sync and
	/// open/close animation don't run here.
	/// </summary>
	public class SensorPanel : MenuPanel
	{
		private Transform _boostTransform;
		
		private Transform _boostRam;
		private Transform _boostPortal;
		private Transform _boostWeapon;
		private Transform _boostExplosive;
		
		private Image _boostImage;
		private Image _boostImageActive;
		
		private Image _powerUpImage;
		
		private float _boostWave;
		private bool _isBoostActive;
		private bool _isBoostUsed;
		
		private bool _isPowerUpActive;
		private float _powerUpWave;
		
		public void setBoost(bool active)
		{
			_isBoostActive = active;
			_boostWave = 0;

			if(active)
			{
			}
		}
		
		/// <summary>
		/// Hides all four boost children, then shows the one named by name, which must be a direct
		/// child. It starts with the Icon transparent over an opaque background.
		/// </summary>
		public void setBoostType(string name)
		{
			resetBoostType();
			
			Transform boostTransform = base.transform.FindChild(name);
			boostTransform.gameObject.SetActive(true);
			
			Transform icon  = boostTransform.FindChild("Icon");
	
			_boostImageActive = icon.GetComponent<Image>();
			_boostImage       = boostTransform.GetComponent<Image>();
			
			// The Icon stays transparent until Update sees an active boost.
			_boostImageActive.color = new Color(1F, 1F, 1F, 0);
			_boostImage.color       = new Color(1F, 1F, 1F, 1F);
		}

		/// <summary>
		/// Clears the cached images, so Update skips boost drawing until setBoostType picks a type
		/// again.
		/// </summary>
		public void resetBoostType()
		{
			_boostRam.gameObject.SetActive(false);
			_boostPortal.gameObject.SetActive(false);
			_boostWeapon.gameObject.SetActive(false);
			_boostExplosive.gameObject.SetActive(false);
			
			_boostImage       = null;
			_boostImageActive = null;
		}
		
		/// <summary>
		/// Turning the power-up on restarts its pulse at full opacity, because cos(0) = 1.
		/// </summary>
		public void setPowerUp(bool active)
		{
			_isPowerUpActive = active;
			
			_powerUpImage.gameObject.SetActive(active);
			
			if (active)
			{
				_powerUpImage.color = Color.white;
				_powerUpWave = 0.0F;
			}
		}

		/// <summary>
		/// Caches children by name; all five must exist for setBoostType, resetBoostType and
		/// setPowerUp to work.
		/// </summary>
		public override void OnEnable()
		{
			Transform powerUpIconTransform = transform.FindChild("PowerUpIcon");
			
			_boostRam       = transform.FindChild("BoostRam");
			_boostPortal    = transform.FindChild("BoostPortal");
			_boostWeapon    = transform.FindChild("BoostWeapon");
			_boostExplosive = transform.FindChild("BoostExplosive");
			
			_powerUpImage = powerUpIconTransform.GetComponent<Image>();
		}
		
		public override void Update()
		{
			if (_boostImage != null)
			{
				if (_isBoostActive)
				{
					// The wave advances by 6 radians per second while the boost is active, and the
					// Icon is shown fully opaque.
					_boostWave += 6F * Time.deltaTime;

					float sin = Mathf.Sin(_boostWave);
					
					_boostImageActive.color = new Color(1F, 1F, 1F, 1F);
				}
				else
				{
					_boostImageActive.color = new Color(1F, 1F, 1F, 0F);
				}
			}

			if (_isPowerUpActive)
			{
				_powerUpWave += Time.deltaTime * 4.0F;
				
				Color color = _powerUpImage.color;
				// Opacity follows 0.5·cos(w)+0.5 with w growing at 4 rad/s, so it fades from 1 to
				// 0 and back every 2π/4 ≈ 1.57 s.
				color.a               = 0.5F * Mathf.Cos(_powerUpWave) + 0.5F;
				_powerUpImage.color   = color;
			}
		}
	}
	
	/// <summary>
	/// The start menu bar; in tutorial mode it also draws attention to the start button each time
	/// it is shown.
	/// </summary>
	public class StartMenuBar : MenuBar
	{
		public bool isTutorialMode;

		public override void show(float delay=0.0F)
		{
			base.show(delay);
			
			// This runs after base.show has activated the bar, so OnEnable has already cached
			// layoutTransform, which the lookup below needs.
			if (isTutorialMode)
			{
				Transform buttonTransform  = layoutTransform.FindChild("StartGameButton");
				ElementAccentuator accentuator = buttonTransform.GetComponent<ElementAccentuator>();
				
				accentuator.delay      = 1.5F;
				accentuator.interval   = 0F;
				accentuator.accent(true);
			}
		}
	}

	/// <summary>
	/// A two-line title whose lines slide in from opposite sides. It replaces MenuPanel's height
	/// animation with its own progress, which ranges over [0, 1].
	/// </summary>
	public class TitlePanel : MenuPanel
	{
		private Transform firstLineTransform;
		private Transform secondLineTransform;
		
		private Vector3 _fromFirstLinePosition;
		private Vector3 _destFirstLinePosition;
		private Vector3 _fromSecondLinePosition;
		private Vector3 _destSecondLinePosition;
		
		private float _lerpPosition;
		private float _lerpDirection = 1.0F;

		public override void open(float delay=0.0F)
		{
			base.open(delay);
			
			_lerpPosition = 0;
			_lerpDirection = 1F;
			
			// Undoes the zero height set by base.open, since this panel animates only the
			// positions of its lines.
			transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Jumps straight to the fully opened layout with no animation.
		/// </summary>
		public void setOpenState()
		{
			_lerpPosition = 1F;
			_lerpDirection = 1F;
			transform.localScale = Vector3.one;
			
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Doesn't call base.close, so no "closing" or "close" events are sent. The lines slide
		/// back at 2 per second, taking 0.5 s, and Update deactivates the panel at zero.
		/// </summary>
		public override void close()
		{
			_lerpDirection = -2.0F;
		}

		private void updateTitlePosition()
		{
			firstLineTransform.localPosition = Vector3.Lerp(_fromFirstLinePosition, _destFirstLinePosition, LerpEase.easeInOut(_lerpPosition));
			secondLineTransform.localPosition = Vector3.Lerp(_fromSecondLinePosition, _destSecondLinePosition, LerpEase.easeInOut(_lerpPosition));
		}

		public override void OnEnable()
		{
			// Runs only on the first enable, so the editor positions are captured as destinations
			// before any animation has moved the lines.
			if (firstLineTransform == null)
			{
				firstLineTransform  = transform.FindChild("FirstLine");
				secondLineTransform = transform.FindChild("SecondLine");
				
				_destFirstLinePosition  = firstLineTransform.localPosition;
				_destSecondLinePosition = secondLineTransform.localPosition;
				
				// The first line starts 700 units to the left and the second 850 units to the
				// right of their resting places.
				_fromFirstLinePosition  = _destFirstLinePosition - new Vector3(700F, 0F, 0F);
				_fromSecondLinePosition = _destSecondLinePosition + new Vector3(850F, 0F, 0F);
				
				updateTitlePosition();
			}
		}
		
		public override void Update()
		{
			// Opening runs at 1 per second, so the lines take one second to arrive.
			_lerpPosition = Mathf.Clamp01(_lerpPosition + _lerpDirection * Time.deltaTime);
			
			updateTitlePosition();
			
			if (_lerpPosition == 0)
			{
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A notification bar that offers an ad reward, or confirms a reward already earned, depending
	/// on isPlayerReward at open time.
	/// </summary>
	public class EarnCupsBar : MenuPanel
	{
		private Transform stateEarnTransform;
		private Transform stateEarnedTransform;

		private bool _isPlayerReward;

		private Timer _adDelayTimer;

		/// <summary>
		/// Only the setter is overridden. It also runs from base.OnEnable before stateEarnTransform
		/// is cached, which is what the null check handles.
		/// </summary>
		public override bool patternScrollerEnabled
		{
			set
			{
				base.patternScrollerEnabled = value;
				
				if (stateEarnTransform)
				{
					Transform item = stateEarnTransform.FindChild("YesButton");
					Transform background = item.FindChild("Bevel");
					
					background.gameObject.SetActive(value);
				}
			}
		}
		
		public bool isPlayerReward
		{
			get { return _isPlayerReward; }
			set { _isPlayerReward = value; }
		}
		
		public void yesButtonClick()
		{
			if (!invalidateEvent()) return;
			
			mainMenu.buttonClick.Play();

			// The ad request goes through a one-shot 500 ms timer; while it is pending, another
			// click only hides the notifications.
			if (_adDelayTimer == null)
			{
				_adDelayTimer = new Timer(500, 1);
				_adDelayTimer.addEventListener("timerComplete", onAdDelayComplete);
				_adDelayTimer.start();
			}
			
			doodleRace.mainMenu.notifications.hide();
		}
		
		private void onAdDelayComplete(CustomEvent customEvent)
		{
			// Clearing the timer lets a later click schedule a new ad request.
			_adDelayTimer = null;

			Console.trace("AdsDecorator.instance.isAvailable() = " + AdsDecorator.instance.isAvailable());

			// The ad is shown only if it is still available when the 500 ms delay ends.
			if (AdsDecorator.instance.isAvailable())
			{
				AnalyticsDecorator.instance.startAds();
				AdsDecorator.instance.show();
			}
		}

		public override void open(float delay=0.0F)
		{
			// base.open activates the object, which runs OnEnable and caches both state transforms
			// before they are used below.
			base.open(delay);
			
			if(_isPlayerReward)
			{
				stateEarnTransform.gameObject.SetActive(false);
				stateEarnedTransform.gameObject.SetActive(true);
				
				Transform amountTransform = stateEarnedTransform.FindChild("AmountText");
				Transform textTransform   = stateEarnedTransform.FindChild("Text");
				
				Text amountText = amountTransform.GetComponent<Text>();
				Text text       = textTransform.GetComponent<Text>();
				
				string format = LocaleManager.getString("notification_earned_gift");
				
				// Any {0} in the localized string is filled with an empty string; the amount is
				// shown in its own AmountText field.
				format = string.Format(format, string.Empty);
				
				amountText.text = string.Empty + SettingManager.instance.getAdsReward();
				text.text       = format;
			}
			else
			{
				stateEarnTransform.gameObject.SetActive(true);
				stateEarnedTransform.gameObject.SetActive(false);
				
				Transform textTransform  = stateEarnTransform.FindChild("Text");
				Text text                = textTransform.GetComponent<Text>();
				
				text.text = LocaleManager.getString("notification_earn_gift");
			}
		}

		public override void updateLocale()
		{
		}

		public override void OnEnable()
		{
			// The base call must come first: it sets layoutTransform, which the state lookups
			// below depend on.
			base.OnEnable();
			
			stateEarnTransform   = layoutTransform.FindChild("StateEarn");
			stateEarnedTransform = layoutTransform.FindChild("StateEarned");
		}
	}
	
	/// <summary>
	/// A notification bar for the free gift that shows a live countdown while the gift is delayed,
	/// and a ready state once the delay is over.
	/// </summary>
	public class FreeCupsBar : MenuPanel
	{
		private Transform stateDelayTransform;
		private Transform stateReadyTransform;
		
		private Timer _sessionUpdateTimer;
		
		/// <summary>
		/// Chooses one of three states from the remaining delay: a positive value shows the
		/// countdown, zero shows the ready state, and a negative value closes the bar.
		/// </summary>
		private void onSessionUpdateTimer(CustomEvent customEvent=null)
		{
			int giftDelay = SettingManager.instance.getGiftDelaySec();
			
			if (giftDelay > 0)
			{
				stateDelayTransform.gameObject.SetActive(true);
				stateReadyTransform.gameObject.SetActive(false);
				
				Transform   amountTransform = stateDelayTransform.FindChild("AmountText");
				Transform   textTransform   = stateDelayTransform.FindChild("Text");
				
				Text amountText = amountTransform.GetComponent<Text>();
				Text text       = textTransform.GetComponent<Text>();
				
				// TimeSpan formatting turns a delay of 3725 s into "01:02:05".
				System.TimeSpan time = System.TimeSpan.FromSeconds(giftDelay);
				
				string format = LocaleManager.getString("notification_free_gift_delay");
				
				format = string.Format(format, string.Empty);
				
				text.text = format;
				amountText.text = time.ToString();
			}
			else
			if (giftDelay == 0)
			{
				stateDelayTransform.gameObject.SetActive(false);
				stateReadyTransform.gameObject.SetActive(true);
				
				Transform textTransform  = stateReadyTransform.FindChild("Text");
				Text text                = textTransform.GetComponent<Text>();
			
				text.text = LocaleManager.getString("notification_free_gift_ready");
			}
			else
			{
				close();
			}
		}
		
		public override bool patternScrollerEnabled
		{
			set
			{
				base.patternScrollerEnabled = value;
				
				if (stateReadyTransform)
				{
					Transform item = stateReadyTransform.FindChild("YesButton");
					Transform background = item.FindChild("Bevel");
					
					background.gameObject.SetActive(value);
				}
			}
		}

		public void yesButtonClick()
		{
			if (!invalidateEvent()) return;
			
			mainMenu.buttonClick.Play();
			doodleRace.mainMenu.openPanel(doodleRace.mainMenu.marketPanel, MarketController.STATE_GIFT, false);
			
			AnalyticsDecorator.instance.freeCupsButtonClick();
		}
		
		/// <summary>
		/// Refreshes the bar immediately so the first frame is already correct, instead of waiting
		/// for the first timer tick.
		/// </summary>
		public override void open(float delay=0.0F)
		{
			base.open(delay);
			
			onSessionUpdateTimer();
			
			int giftDelay = SettingManager.instance.getGiftDelaySec();
			
			// The once-per-second refresh is started only while a delay remains. The timer was
			// created by the OnEnable that base.open triggered.
			if (giftDelay > 0)
			{
				_sessionUpdateTimer.start();
			}
		}
		
		public override void OnEnable()
		{
			base.OnEnable();
			
			stateDelayTransform = layoutTransform.FindChild("StateDelay");
			stateReadyTransform = layoutTransform.FindChild("StateReady");
			
			// The timer is created at most once per enable; OnDisable discards it, so each new
			// enable creates a fresh one.
			if (_sessionUpdateTimer == null)
			{
				_sessionUpdateTimer = new Timer(1000);
				_sessionUpdateTimer.addEventListener("timer", onSessionUpdateTimer);
			}
		}
		
		/// <summary>
		/// Unhooking and dropping the timer stops the countdown from updating a hidden bar.
		/// </summary>
		public void OnDisable()
		{
			if (_sessionUpdateTimer != null)
			{
				_sessionUpdateTimer.removeEventListener("timer", onSessionUpdateTimer);
				_sessionUpdateTimer.stop();
				_sessionUpdateTimer = null;
			}
		}
	}
	
	/// <summary>
	/// Chooses and opens at most two notification bars: a first line (earn, free or rate) and a
	/// second line (win-vehicle or quest). The choices depend on settings, ad availability and
	/// random rolls.
	/// </summary>
	public class Notifications : MonoBehaviourDispatcher
	{
		private EarnCupsBar      _earnCupstBar;
		private FreeCupsBar      _freeCupsBar;
		private RateUsBar        _rateUsBar;
		private QuestBar         _questBar;
		private WinVehicleBar    _winVehicleBar;

		/// <summary>
		/// References to bars taken from the five cached in Start; null means the line is empty.
		/// </summary>
		private MenuPanel _firstLine;
		private MenuPanel _secondLine;
		private MenuPanel _fullLine;
		
		private bool _isVisible;
		
		/// <summary>
		/// Becomes true once any line has been chosen by show or restore.
		/// </summary>
		public bool isInitialized
		{
			get { return _firstLine != null || _secondLine != null || _fullLine != null; }
		}
		
		public bool isVisible
		{
			get { return _isVisible; }
		}
		
		public MainMenu mainMenu
		{
			get { return DoodleRace.instance.mainMenu; }
		}
		
		/// <summary>
		/// Reopens the lines remembered from the last show, staggered in time; if no second line is
		/// remembered, one is picked without random rolls.
		/// </summary>
		public void restore()
		{
			Console.trace("Notifications::restore()");

			// Example: with both lines kept, the first opens after 0.35 s and the second after
			// 0.525 s; if the first line is skipped, the second opens after 0.35 s.
			float delay = 0.35F;
			float interval = 0.175F;
			
			if (_firstLine != null && !_firstLine.isComplete)
			{
				_firstLine.open(delay);
				delay += interval;
			}
			
			if (_secondLine != null)
			{
				// A remembered quest line is dropped when the quest no longer exists, because
				// QuestBar.open reads the quest.
				if (_secondLine is QuestBar && SettingManager.instance.quest == null)
				{
					_secondLine = null;
				}
				else
				{
					_secondLine.open(delay);
					delay += interval;
				}
			}
			else
			{
				chooseSecondLine(true, false);
			}

			_isVisible = _firstLine != null || _secondLine != null;
		}
		
		/// <summary>
		/// Checks in priority order: a reward forces the earn bar; a ready gift forces the free
		/// bar; then the rate bar; then random rolls for the earn bar and the free bar. The line
		/// may be left null.
		/// </summary>
		private void chooseFirstLine(bool isRestore, bool isPlayerRewarded)
		{
			Console.trace("chooseFirstLine(): isRestore = " + isRestore + ", isPlayerReward = " + isPlayerRewarded);

			if (isPlayerRewarded)
			{
				_firstLine = _earnCupstBar;
			}
			else
			if (SettingManager.instance.getGiftDelaySec() == 0)
			{
				_firstLine = _freeCupsBar;
			}
			else
			{
				Console.trace("SettingManager.instance.gameRated = " + SettingManager.instance.gameRated);
				Console.trace("SettingManager.instance.lastAddedVehicle = " + SettingManager.instance.lastAddedVehicle);
				Console.trace("SettingManager.instance.vehicle = " + SettingManager.instance.vehicle);
				Console.trace("SocialDecorator.instance.distance = " + SocialDecorator.instance.distance);
				
				// The rate bar needs an unrated game, more than 15 sessions, the last added
				// vehicle being the current one, and a distance above 125.
				if (!SettingManager.instance.gameRated && SettingManager.instance.gameSessionOverall > 15 && SettingManager.instance.lastAddedVehicle == SettingManager.instance.vehicle && SocialDecorator.instance.distance > 125L)
				{
					_firstLine = _rateUsBar;
				}
				else
				{
					float earnCupsProbability = UnityEngine.Random.value;
					
					// The earn bar's chance is 35%, or 50% when the player has more than 85 cups;
					// it also needs more than 5 sessions and an available ad.
					float earnCupsThreshold = 0.35F;
					
					if(SettingManager.instance.cups > 85)
					{
						earnCupsThreshold+=0.15F;
					}
					
					Console.trace("earnCupsProbability = " + earnCupsProbability);
					Console.trace("earnCupsThreshold = " + earnCupsThreshold);
					Console.trace("AdsDecorator.instance.isAvailable() = " + AdsDecorator.instance.isAvailable());
					
					if (!_earnCupstBar.isPlayerReward && SettingManager.instance.gameSessionOverall > 5 && AdsDecorator.instance.isAvailable() && earnCupsProbability < earnCupsThreshold)
					{
						_firstLine = _earnCupstBar;
					}
					else
					{
						float freeCupsProbability = UnityEngine.Random.value;
						Console.trace("freeCupsProbability = " + freeCupsProbability);
						Console.trace("SettingManager.instance.getGiftDelaySec() = " + SettingManager.instance.getGiftDelaySec());
						
						// If that roll fails, a delayed gift is offered with a 65% chance;
						// otherwise the first line stays empty.
						if (SettingManager.instance.getGiftDelaySec() > 0 && freeCupsProbability < 0.65)
						{
							_firstLine = _freeCupsBar;
						}
					}
				}
			}

			// This method only ever sets the flag, never clears it. While the flag is set, the
			// random earn-bar roll above is skipped and the earn bar opens in its earned state.
			if (!_earnCupstBar.isPlayerReward)
			{
				_earnCupstBar.isPlayerReward = isPlayerRewarded;
			}

			if (_firstLine != null)
			{
				_firstLine.open(0F);
			}
		}
		
		/// <summary>
		/// Picks a second line only when none is set, then opens it after 0.35 s. A reward forces
		/// the win-vehicle bar.
		/// </summary>
		private void chooseSecondLine(bool isRestore, bool isPlayerRewarded)
		{
			Console.trace("chooseSecondLine(): isRestore = " + isRestore + ", isPlayerReward = " + isPlayerRewarded);

			if (_secondLine == null)
			{
				if (isPlayerRewarded)
				{
					_secondLine = _winVehicleBar;
				}
				else
				if (isRestore)
				{
					// On restore, the choice is fixed: the win-vehicle bar at 100 or more cups,
					// otherwise the quest bar if a quest exists, otherwise nothing.
					if (SettingManager.instance.cups >= 100)
					{
						_secondLine = _winVehicleBar;
					}
					else
					{
						if (SettingManager.instance.quest != null)
						{
							_secondLine = _questBar;
						}
					}
				}
				else
				{
					if (SettingManager.instance.cups >= 100)
					{
						_secondLine = _winVehicleBar;
					}
					else
					{
						// Example: with 40 cups and no quest, the quest roll is skipped and the
						// win-vehicle bar appears with a 65% chance; below 5 cups nothing is
						// shown.
						float questProbability = UnityEngine.Random.value;

						Console.trace("SettingManager.instance.quest = " + SettingManager.instance.quest);
						Console.trace("questProbability = " + questProbability);

						if (SettingManager.instance.quest != null && questProbability < 0.5F)
						{
							_secondLine = _questBar;
						}
						else
						{
							float winVehicleProbability = UnityEngine.Random.value;
							
							Console.trace("SettingManager.instance.cups = " + SettingManager.instance.cups);
							Console.trace("winVehicleProbability = " + winVehicleProbability);
							
							if (SettingManager.instance.cups >= 5 && winVehicleProbability < 0.65F)
							{
								_secondLine = _winVehicleBar;
							}
						}
					}
				}
			}
			
			if (_secondLine != null)
			{
				_secondLine.open(0.35F);
			}
		}
		
		private void chooseFullLine(bool isRestore)
		{
			Console.trace("chooseFullLine(): " + isRestore);
		}

		/// <summary>
		/// Clears every line before choosing again, so lines from earlier calls are forgotten;
		/// restore then reuses whatever this call picked.
		/// </summary>
		public void show(bool isPlayerRewarded=false)
		{
			Console.trace("Notifications::show()");
			
			_firstLine  = null;
			_secondLine = null;
			_fullLine   = null;
			
			if (isPlayerRewarded)
			{
				DoodleRace.instance.soundManager.platinumBonusAdd.Play();
			}
			
			chooseFirstLine(false, isPlayerRewarded);
			
			// The second line is considered only when the gift index is above zero.
			if (SettingManager.instance.getGiftIndex() > 0)
			{
				chooseSecondLine(false, isPlayerRewarded);
			}
			
			if (_firstLine == null && _secondLine == null)
			{
				chooseFullLine(false);
			}

			// Both lines are reported even when null.
			AnalyticsDecorator.instance.showNotification(_firstLine);
			AnalyticsDecorator.instance.showNotification(_secondLine);

			_isVisible = _firstLine != null || _secondLine != null;
		}
		
		/// <summary>
		/// Lines stay referenced after closing, so restore can reopen them later.
		/// </summary>
		public void hide()
		{
			if (_firstLine != null) _firstLine.close();
			if (_secondLine != null) _secondLine.close();

			_isVisible = false;
		}

		/// <summary>
		/// Forwards only after a line has been chosen; the bar references themselves are set in
		/// Start.
		/// </summary>
		public void updateLocale()
		{
			if (isInitialized)
			{
				_freeCupsBar.updateLocale();
				_rateUsBar.updateLocale();
				_earnCupstBar.updateLocale();
				_questBar.updateLocale();
				_winVehicleBar.updateLocale();
			}
		}

		/// <summary>
		/// Each of the five named children must exist and carry its bar component. They start
		/// inactive and become active only when opened.
		/// </summary>
		public void Start()
		{
			Transform freeCupsLineTransform   = transform.FindChild("FreeCupsLine");
			Transform rateUsLineTransform     = transform.FindChild("RateUsLine");
			Transform earnCupstLineTransform  = transform.FindChild("EarnCupstLine");
			Transform questLineTransform      = transform.FindChild("QuestLine");
			Transform winVehicleLineTransform = transform.FindChild("WinVehicleLine");
			
			_freeCupsBar   = freeCupsLineTransform.GetComponent<FreeCupsBar>();
			_rateUsBar     = rateUsLineTransform.GetComponent<RateUsBar>();
			_earnCupstBar  = earnCupstLineTransform.GetComponent<EarnCupsBar>();
			_questBar      = questLineTransform.GetComponent<QuestBar>();
			_winVehicleBar = winVehicleLineTransform.GetComponent<WinVehicleBar>();

			freeCupsLineTransform  .gameObject.SetActive(false);
			rateUsLineTransform    .gameObject.SetActive(false);
			earnCupstLineTransform .gameObject.SetActive(false);
			questLineTransform     .gameObject.SetActive(false);
			winVehicleLineTransform.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A notification bar for the current quest; its button is enabled only when the quest is
	/// finished.
	/// </summary>
	public class QuestBar : MenuPanel
	{
		public override bool patternScrollerEnabled
		{
			set
			{
				base.patternScrollerEnabled = value;
				
				if (layoutTransform)
				{
					Transform item = layoutTransform.FindChild("YesButton");
					Transform background = item.FindChild("Bevel");
					
					background.gameObject.SetActive(value);
				}
			}
		}
		
		public void yesButtonClick()
		{
			if (!invalidateEvent()) return;
			
			mainMenu.buttonClick.Play();
			doodleRace.mainMenu.openPanel(doodleRace.mainMenu.marketPanel, MarketController.STATE_GIFT, true);
		}

		public override void open(float delay=0.0F)
		{
			base.open(delay);
			
			// Requires a quest to exist; the callers in Notifications open this bar only when one
			// does.
			Quest quest = SettingManager.instance.quest;
			
			Transform buttonTransform  = layoutTransform.FindChild("YesButton");
			ElementAccentuator accentuator = buttonTransform.GetComponent<ElementAccentuator>();
			// The accent and the button's interactivity follow the same finished check, so an
			// unfinished quest shows a plain button that can't be pressed.
			accentuator.enabled = quest.isFinished();
			
			Button button = buttonTransform.GetComponent<Button>();
			button.interactable = quest.isFinished();
			
			Transform textTransform  = layoutTransform.FindChild("Text");
			Text text                = textTransform.GetComponent<Text>();
			
			text.text = quest.getDesciption();
		}
	}
}
