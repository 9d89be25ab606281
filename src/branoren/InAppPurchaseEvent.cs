/*
 * An event that carries an in-app purchase outcome. Its type is one of the string constants, and
 * it can optionally hold the store transaction.
 */
using UnityEngine;

namespace branoren {
	public class InAppPurchaseEvent :CustomEvent{
		public const string UPGRADE_COMLETE 		= "upgradeComplete";
		public const string UPGRADE_CANCEL			= "upgradeCancel";
		public const string UPGRADE_ERROR			= "upgradeError";
        public const string RESTORE_COMLETE         = "restoreComplete";
		public const string RESTORE_ERROR			= "restoreError";

        private object _transaction;


		public InAppPurchaseEvent(string type, object transaction = null) : base(type) {
            _transaction = transaction;
        }



        /// <summary>
        /// Each accessor casts the stored transaction to GooglePurchase. With null or another type
        /// the cast yields null and reading the field throws, so only read these on events built
        /// with a purchase, such as UPGRADE_COMLETE.
        /// </summary>
        public string productIdentifier {
            get {
                return (_transaction as Prime31.GooglePurchase).productId;
            }
        }

        public string transactionReceipt {
            get {
                return (_transaction as Prime31.GooglePurchase).originalJson;
            }
        }

        public string transactionSignature {
            get {
                return (_transaction as Prime31.GooglePurchase).signature;
            }
        }
	}
}
