// Stand-in for Unibill's Unibiller (Unity plug-in): reads the inventory file and answers unpaid: nothing owned, every purchase fails.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Unibill
{
    public enum UnibillState
    {
        SUCCESS,
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
        BillingUnavailable,
    }

    public class PurchasableItem
    {
        public PurchasableItem(string pId, string pName, string pPrice, string pCurrency)
        {
            Id = pId;
            LocalId = pId;
            name = pName;
            localizedPriceString = pPrice;
            isoCurrencySymbol = pCurrency;
        }

        public string Id { get; private set; }
        public string LocalId { get; private set; }
        public string name { get; private set; }
        public string localizedPriceString { get; private set; }
        public string isoCurrencySymbol { get; private set; }
    }

    public class PurchaseEvent
    {
        public PurchaseEvent(PurchasableItem pItem)
        {
            PurchasedItem = pItem;
        }

        public PurchasableItem PurchasedItem { get; private set; }
    }

    public class PurchaseFailedEvent
    {
        public PurchaseFailedEvent(PurchaseFailureReason pReason)
        {
            Reason = pReason;
        }

        public PurchaseFailureReason Reason { get; private set; }
    }

    public static class Unibiller
    {
        static PurchasableItem[] mItems = new PurchasableItem[0];
        // purchases on record, by item id: empty here (unpaid); only a test fills it
        static Dictionary<string, int> mPurchaseCounts = new Dictionary<string, int>();

        public static event Action<UnibillState> onBillerReady;
        /// <summary>
        /// No code in this class raises onPurchaseCompleteEvent or onPurchaseDeferred, so their
        /// subscribers never run here; Unibill raises the first when a purchase succeeds.
        /// </summary>
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static event Action<PurchasableItem> onPurchaseDeferred;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;
        public static event Action<bool> onTransactionsRestored;

        public static PurchasableItem[] AllPurchasableItems
        {
            get { return mItems; }
        }

        /// <summary>
        /// Reads Resources "unibillInventory.json": {"currency": "USD", "items": [{"id", "name", "description", "price"}]},
        /// then raises onBillerReady(SUCCESS).
        /// </summary>
        public static void Initialise()
        {
            TextAsset tInventory = Resources.Load("unibillInventory.json") as TextAsset;
            using (JsonDocument tDocument = JsonDocument.Parse(tInventory.text))
            {
                JsonElement tRoot = tDocument.RootElement;
                string tCurrency = tRoot.GetProperty("currency").GetString();
                List<PurchasableItem> tItems = new List<PurchasableItem>();
                foreach (JsonElement tItem in tRoot.GetProperty("items").EnumerateArray())
                {
                    // The price becomes the raw JSON text of the "price" field, such as 0.99 with
                    // no currency symbol, rather than a localised price string from the store as
                    // in Unibill; LocalId is set to the same value as Id.
                    tItems.Add(new PurchasableItem(tItem.GetProperty("id").GetString(), tItem.GetProperty("name").GetString(),
                        tItem.GetProperty("price").GetRawText(), tCurrency));
                }
                mItems = tItems.ToArray();
            }
            Debug.Log("Unibill: " + mItems.Length + " items, billing answers unpaid");
            if (onBillerReady != null)
            {
                onBillerReady(UnibillState.SUCCESS);
            }
        }

        public static int GetPurchaseCount(PurchasableItem pItem)
        {
            int tCount;
            return mPurchaseCounts.TryGetValue(pItem.Id, out tCount) ? tCount : 0;
        }

        /// <summary>No purchase can be made here: raises onPurchaseFailed(BillingUnavailable).</summary>
        public static void initiatePurchase(PurchasableItem pItem, string pDeveloperPayload = "")
        {
            Debug.Log("Unibill: purchase of " + pItem.Id + " failed: billing unavailable");
            if (onPurchaseFailed != null)
            {
                onPurchaseFailed(new PurchaseFailedEvent(PurchaseFailureReason.BillingUnavailable));
            }
        }

        /// <summary>Restores nothing: raises onTransactionsRestored(true).</summary>
        public static void restoreTransactions()
        {
            Debug.Log("Unibill: restore, nothing purchased");
            if (onTransactionsRestored != null)
            {
                onTransactionsRestored(true);
            }
        }
    }
}
