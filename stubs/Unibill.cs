// Stand-in for Unibill (Unibill), the in-app purchase plug-in: a store with no prices that never takes a payment, unless a test calls PayForTests(true).
using System;
using System.Collections.Generic;

namespace Unibill
{
	public enum UnibillState
	{
		SUCCESS
	}

	public enum UnibillError
	{
	}

	public enum PurchaseType
	{
		Consumable
	}

	public class PurchasableItem
	{
		public PurchasableItem(string id)
		{
			Id = id;
			LocalId = id;
			name = id;
		}

		public string Id { get; private set; }
		public string LocalId { get; private set; }
		public string name { get; private set; }
		public PurchaseType PurchaseType { get; private set; }
		public string localizedPriceString = string.Empty;
		public decimal priceInLocalCurrency;
		public string isoCurrencySymbol = string.Empty;
		public string receipt;
	}

	public class PurchaseFailedEvent
	{
		public PurchaseFailedEvent(PurchasableItem item, string message)
		{
			PurchasedItem = item;
			Message = message;
		}

		public PurchasableItem PurchasedItem { get; private set; }
		public string Message { get; private set; }
	}

	public static class Unibiller
	{
		static bool payForTests;

		// A restart of the engine is a new process: the store's listeners are gone.
		static Unibiller()
		{
			UnityEngine.EngineLoop.ResetDone += () =>
			{
				onBillerReady = null;
				onPurchaseComplete = null;
				onPurchaseFailed = null;
				onTransactionsRestored = null;
			};
		}

		public static event Action<UnibillState> onBillerReady;
		public static event Action<PurchasableItem> onPurchaseComplete;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<bool> onTransactionsRestored;

		public static List<UnibillError> Errors
		{
			get { return new List<UnibillError>(); }
		}

		// For tests only: makes every following purchase pay (true) or fail again (false).
		public static void PayForTests(bool pay)
		{
			payForTests = pay;
		}

		public static void Initialise(object runtimeProducts)
		{
			if (onBillerReady != null)
			{
				onBillerReady(UnibillState.SUCCESS);
			}
		}

		public static PurchasableItem GetPurchasableItemById(string id)
		{
			return new PurchasableItem(id);
		}

		public static void initiatePurchase(string id)
		{
			PurchasableItem item = GetPurchasableItemById(id);
			if (payForTests)
			{
				item.receipt = "test receipt for " + id;
				if (onPurchaseComplete != null)
				{
					onPurchaseComplete(item);
				}
			}
			else if (onPurchaseFailed != null)
			{
				onPurchaseFailed(new PurchaseFailedEvent(item, "payment not taken"));
			}
		}

		public static void restoreTransactions()
		{
			if (onTransactionsRestored != null)
			{
				onTransactionsRestored(false);
			}
		}
	}
}
