/*
 * Market screen. Its description button acts on the description line's state: buy the selected
 * vehicle, recheck payments, start a race with the selection, or go back. Before a purchase the
 * panel subscribes to the store's complete, cancel and error events. Each handler removes all
 * three, so a finished purchase leaves no listeners behind. A completed purchase is sent to
 * analytics, matched against the market's store identifiers, and unlocks the vehicle named in the
 * identifier.
 */
namespace doodleRace
{
	using System;
	using UnityEngine;
	using branoren;
	using Console = global::Console;

	public class MarketPanel : MenuPanel
	{
		public InfoLine infoLine;
		public DescriptionLine descLine;

		public void addVehicle(string productIdentifier)
		{
			Console.trace("addVehicle(): " + productIdentifier);

			/*
			 * 0 - domain
			 * 1 - vehicle (eg, car)
			 * 2 - color prefix (eg, red)
			 * 3 - color suffix (eg, metal)
			 * other (optional) - another element of vehicle, eg wheels (car.red.metal.wheels1)
			 */
			string[] names = productIdentifier.Split('.'); 
			Console.trace("vehicleDomainName.Length = " + names.Length);
			Console.trace("vehicleDomainName = " + names[1]);
			SettingManager.instance.addVehicle(names[1]);

			// The market display and description are refreshed only while the panel is open; the
			// vehicle is recorded either way.
			if (isOpened)
			{
				MarketController marketController = DoodleRace.instance.market;
				marketController.updateVehicles(names[1]);
				descLine.text = LocaleManager.getString("vehicle_" + names[1]);
				descLine.state = DescriptionLine.STATE_START;
			}
		}
		
		private void onInAppPurchaseComplete(CustomEvent customEvent)
		{
			StoreKitDecorator storeKitMgr = customEvent.target as StoreKitDecorator;
			storeKitMgr.removeEventListener("upgradeComplete", onInAppPurchaseComplete);
			storeKitMgr.removeEventListener("upgradeCancel", onInAppPurchaseCancel);
			storeKitMgr.removeEventListener("upgradeError", onInAppPurchaseError);
			
			InAppPurchaseEvent inAppPurchaseEvent = customEvent as InAppPurchaseEvent;
			
			Console.trace("onInAppPurchaseComplete(): " + inAppPurchaseEvent.productIdentifier);

			Prime31.GoogleSkuInfo product = this.doodleRace.storeKit.getProduct(inAppPurchaseEvent.productIdentifier);
			Console.trace("product = " + product);
			
			// The product lookup feeds only the analytics call. If it returns null, logging is
			// skipped, but the vehicle is still unlocked below.
			if (product != null)
			{
				decimal price = 0.99m;
				Console.trace("price = " + price);
				Console.trace("product.productId = " + product.productId);
				Console.trace("product.priceCurrencyCode = " + product.priceCurrencyCode);

				AnalyticsDecorator.instance.transaction(
					product.productId, price, product.priceCurrencyCode,
					inAppPurchaseEvent.transactionReceipt, inAppPurchaseEvent.transactionSignature
				);
			}
			
			Console.trace("addVehicle() " + inAppPurchaseEvent.productIdentifier);
			MarketController marketController = DoodleRace.instance.market;
			string[] inAppStoreIdentifiers = marketController.getInAppStoreIdentifiers();
			
			for (int i = 0; i < inAppStoreIdentifiers.Length; i++)
			{
				// Each store identifier is lowercased before comparing, but the original-case
				// identifier is passed to addVehicle; only the first match counts.
				if (inAppStoreIdentifiers[i].ToLower() == inAppPurchaseEvent.productIdentifier)
				{
					Console.trace(inAppStoreIdentifiers[i] + " == " + inAppPurchaseEvent.productIdentifier);
					addVehicle(inAppStoreIdentifiers[i]);
					
					break;
				}
			}
		}

		private void onInAppPurchaseCancel(CustomEvent customEvent)
		{
			Console.trace("onInAppPurchaseCancel");
			
			StoreKitDecorator storeKitMgr = customEvent.target as StoreKitDecorator;
			storeKitMgr.removeEventListener("upgradeComplete", onInAppPurchaseComplete);
			storeKitMgr.removeEventListener("upgradeCancel", onInAppPurchaseCancel);
			storeKitMgr.removeEventListener("upgradeError", onInAppPurchaseError);
		}

		private void onInAppPurchaseError(CustomEvent customEvent)
		{
			Console.error("onInAppPurchaseError");
			
			StoreKitDecorator storeKitMgr = customEvent.target as StoreKitDecorator;
			storeKitMgr.removeEventListener("upgradeComplete", onInAppPurchaseComplete);
			storeKitMgr.removeEventListener("upgradeCancel", onInAppPurchaseCancel);
			storeKitMgr.removeEventListener("upgradeError", onInAppPurchaseError);
		}

		public void panelClick() { dispatchEvent(new CustomEvent("click")); }

		public void descButtonClick()
		{
			if (!MenuPanel.invalidateEvent())
			{
				return;
			}

			Console.trace("descButtonClick()");

			MarketController marketController = DoodleRace.instance.market;

			if (descLine.state == DescriptionLine.STATE_BUY_ALLOW)
			{
				// The three result listeners are added before purchaseProduct, so a result
				// reported at once is still handled.
				string vehicleName = (marketController.selectedItem as MarketVehicleRenderer).vehicleName;
				mainMenu.buttonClick.Play();
				StoreKitDecorator storeKitMgr = mainMenu.GetComponent<StoreKitDecorator>();
				storeKitMgr.addEventListener("upgradeComplete", onInAppPurchaseComplete);
				storeKitMgr.addEventListener("upgradeCancel", onInAppPurchaseCancel);
				storeKitMgr.addEventListener("upgradeError", onInAppPurchaseError);
				storeKitMgr.purchaseProduct("outOfBrakes." + vehicleName);
			}
			else if (descLine.state == DescriptionLine.STATE_BUY_DENY)
			{
				DoodleRace.instance.soundManager.buttonClickDisabled.Play();

				// Plays the disabled sound and asks the store again; if payments are possible now,
				// the line switches to the buy-allowed state.
				StoreKitDecorator storeKitMgr = DoodleRace.instance.storeKit;

				if (storeKitMgr.canMakePayments())
				{
					descLine.state = DescriptionLine.STATE_BUY_ALLOW;
				}
				else
				{
					descLine.state = DescriptionLine.STATE_BUY_DENY;
				}
			}
			else if (descLine.state == DescriptionLine.STATE_START)
			{
				mainMenu.buttonClick.Play();

				// In lottery state the selection is a gift renderer, otherwise a vehicle renderer;
				// the cast must match, or the name lookup fails.
				if (marketController.state == MarketController.STATE_LOTTERY)
				{
					SettingManager.instance.vehicle = (marketController.selectedItem as MarketGiftRenderer).giftName;
				}
				else
				{
					SettingManager.instance.vehicle = (marketController.selectedItem as MarketVehicleRenderer).vehicleName;
				}
				
				if (DoodleRace.instance.player.isAutomatic)
				{
					// Sends "change" with the chosen vehicle only while the player is in automatic
					// mode.
					marketController.dispatchEvent(new CustomEvent("change", SettingManager.instance.vehicle));
				}

				marketController.close();

				close();
	
				if (mainMenu.titlePanel.isClosed)
				{
					mainMenu.titlePanel.open();
				}
				
				// Passes false, so the start skips the input check and the click sound, which
				// already played above.
				mainMenu.startGameButtonClick(false);
			}
			else if (descLine.state == DescriptionLine.STATE_BACK)
			{
				mainMenu.buttonClick.Play();

				Console.trace("SettingManager.instance.isReminderEnabled: " + SettingManager.instance.isReminderEnabled);
				Console.trace("SettingManager.instance.getGiftDelaySec() = " + SettingManager.instance.getGiftDelaySec());
				
				// Schedules registerNotifications 1 s later, only once, because the flag is set at
				// the same time.
				if (!SettingManager.instance.isReminderEnabled &&
				    SettingManager.instance.hasGiftReminder())
				{
					Invoke("reminderInvoke", 1f);
					SettingManager.instance.isReminderEnabled = true;
				}

				if (mainMenu.notifications.isInitialized)
				{
					mainMenu.notifications.show(false);
				}
				
				// Closes through the main menu so that its _currentPanel is cleared as well.
				mainMenu.closePanel();
			}
		}

		private void reminderInvoke()
		{
			LocalNotificationDecorator.instance.registerNotifications();
		}

		public override void OnEnable()
		{
			base.OnEnable();

			// Runs after base.OnEnable and finds both lines by child name under layoutTransform,
			// replacing any references set on the public fields.
			Transform infoLineTransform = layoutTransform.FindChild("InfoLine");
			infoLine = infoLineTransform.GetComponent<InfoLine>();

			Transform descLineTransform = layoutTransform.FindChild("DescriptionLine");
			descLine = descLineTransform.GetComponent<DescriptionLine>();
		}
	}
}
