// Stand-in for the app store's billing service (the device store that sells the in-app products).
// It lists the products the game registers, each with a price, and answers every purchase UNPAID.
// Only a test's own call to SetPaidForTests(true) makes it answer paid; nothing else sets it.
// Answers come back through Poll, so the game sees them on a later frame, as from the real store.
using System.Collections.Generic;
using System.Globalization;

namespace StoreBilling
{
	public enum BillingEventType { Connected, Purchased, PurchaseFailed }

	public class BillingEvent
	{
		public BillingEventType Type;
		public string ProductId;
	}

	public class StoreProduct
	{
		public string Id;
		public string Price;
	}

	public static class BillingService
	{
		static readonly Dictionary<string, StoreProduct> sCatalog = new Dictionary<string, StoreProduct>();
		static readonly Queue<BillingEvent> sEvents = new Queue<BillingEvent>();
		static bool sReady;
		static bool sPaid;

		// every purchase asked for since the last Connect, in order (product ids)
		public static readonly List<string> Purchases = new List<string>();

		/// Registers the products; a new connection replaces the old catalogue. Ready after the next Poll.
		public static void Connect(IEnumerable<string> productIds)
		{
			sCatalog.Clear();
			sEvents.Clear();
			Purchases.Clear();
			sReady = false;
			foreach (string id in productIds)
			{
				// each product gets its own price: 1,200 plus 1,100 per product registered before it
				int won = 1200 + 1100 * sCatalog.Count;
				sCatalog[id] = new StoreProduct { Id = id, Price = string.Format(CultureInfo.InvariantCulture, "\u20A9{0:#,##0}", won) };
			}
			sEvents.Enqueue(new BillingEvent { Type = BillingEventType.Connected });
		}

		/// The registered product, or null before the connection is ready or for an unknown id.
		public static StoreProduct GetProduct(string productId)
		{
			StoreProduct product;
			if (!sReady || productId == null || !sCatalog.TryGetValue(productId, out product))
			{
				return null;
			}
			return product;
		}

		/// Starts a purchase; its answer comes from Poll. Unpaid unless a test switched it to paid.
		public static void Purchase(string productId)
		{
			Purchases.Add(productId);
			bool paid = sPaid && GetProduct(productId) != null;
			sEvents.Enqueue(new BillingEvent { Type = paid ? BillingEventType.Purchased : BillingEventType.PurchaseFailed, ProductId = productId });
		}

		/// The next answer, or null when there is none.
		public static BillingEvent Poll()
		{
			if (sEvents.Count == 0)
			{
				return null;
			}
			BillingEvent e = sEvents.Dequeue();
			if (e.Type == BillingEventType.Connected)
			{
				sReady = true;
			}
			return e;
		}

		/// Test-only switch: true makes purchases of registered products answer paid.
		public static void SetPaidForTests(bool paid)
		{
			sPaid = paid;
		}
	}
}
