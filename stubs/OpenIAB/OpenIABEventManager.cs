// Stand-in for the OpenIAB billing plug-in: its event manager, the component whose object receives
// the billing service's answers and raises them as static events.
using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

/// <summary>
/// Raises the billing answers as static events, on its own Update: the frame after the call, as
/// the plug-in's answers arrive as messages to this object.
/// </summary>
public class OpenIABEventManager : MonoBehaviour {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;

	// the answers not yet delivered
	static Queue<Action> answers = new Queue<Action>();

	void Update () {
		while (answers.Count > 0) answers.Dequeue()();
	}

	internal static void BillingSupported () {
		answers.Enqueue(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
	}

	internal static void QueryInventorySucceeded (Inventory inventory) {
		answers.Enqueue(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); });
	}

	internal static void PurchaseSucceeded (Purchase purchase) {
		answers.Enqueue(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
	}

	internal static void PurchaseFailed (int error, string message) {
		answers.Enqueue(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, message); });
	}
}
