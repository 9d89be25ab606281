/*
 * Forwards game, interface, tutorial, currency and purchase events to two analytics services:
 * GameAnalytics and Unity Analytics. One lazily created instance, reached through the static
 * instance property, holds no event state of its own. Each public method writes a trace line, then
 * builds events from its arguments and sends them. Most methods pair a colon-separated
 * GameAnalytics design event with a Unity custom event. Progression, resource, error and business
 * events are sent only by the methods that call them. Purchases enter through transaction, which
 * reports to Unity first and then branches on the runtime platform.
 */
using UnityEngine;
using doodleRace;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;



namespace doodleRace
{
    public class AnalyticsDecorator
    {
        /// <summary>
        /// The constructor is private, so callers can only reach the object through instance.
        /// </summary>
        private AnalyticsDecorator() 
        {
            
        }
    
        private static AnalyticsDecorator _instance = null;
        public static AnalyticsDecorator instance {
            get { 
                // The object is created on first access, and every later access returns that same
                // object.
                if(_instance == null)
                {  
                    _instance = new AnalyticsDecorator();
                }
                return _instance;
            }
        }
        


        //------------------------------------------------------
        // Custom GA event
        //------------------------------------------------------
        public void startGame(int session, string phase) 
        {
            Console.trace("AnalyticsDecorator::startGame(): session=" + session + ", phase=" + phase);

            // Opens the "Main" progression for this phase; finishGame sends the matching Complete
            // status under the same "Main" key.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Main", phase);

            // Session numbers are sent as strings with an "s_" prefix, so session 3 becomes "s_3".
            Analytics.CustomEvent("gameStart", new Dictionary<string, object>
            {
                { "session", "s_" + session },
                { "phase", phase }
            }
            );
        }






        public void finishGame(int session, float speed, float distance) 
        {
            Console.trace("AnalyticsDecorator::finishGame(): session=" + session + ", speed=" + speed + ", distance=" + distance);

            // The distance is cast to int and passed as the progression score, so 123.9 is
            // recorded as 123. The Unity event below still carries the raw float.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Main", (int)distance);

            Analytics.CustomEvent("gameOver", new Dictionary<string, object>
            {
                { "session", "s_" + session },
                { "speed", speed },
                { "distance", distance }
            }
            );
        }






        public void playLanguage(String locale)
        {
            Console.trace("AnalyticsDecorator::playLanguage(): locale=" + locale);

            // Design event ids are colon-separated parts, so locale "en" is sent as "Locale:en".
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Locale:" + locale);
        }






        public void playVehicle(String vehicle)
        {
            Console.trace("AnalyticsDecorator::playVehicle(): vehicle=" + vehicle);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Vehicle:" + vehicle);
        }

        
        
        public void errorSend(String message) 
        { 
            Console.trace("AnalyticsDecorator::errorSend(): " + message);

            // Every message is sent with Error severity, whatever its content.
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, message);
        }




        
        
        public void questStart(String name) 
        {
            Console.trace("AnalyticsDecorator::questStart(): name=" + name);

            // The Start and Complete ids share the "Quest:" + name prefix, so this event and the
            // one from questComplete land under the same quest.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:" + name + ":Start");

            Analytics.CustomEvent("questStart", new Dictionary<string, object>
            {
                { "quest", name }
            }
            );
        }
        
        
        
        
        
        public void questComplete(String name)
        {
            Console.trace("AnalyticsDecorator::questComplete(): name=" + name);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:" + name + ":Complete");

            Analytics.CustomEvent("questComplete", new Dictionary<string, object>
            {
                { "quest", name }
            }
            );
        }






        public void showNotification(MenuPanel notificationLine)
        {
            // "Empty" stands in for a null panel, so an event is still sent in that case.
            string type = "Empty";

            if(notificationLine != null)
            {
                // GetType returns the runtime subclass, and its ToString gives the
                // namespace-qualified type name.
                type = notificationLine.GetType().ToString();
            }

            Console.trace("AnalyticsDecorator::showNotification(): type=" + type);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Notification:" + type + ":Show");

            Analytics.CustomEvent("notificationType", new Dictionary<string, object>
            {
                { "type", type }
            }
            );
        }





        public void rateUsButtonClick() 
        {
            Console.trace("AnalyticsDecorator::rateUsButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RateUs:Open");

            // Passing null sends the custom event with no parameters. The button methods below do
            // the same.
            Analytics.CustomEvent("rateUsButtonClick", null);
        }
        
        
        
        
        
        public void freeCupsButtonClick() 
        {
            Console.trace("AnalyticsDecorator::freeCupsButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FreeCups:Open");

            Analytics.CustomEvent("freeCups", null);
        }
        
        
        
        
        
        public void freeGiftButtonClick() 
        {
            Console.trace("AnalyticsDecorator::freeGiftButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FreeGift:Open");

            Analytics.CustomEvent("freeGift", null);
        }
        
        
        
        
        
        public void marketButtonClick() 
        {
            Console.trace("AnalyticsDecorator::marketButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Market:Open");

            Analytics.CustomEvent("marketButtonClick", null);
        }
        
        
        
        
        
        public void settingsButtonClick() 
        {
            Console.trace("AnalyticsDecorator::settingsButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Settings:Open");

            Analytics.CustomEvent("settingsButtonClick", null);
        }
        
        
        




        public void shareButtonClick()
        {
            Console.trace("AnalyticsDecorator::shareButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Share:Open");

            Analytics.CustomEvent("shareButtonClick", null);
        }


        
        
        public void shareIconClick()
        {
            Console.trace("AnalyticsDecorator::shareIconClick()");

            // shareButtonClick sends Share:Open; this method sends Share:Send under the same Share
            // group.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Share:Send");

            Analytics.CustomEvent("shareIconClick", null);
        }





        public void leaderboardButtonClick() 
        {
            Console.trace("AnalyticsDecorator::leaderboardButtonClick()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:Open");

            Analytics.CustomEvent("leaderboardButtonClick", null);
        }





        public void proceedTutorial(String slide, bool isComplete = false)
        {
            // Every occurrence of "tutorial_" is removed. For example, "tutorial_jump" becomes
            // "jump", giving "Tutorial:jump:Start", or "Tutorial:jump:Complete" when isComplete is
            // true. A null slide throws here.
            slide = slide.Replace("tutorial_", string.Empty);

            Console.trace("AnalyticsDecorator::tutorialProceed(): slide=" + slide + ", isComplete=" + isComplete);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(isComplete ? "Tutorial:" + slide + ":Complete" : "Tutorial:" + slide + ":Start");

            Analytics.CustomEvent("tutorialProceed", new Dictionary<string, object>
            {
                { "slide", slide }
            }
            );
        }

        




        public void startAds()
        {
            Console.trace("AnalyticsDecorator::startAds()");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:Start");

            Analytics.CustomEvent("startAds", null);
        }





        //------------------------------------------------------
        // Cups API
        //------------------------------------------------------
        public void sinkCups(int amount, string identifier)
        {
            Console.trace("AnalyticsDecorator::sinkCups(): amount=" + amount + ", identifier=" + identifier);

            // Cups spent are recorded as a sink with item type "Vehicle" and the identifier as the
            // item id.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Cups", amount, "Vehicle", identifier);
        }





        public void sourceCups(string type, int amount)
        {
            Console.trace("AnalyticsDecorator::sourceCups(): type=" + type + ", amount=" + amount);

            // Cups earned are recorded as a source with item type "Reward" and the caller's type
            // as the item id.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Cups", amount, "Reward", type);
        }



        //------------------------------------------------------
        // Products Transaction
        //------------------------------------------------------
        public void transactionGooglePlay(string productIdentifier, decimal amount, string currency, string receiptPurchaceData, string signature)
        {
            Console.trace("AnalyticsDecorator::transactionGooglePlay(): productIdentifier=" + productIdentifier + ", amount=" + amount + ", currency = " + currency + ", receiptPurchaceData=" + receiptPurchaceData + ", signature=" + signature);

            // The decimal amount is cast to int, which drops the fraction, so 4.99 becomes 4. The
            // item type "coinPack" and cart "bank" are fixed. The receipt and signature are passed
            // through unchanged.
            GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay (currency, (int)amount, "coinPack", productIdentifier, "bank", receiptPurchaceData, signature); 
        }
        
        
        
        
        
        public void transactionIOS(string productIdentifier, decimal amount, string currency, string receiptPurchaceData)
        {
            // Only writes a trace line; no analytics event is sent from here.
            Console.trace("AnalyticsDecorator::transaction(): productIdentifier=" + productIdentifier + ", amount=" + amount + ", currency = " + currency + ", receiptPurchaceData=" + receiptPurchaceData);
        }

        
        
        
        
        
        public void transaction(string productIdentifier, decimal amount, string currency, string receiptPurchaceData, string signature)
        {
            Console.trace("AnalyticsDecorator::transaction(): productIdentifier=" + productIdentifier + ", price=" + amount + ", currency = " + currency);

            // Unity Analytics receives the transaction on every platform before the platform
            // branch runs.
            UnityEngine.Analytics.Analytics.Transaction(productIdentifier, amount, currency, receiptPurchaceData, signature);

            // Android goes on to the GameAnalytics Google Play event and iOS only logs. Other
            // platforms stop after the Unity call.
            if(Application.platform == RuntimePlatform.Android)
            {
                transactionGooglePlay(productIdentifier, amount, currency, receiptPurchaceData, signature);
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                transactionIOS(productIdentifier, amount, currency, receiptPurchaceData);
            }
        }
    }
}
