/*
 * Runs the market screen as a horizontally scrolling row of item renderers in one of three modes:
 * a showroom of every vehicle, a lottery that spends 100 cups per draw from a rarity-weighted
 * vehicle list, or a single gift or quest-reward box. open fills _itemRendererList from the object
 * pool and hooks click listeners, and close hands the renderers back to the pool and empties the
 * list. Each frame, Update counts down the opening delay and the input delay, plays a slide-in,
 * then runs drag scrolling with elastic edges and lays the items out in screen space. Clicking a
 * box starts the MarketGiftRenderer animation, which calls explodeGift when it ends so the result
 * can be shown and gift cups credited.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using branoren;

namespace doodleRace {
public class MarketController:MonoBehaviourDispatcher {
	/// <summary>
	/// Values for open's mode argument; LOTTERY and GIFT share the gift-box path and differ only in
	/// how the reward is chosen and credited.
	/// </summary>
	public const int STATE_SHOW_ROOM			= 0;
	public const int STATE_LOTTERY				= 1;
	public const int STATE_GIFT					= 2;
	
	/// <summary>
	/// Renderer i in the showroom shows vehicles[i], so this order is also the on-screen order.
	/// Rarity is the number of copies of the name put into the lottery draw list: the 30 entries
	/// add up to 251 copies, so Buggy (10) heads the shuffled list with odds 10/251 and FormulaOne
	/// (0) is never drawn. inAppStore keeps its default of true except on the first entry.
	/// </summary>
	private readonly VehicleData[] vehicles		= new VehicleData[] {
		new VehicleData() { name = "FormulaOne"		, rarity =  0, inAppStore = false},//Iniziale
		new VehicleData() { name = "Buggy"			, rarity = 10},
		new VehicleData() { name = "Wrecker"		, rarity =  8},
		new VehicleData() { name = "BabyCar"		, rarity =  9},
		new VehicleData() { name = "Police"			, rarity =  9},
		new VehicleData() { name = "BathroomDuck"	, rarity =  8},
		new VehicleData() { name = "GarbageTruck"	, rarity =  7},
		new VehicleData() { name = "BugCar"			, rarity = 10},
		new VehicleData() { name = "FormulaTwo"		, rarity =  8},
		new VehicleData() { name = "TrojanHorse"	, rarity =  7},
		new VehicleData() { name = "Bus"			, rarity =  8},
		new VehicleData() { name = "Motorcycle"		, rarity =  8},
		new VehicleData() { name = "Lorry"			, rarity = 10},
		new VehicleData() { name = "Handcart"		, rarity =  9},
		new VehicleData() { name = "Tractor"		, rarity =  9},
		new VehicleData() { name = "Sidecar"		, rarity =  9},
		new VehicleData() { name = "Yacht"			, rarity =  7},
		new VehicleData() { name = "Cart"			, rarity = 10},
		new VehicleData() { name = "MoonRover"		, rarity = 10},
		new VehicleData() { name = "FlyingSaucer"	, rarity =  7},
		new VehicleData() { name = "Harvester"		, rarity =  9},
		new VehicleData() { name = "FormulaRetro"	, rarity =  9},
		new VehicleData() { name = "Truck"			, rarity =  9},
		new VehicleData() { name = "RomanticJacuzzy", rarity =  7},
		new VehicleData() { name = "Chopper"		, rarity =  8},
		new VehicleData() { name = "MoonBuggy"		, rarity = 10},
		new VehicleData() { name = "Bobsleigh"		, rarity = 10},
		new VehicleData() { name = "DriverlessCar"	, rarity =  9},
		new VehicleData() { name = "SnowScooter"	, rarity =  9},
		new VehicleData() { name = "Carriage"		, rarity =  8}
	};
	
	/// <summary>
	/// Middle half of the screen height, sized from the screen at construction; drags only scroll
	/// the list while the pointer is inside it.
	/// </summary>
	public readonly Rect scrollRect						= new Rect(0, Screen.height * 0.25f, Screen.width, Screen.height * 0.5f);
	
	/// <summary>
	/// Stays -1 until open sets a mode.
	/// </summary>
	[SerializeField]
	private int _state									= -1;
	
	/// <summary>
	/// Chosen by open; picks the quest reward over the free gift for both the amount and the
	/// analytics label.
	/// </summary>
	private bool _isPlayerRewarded;
	
	/// <summary>
	/// Horizontal pixel spacing between item centres, set only by changeOrientation.
	/// </summary>
	private float _itemAreaWidth;
	private List<MarketItemRenderer> _itemRendererList	= new List<MarketItemRenderer>();
	
	/// <summary>
	/// While true, onPanelClick ignores clicks; open sets it and Update decides its value when the
	/// input delay runs out.
	/// </summary>
	private bool _enabled;
	/// <summary>
	/// Seconds after a box is opened during which drag input is ignored.
	/// </summary>
	private float _inputDelay						= 0.0f;
	/// <summary>
	/// Seconds at open during which Update does nothing, not even layout.
	/// </summary>
	private float _delay							= 0.0f;
	
	/// <summary>
	/// Item that the click-to-centre scroll and the showroom's first scroll aim at.
	/// </summary>
	private int _selectedIndex						= -1;
	private MarketItemRenderer _selectedItem;
	
	/// <summary>
	/// Smoothed per-frame drag delta, of which only x moves the list; a zero _lastPosition means no
	/// drag is in progress, so the first frame of contact adds no jump.
	/// </summary>
	private Vector2 _mouseVelocity					= Vector2.zero;
	private Vector2 _lastPosition					= Vector2.zero;	
	/// <summary>
	/// Weighted, shuffled draw list filled by randomizeVehicles in lottery and gift modes.
	/// </summary>
	private	List <string> _vehicleNameList;
	/// <summary>
	/// True from a box click until explodeGift runs.
	/// </summary>
	private bool _isBusy;
	
	/// <summary>
	/// Resting scroll at the end of the slide-in.
	/// </summary>
	private float _scrollOriginal;
	/// <summary>
	/// Slide-in progress runs from 0 to 1 at this rate per second.
	/// </summary>
	private float _lerpMovementIncrement			= 0;
	private float _lerpMovement						= 0;
	/// <summary>
	/// Auto-centre countdown from 1 to 0; zero means no auto-centre.
	/// </summary>
	private float _scrollToPosition					= 0.0f;
	/// <summary>
	/// Pixel offset of item 0 from the screen centre; item i sits at centre + _scroll + i *
	/// _itemAreaWidth.
	/// </summary>
	private float _scroll							= 0.0f;
	
	public MarketController () {
		
	}
	
	/// <summary>
	/// Called by MarketGiftRenderer when the grow phase ends, with the detached rigid box. In
	/// lottery mode the vehicle was already paid for and granted at click time, so this only
	/// presents it; in gift mode the cups are credited here.
	/// </summary>
	public void explodeGift (GameObject giftBoxRigid) {
		GiftBoxRigidController controller = giftBoxRigid.GetComponent<GiftBoxRigidController>();
		controller.explode();
		
		if (state == STATE_LOTTERY) {
			string vehicleName = (selectedItem as MarketGiftRenderer).giftName;
			
			marketPanel.descLine.text = LocaleManager.getString("vehicle_" + vehicleName);
			marketPanel.descLine.state = DescriptionLine.STATE_START;
			
			VehiclePresentation presentationRenderer = DoodleRace.instance.vehiclePresentation;
			presentationRenderer.activate(vehicleName, 2.5f);
			
			MainMenu mainMenu = DoodleRace.instance.mainMenu;
			mainMenu.finishBar.accentShareButton(2.5f);
			
			// With fewer than 100 cups another draw is impossible, so the boxes stay locked and a
			// panel click closes the market once the input delay has run out; otherwise every box
			// is unlocked for one more pick.
			if (SettingManager.instance.cups < 100) {
				marketPanel.infoLine.text	= LocaleManager.getString("interface_your_prize");
				_inputDelay					= 4.0f;
			} else {
				for (int i = 0; i < _itemRendererList.Count; i++) {
					MarketItemRenderer itemRenderer	= _itemRendererList[i];
					itemRenderer.isAvailable		= true;
					itemRenderer.mouseEnabled		= true;
				}
				
				marketPanel.infoLine.text	= LocaleManager.getString("interface_pick_prize");
			}
		} else if (state == STATE_GIFT) {
			// Unlike the lottery debit, gift cups are credited only after the animation.
			SettingManager.instance.cups += (selectedItem as MarketGiftRenderer).giftAmount;

			if (_isPlayerRewarded)
				AnalyticsDecorator.instance.sourceCups("Quest", (selectedItem as MarketGiftRenderer).giftAmount);
			else
				AnalyticsDecorator.instance.sourceCups("Gift", (selectedItem as MarketGiftRenderer).giftAmount);
			
			marketPanel.infoLine.text	= LocaleManager.getString("interface_your_gift");
			// Concatenating with an empty string turns the amount into its text.
			marketPanel.descLine.text	= string.Empty + (selectedItem as MarketGiftRenderer).giftAmount;
			marketPanel.descLine.state	= DescriptionLine.STATE_BACK;
		}
		
		// Clearing _isBusy here marks the end of the box animation.
		_isBusy = false;
		
		// Both branches set up descLine before this shared show.
		marketPanel.descLine.show();
		DoodleRace.instance.soundManager.platinumBonusAdd.Play();
	}
	
	public int state {
		get { return _state; }
		set { _state = value; }
	}
	
	/// <summary>
	/// Write-only; pushes the value to every renderer in the list.
	/// </summary>
	public bool mouseEnabled {
		set {
			for (int i = 0; i < _itemRendererList.Count; i++) {
				MarketItemRenderer itemRenderer	= _itemRendererList[i];
				itemRenderer.mouseEnabled		= value;
			}
		}
	}
	
	/// <summary>
	/// Looked up on each access rather than cached.
	/// </summary>
	private MarketPanel marketPanel		{ get { return DoodleRace.instance.mainMenu.marketPanel; } }
	
	/// <summary>
	/// The setter reads value.index, so it needs a non-null item; it clears selected on every
	/// renderer before marking the new one and hands it to the description line.
	/// </summary>
	public MarketItemRenderer selectedItem {
		get { return _selectedItem; }
		set {
			for (int i = 0; i < _itemRendererList.Count; i++) {
				MarketItemRenderer itemRenderer	= _itemRendererList[i];
				itemRenderer.selected			= false;
			}
			
			_selectedIndex 					= value.index;
			
			_selectedItem					= value;
			_selectedItem.selected			= true;
			
			marketPanel.descLine.item		= value;
		}
	}
	
	/// <summary>
	/// Returns the store prefix plus name for each vehicle with inAppStore set; with the table
	/// above that is 29 of the 30 vehicles.
	/// </summary>
	public string[] getInAppStoreIdentifiers () {
		List <string>identifiers = new List <string>();
		for (int i = 0; i < vehicles.Length; i++) {
			VehicleData vehicle = vehicles[i];
			if (vehicle.inAppStore) {
				identifiers.Add("outOfBrakes." + vehicle.name);
			}
		}
		return identifiers.ToArray();
	}
	
	/// <summary>
	/// Registered only for lottery and gift modes. A click closes the panel only once Update has
	/// cleared _enabled, and the empty-list check ignores clicks that arrive after close.
	/// </summary>
	private void onPanelClick (CustomEvent customEvent) {
		Console.trace("onPanelClick: " + _enabled);
		
		if (_enabled) {
			return;
		} else {
			if (_itemRendererList.Count == 0) return;
			
			MainMenu mainMenu = DoodleRace.instance.mainMenu;
			if (mainMenu.notifications.isInitialized) {
				mainMenu.notifications.show(false);
			}
			
			DoodleRace.instance.mainMenu.buttonClick.Play();
			
			mainMenu.closePanel();
		}
	}
	
	/// <summary>
	/// A second click on the item already selected only traces. A new item is selected and
	/// auto-centred, then handled per mode.
	/// </summary>
	private void onItemRendererClick (CustomEvent customEvent) {
		if (selectedItem == customEvent.target) {
			Console.trace("second click");
		} else {
			selectedItem				= customEvent.target as MarketItemRenderer;
			// Starts the auto-centre countdown, which lasts about 1.33 s at 0.75 per second.
			_scrollToPosition			= 1.0f;
			
			DoodleRace.instance.soundManager.buttonClick.Play();
			marketPanel.descLine.hide();
			
			if (state == STATE_SHOW_ROOM) {
				string vehicleName		= (selectedItem as MarketVehicleRenderer).vehicleName;
				
				// An owned vehicle becomes the current one through the "change" event; one that is
				// not owned shows its store price, or the deny state when payments are off.
				if (SettingManager.instance.isVehicleAvailable(vehicleName)) {
					marketPanel.infoLine.text		= LocaleManager.getString("vehicle_" + vehicleName);
					marketPanel.descLine.text		= LocaleManager.getString("interface_start");
					marketPanel.descLine.state		= DescriptionLine.STATE_START;
					
					dispatchEvent(new CustomEvent("change", vehicleName));
				} else {
					StoreKitDecorator storeKit		= DoodleRace.instance.storeKit;
					
					marketPanel.infoLine.text		= LocaleManager.getString("vehicle_" + vehicleName);
					
					if (storeKit.canMakePayments()) {
						marketPanel.descLine.text	= storeKit.getProductFormattedPrice("outOfBrakes." + vehicleName);
						marketPanel.descLine.state	= DescriptionLine.STATE_BUY_ALLOW;
					} else {
						marketPanel.descLine.state	= DescriptionLine.STATE_BUY_DENY;
					}
				}
				
				marketPanel.descLine.show();
    		} else {
				// The trace is the only reaction here; the box is still handled below.
				if ((selectedItem as MarketGiftRenderer).state == MarketGiftRenderer.State.Explosion) {
					Console.trace("click on explosed gift");
				}
				
				// The chosen box stays coloured while the others fade, and input goes off for all
				// of them, so only one box opens at a time.
				for (int i = 0; i < _itemRendererList.Count; i++) {
					MarketItemRenderer itemRenderer	= _itemRendererList[i];
					if (itemRenderer != selectedItem) itemRenderer.isAvailable	= false;
					itemRenderer.mouseEnabled		= false;
				}
				
				string giftName;
				int amount	= 0;
				
				if (state == STATE_LOTTERY) {
					_inputDelay						= 4.0f;
					
					// While fewer than 5 vehicles are owned, the draw takes the first vehicle in
					// the shuffled list that is not owned yet.
					giftName						= getRandomVehicle(SettingManager.instance.vehicleCount < 5);
					
					// The cost is paid and the vehicle is granted before the animation;
					// explodeGift only presents the result.
					SettingManager.instance.cups	-= 100;
					SettingManager.instance.addVehicle(giftName);
					
					// The prize prefab is pooled now so that MarketGiftRenderer can take an
					// instance when the box bursts.
					if (!ObjectPool.hasInstance(giftName)) {
						ObjectPool.poolInstanceFromResourses("Vehicles/" + giftName, 1);
					}
					
					AnalyticsDecorator.instance.sinkCups(100, giftName);
				} else {
					// A gift or quest reward opens a single box; once the four seconds of the box
					// animation have run out, a panel click closes the market.
					_inputDelay						= 4.0f;
					
					// Pooled prefab whose GiftController shows the cup amount.
					giftName						= "Gift";
					
					if (!ObjectPool.hasInstance(giftName)) {
						ObjectPool.poolInstanceFromResourses("Market/" + giftName, 1);
					}
					
					//	reset LN's
					if (!_isPlayerRewarded) {
						// The free gift also cancels local notifications and clears the icon
						// badge, which the quest reward does not.
						amount	= SettingManager.instance.getGift();
						
						LocalNotificationDecorator.instance.cancelNotifications();
						LocalNotificationDecorator.instance.resetAppIconBudgeNumber();
					}
					else {
						AnalyticsDecorator.instance.questComplete(SettingManager.instance.quest.name);
						amount	= SettingManager.instance.getQuestReward();
						
					}
				}
				
				_isBusy							= true;
				
				DoodleRace.instance.soundManager.giftOpen.Play();
				(selectedItem as MarketGiftRenderer).explode(giftName, amount);
			}
		}
	}
	
	/// <summary>
	/// Builds the weighted draw list and shuffles it: each entry is ordered by a random key drawn
	/// once.
	/// </summary>
	private void randomizeVehicles () {
		_vehicleNameList	= new List <string>();
		// Copy counts follow rarity, so a rarity-7 name is 7/10 as likely as a rarity-10 name to
		// come out first.
		for (int i = 0; i < vehicles.Length; i++) {
			string vehicleName	= vehicles[i].name;
			for(int n = vehicles[i].rarity, j = 0; j < n; j++) {
				_vehicleNameList.Add(vehicleName);
			}
		}		
		// OrderBy evaluates the key once per element, so this is a shuffle with one random key for
		// each copy.
		_vehicleNameList = _vehicleNameList.OrderBy(vehicleName => UnityEngine.Random.value).ToList();
	}
	
	/// <summary>
	/// In unique mode it returns the first entry not owned yet and leaves it in the list.
	/// Otherwise, or when every entry is owned, it drops the head and returns the next entry, so
	/// repeated draws walk down the shuffled list.
	/// </summary>
	private string getRandomVehicle (bool unique) {
		if (unique) {
			for (int i = 0; i < _vehicleNameList.Count; i++) {
				if (SettingManager.instance.isVehicleAvailable(_vehicleNameList[i])) continue;
				return _vehicleNameList[i];
			}
		}
		
		//	last resource				
		_vehicleNameList.RemoveAt(0);
		return _vehicleNameList[0];
	}
	
	public bool isBusy	{ get { return _isBusy; } }
	
	/// <summary>
	/// Fits 4.25 items across in landscape and 3.25 in portrait; for example, 1024 px wide in
	/// landscape gives about 241 px. Other orientations leave the spacing unchanged.
	/// </summary>
	public void changeOrientation (ScreenOrientation orientation) {
		if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight) {
			_itemAreaWidth = Screen.width / 4.25f;
		}
		else if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
			_itemAreaWidth = Screen.width / 3.25f;
		}
	}
	
	/// <summary>
	/// Only announces the vehicle to "change" listeners; the renderers are left as they are.
	/// </summary>
	public void init (string vehicleName) {
		dispatchEvent(new CustomEvent("change", vehicleName));
	}
	
	/// <summary>
	/// Bursts the renderer showing vehicleName, then in the showroom refreshes availability by
	/// index, which works because renderer i shows vehicles[i].
	/// </summary>
	public void updateVehicles (string vehicleName) {
		Console.trace("updateVehicles()");
		for (int i = 0; i < _itemRendererList.Count; i++) {
			MarketVehicleRenderer itemRenderer	= _itemRendererList[i] as MarketVehicleRenderer;
			if (itemRenderer.vehicleName == vehicleName) {
				itemRenderer.explode();
				break;
			}
		}
		
		if (state == STATE_SHOW_ROOM) {
			for (int i = 0; i < vehicles.Length; i++) {
				bool available							= SettingManager.instance.isVehicleAvailable(vehicles[i].name);
				
				MarketVehicleRenderer itemRenderer		= _itemRendererList[i] as MarketVehicleRenderer;
				itemRenderer.isAvailable				= available;
				itemRenderer.mouseEnabled				= true;
			}
		}
	}
	
	/// <summary>
	/// Expects an empty list from the previous close, because it appends renderers. Worked example
	/// for gift mode with 8 boxes and 240 px spacing: index 4 gives a resting scroll of -960, the
	/// start is pushed to -1260, and Update eases it back in.
	/// </summary>
	public void open (int mode, float delay = 0, bool isPlayerRewarded = false) {
		_lerpMovementIncrement						= 2.5f;
		_lerpMovement								= 0;
		
		_selectedItem								= null;
		
		_enabled									= true;
		_isBusy										= false;
		
		_inputDelay									= 0.0f;
		_delay										= delay;
		
		// state must be set before the branches below and before Update reads it.
		state										= mode;
		
		_isPlayerRewarded							= isPlayerRewarded;
		
		if (state == STATE_SHOW_ROOM)
		{
			//	pool
			if (!ObjectPool.hasInstance("MarketVehicleRenderer")) {
				ObjectPool.poolInstanceFromResourses("Market/MarketVehicleRenderer", vehicles.Length);
			}
	
			for (int i = 0; i < vehicles.Length; i++) {
				bool available								= SettingManager.instance.isVehicleAvailable(vehicles[i].name);
				
				//	item
				GameObject vehicleRendererInstance			= ObjectPool.getInstance("MarketVehicleRenderer", true);
				MarketVehicleRenderer itemRenderer			= vehicleRendererInstance.GetComponent<MarketVehicleRenderer>();
				
				// Passing i ties the renderer to vehicles[i], which updateVehicles relies on.
				itemRenderer.init(i, vehicles[i].name);
				itemRenderer.isAvailable					= available;
				
				_itemRendererList.Add(itemRenderer);
			}
			
			//	select the current vehicle
			string vehicleName								= SettingManager.instance.vehicle;
			for (int i = 0; i < vehicles.Length; i++) {
				if (vehicleName == vehicles[i].name) {
					_selectedIndex							= i;
					break;
				}
			}
			selectedItem									= _itemRendererList[_selectedIndex];
			
			marketPanel.infoLine.text						= LocaleManager.getString("vehicle_" + vehicleName);
			marketPanel.descLine.text						= LocaleManager.getString("interface_start");
			marketPanel.descLine.state						= DescriptionLine.STATE_START;
			marketPanel.descLine.show();
			
			// Puts the selected vehicle at the screen centre, since item i sits at centre +
			// _scroll + i * width.
			_scroll											= -_selectedIndex * _itemAreaWidth;
		} else {
			randomizeVehicles();
			
			//	pool
			if (!ObjectPool.hasInstance("MarketGiftRenderer")) {
				ObjectPool.poolInstanceFromResourses("Market/MarketGiftRenderer", 12);
			}
	
			//	create only the gifts
			for (int i = 0; i < 8; i++) {
				GameObject giftRendererInstance				= ObjectPool.getInstance("MarketGiftRenderer", true);
				MarketItemRenderer itemRenderer				= giftRendererInstance.GetComponent<MarketItemRenderer>();
				
				itemRenderer.init(i, string.Empty);
				
				_itemRendererList.Add(itemRenderer);
			}
			
			// With 8 boxes the middle index is 4, the box that starts centred.
			int index										= _itemRendererList.Count / 2;
			
			if (state == STATE_GIFT) {
				marketPanel.infoLine.text					= LocaleManager.getString("interface_pick_gift");
				marketPanel.descLine.hide();
			} else {
				marketPanel.infoLine.text					= LocaleManager.getString("interface_pick_prize");
				marketPanel.descLine.state					= DescriptionLine.STATE_LABEL;
				marketPanel.descLine.show();
			}
			
			// The panel listener is never removed in close, so this guard keeps it from being
			// added again on each open.
			if (!marketPanel.hasEventListener("click")) marketPanel.addEventListener("click", onPanelClick);
			
			_scroll											= -index * _itemAreaWidth;
		}
		
		for (int i = 0; i < _itemRendererList.Count; i++) {
			MarketItemRenderer itemRenderer					= _itemRendererList[i];
			itemRenderer.addEventListener("click", onItemRendererClick);
			
			itemRenderer.parentList							= this;
			itemRenderer.localPosition						= new Vector3(0.0f, 0.0f, 50.0f);
		}
		
		//	reset scroll
		_mouseVelocity										= Vector2.zero;
		_lastPosition										= Vector2.zero;
		
		_scrollToPosition									= 0;
		
		_scrollOriginal										= _scroll;
		// Starts 300 px to the left of rest for the slide-in played by Update.
		_scroll												-= 300.0f;
		
	}
	
	/// <summary>
	/// Unhooks each renderer, lets it return its own pooled parts, pools the renderer itself and
	/// empties the list, which stops Update from laying anything out.
	/// </summary>
	public void close () {
		_lerpMovementIncrement				= -2.5f;
		_delay								= 0;
		
		for (int i = 0; i < _itemRendererList.Count; i++) {
			MarketItemRenderer itemRenderer		= _itemRendererList[i];
			itemRenderer.removeEventListener("click", onItemRendererClick);
			
			itemRenderer.destroy();
			ObjectPool.poolInstance(itemRenderer.gameObject);
		}
		_itemRendererList.Clear();
	}
	
	
	/// <summary>
	/// Maps each slot to a point 18 px below the screen centre at depth 23 and converts it to world
	/// space through the main camera; zOffset stays 0, so every item has the same depth.
	/// </summary>
	private void updateList () {
		float sx							= Screen.width	/ 2.0f;
		float sy							= Screen.height	/ 2.0f;
		
		float zOffset						= 0.0f;
		
		for (int i = 0; i < _itemRendererList.Count; i++) {
			Vector3 position				= new Vector3(sx + _scroll + i * _itemAreaWidth, sy - 18.0f, 23 + zOffset);
			Vector3 worldPosition			= Camera.main.ScreenToWorldPoint(position);
			
			MarketItemRenderer itemRenderer	= _itemRendererList[i];
			itemRenderer.localPosition		= worldPosition;
		}
	}
	
	/// <summary>
	/// Reads touch on mobile and the left mouse button elsewhere, but only once the input delay is
	/// over. Any drag cancels the auto-centre, and the smoothed delta then moves the list with
	/// elastic limits and friction.
	/// </summary>
	private void updateScroll () {
		if (_inputDelay == 0) {
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if (Input.touchCount > 0) {
					Touch touch			= Input.GetTouch(0);
					
					if (scrollRect.Contains(touch.position) && (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)) {
						var position = touch.position;
						if (_lastPosition.sqrMagnitude != 0) {
							_mouseVelocity			= Vector2.Lerp(_mouseVelocity, position - _lastPosition, 27.0f * Time.deltaTime);
						}
						
						_lastPosition				= position;
						_scrollToPosition			= 0;
					} else {
						_lastPosition				= Vector2.zero;
					}
				} else {
					_lastPosition				= Vector2.zero;
				}
			} else {
				if (scrollRect.Contains(Input.mousePosition) && Input.GetMouseButton(0)) {
					var position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					if (_lastPosition.sqrMagnitude != 0) {
						_mouseVelocity			= Vector2.Lerp(_mouseVelocity, position - _lastPosition, 27.0f * Time.deltaTime);
					}
					
					_lastPosition				= position;
					_scrollToPosition			= 0;
				} else {
					_lastPosition				= Vector2.zero;
				}
			}
		}
		
		
		// Caps the step on long frames so the per-second rates below stay bounded.
		float dt							= Mathf.Clamp(Time.deltaTime, 0.0f, 0.035f);
		
		float originLimit					= 0.0f;
		// Scroll at which the last item sits at the centre.
		float endLimit						= -(_itemRendererList.Count - 1) * _itemAreaWidth;
		
		// Past an edge, f = 1 - (overshoot / width)^2 damps the velocity and reaches 0 one full
		// item past the edge. For example, half an item past gives f = 0.75, while the scroll is
		// pulled back at 1.6 per second.
		if (_scroll > originLimit) {
			float f							= -Mathf.Pow((_scroll / _itemAreaWidth), 2) + 1;
			f								= Mathf.Clamp01(f);
			
			_mouseVelocity					*= f;
			
			_scroll							= Mathf.Lerp(_scroll, 0, 1.6f * dt);
		} else if (_scroll < endLimit) {
			float f							= -Mathf.Pow(((_scroll - endLimit) / _itemAreaWidth), 2) + 1;
			f								= Mathf.Clamp01(f);
			
			_mouseVelocity					*= f;
			
			_scroll							= Mathf.Lerp(_scroll, endLimit, 1.6f * dt);
		}
		
		// As the countdown falls, 1 - easeInOut rises, so the pull toward the selected item grows
		// stronger until it settles.
		if (_scrollToPosition > 0) {
			_scrollToPosition					= Mathf.Clamp01(_scrollToPosition - 0.75f * dt);
			_scroll								= Mathf.Lerp(_scroll, -_selectedIndex * _itemAreaWidth, 1.0f - LerpEase.easeInOut(_scrollToPosition));
		}
		
		// Moves by roughly the velocity at 30 per second of blend, then friction removes 3.6 per
		// second of it.
		_scroll								= Mathf.Lerp(_scroll, _scroll + _mouseVelocity.x, 30.0f * dt);
		_mouseVelocity						*= 1.0f - 3.6f * dt;
	}
	
	/// <summary>
	/// The opening delay blocks everything. When the input delay reaches zero, _enabled is cleared,
	/// so a panel click closes the market, except in a lottery with at least 100 cups left, where
	/// the unlocked boxes wait for another pick.
	/// </summary>
	public void Update () {
		if (_delay > 0) {
			_delay -= Time.deltaTime;
			return;
		} else {
			if (_inputDelay > 0) {
				_inputDelay 				= Mathf.Clamp(_inputDelay - Time.deltaTime, 0.0f, System.Single.MaxValue);
				if (_inputDelay == 0) {
					if (state == STATE_LOTTERY) {
						if (SettingManager.instance.cups < 100) {
							_enabled = false;
						} else {
							_enabled = true;
						}
					} else {
						_enabled = false;
					}
				}
			}
		}
		
		if (_itemRendererList.Count > 0) {
			// The slide-in takes 0.4 s at 2.5 per second. easeOutBack overshoots slightly, and at
			// 1 the target equals _scrollOriginal, after which normal scrolling takes over.
			if (_lerpMovement < 1) {
				_lerpMovement			= Mathf.Clamp01(_lerpMovement + _lerpMovementIncrement * Time.deltaTime);
				
				float lerpValue			= LerpEase.easeOutBack(_lerpMovement);
				
				float scrollValue		= _scrollOriginal - 300 * (1 - lerpValue);
				_scroll					= Mathf.Lerp(_scroll, scrollValue, 28 * Time.deltaTime);
			} else {
				updateScroll();
			}
			
			updateList();
		}
	}
}

/// <summary>
/// Rarity is clamped to 0..10 in its setter, so the table's object initializers are clamped too;
/// fields left out keep rarity 10 and inAppStore true.
/// </summary>
internal class VehicleData {
	private string _name;
	
	private int _rarity					= 10;
	private bool _inAppStore 			= true;
	
	public VehicleData () {
		
	}
	
	public VehicleData (string name, int rarity, bool inAppStore) {
		this.name				= name;
		this.rarity 			= rarity; 
		this.inAppStore			= inAppStore;
	}
	
	public string name {
		get { return _name; }
		set { _name = value; }
	}
	
	public int rarity {
		get { return _rarity; }
		set { _rarity = Mathf.Clamp(value, 0, 10); }
	}
	
	public bool inAppStore {
		get { return _inAppStore; }
		set { _inAppStore = value; }
	}
}
}
