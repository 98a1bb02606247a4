// Stand-in for the OpenIAB billing plug-in (namespace OnePF). No billing service is rebuilt: init
// reports billing supported, the inventory owns only what was paid and not consumed, and every
// purchase answers unpaid (purchaseFailedEvent). Only a test may switch purchases to paid
// (OpenIAB.testPurchasesPaid). The answers come back as the plug-in's do: on the next frame,
// through OpenIABEventManager's static events.
using System.Collections.Generic;

namespace OnePF {
	/// <summary>
	/// The billing calls; each answer is raised later by OpenIABEventManager.
	/// </summary>
	public static class OpenIAB {
		// A test's own switch: while true a purchase is paid. Nothing in the game or the host sets it.
		public static bool testPurchasesPaid;

		// the app's skus mapped to a store: the only products for sale
		static HashSet<string> skus = new HashSet<string>();
		// skus paid and not yet consumed
		static List<string> owned = new List<string>();

		public static void mapSku (string sku, string storeName, string storeSku) {
			skus.Add(sku);
		}

		public static void init (Options options) {
			OpenIABEventManager.BillingSupported();
		}

		public static void queryInventory () {
			OpenIABEventManager.QueryInventorySucceeded(new Inventory(owned));
		}

		public static void purchaseProduct (string sku, string developerPayload = "") {
			if (testPurchasesPaid && skus.Contains(sku)) {
				owned.Add(sku);
				OpenIABEventManager.PurchaseSucceeded(new Purchase(sku));
			} else {
				// 1: the buyer did not pay (the store's "cancelled" answer)
				OpenIABEventManager.PurchaseFailed(1, "Purchase of " + sku + " was not paid");
			}
		}

		/// <summary>
		/// Uses up a paid product, so the inventory no longer owns it.
		/// </summary>
		public static void consumeProduct (Purchase purchase) {
			owned.Remove(purchase.Sku);
		}
	}

	public static class OpenIAB_iOS {
		public const string STORE = "appstore";
	}

	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}

	public static class OpenIAB_WP8 {
		public const string STORE = "wp8";
	}

	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP }

	/// <summary>
	/// The set-up of init: how long to wait for the stores, whether to look for a store that owns
	/// purchases, and how to verify them.
	/// </summary>
	public class Options {
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
	}

	/// <summary>
	/// The products the user owns.
	/// </summary>
	public class Inventory {
		List<string> ownedSkus;

		public Inventory (List<string> ownedSkus) {
			this.ownedSkus = new List<string>(ownedSkus);
		}

		public List<string> GetAllOwnedSkus () {
			return ownedSkus;
		}
	}

	/// <summary>
	/// A paid product.
	/// </summary>
	public class Purchase {
		public string Sku { get; private set; }

		public Purchase (string sku) {
			Sku = sku;
		}
	}
}
