// Stand-in for the in-app store and its billing service. Billing answers unpaid: a purchase is
// started and cancelled and gives nothing; only a test's own call of a StoreEvents event is paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class PurchaseWithMarket
    {
        public PurchaseWithMarket(string productId, double price)
        {
        }
    }

    public class PurchasableVirtualItem
    {
        public readonly string ItemId;

        protected PurchasableVirtualItem(string itemId)
        {
            ItemId = itemId;
        }
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string itemId) : base(itemId)
        {
        }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(itemId)
        {
        }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(itemId)
        {
        }
    }

    public class EquippableVG
    {
    }

    public class UpgradeVG
    {
    }

    public class VirtualCurrency
    {
    }

    public class VirtualCurrencyPack
    {
    }

    public class VirtualCategory
    {
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnMarketRefund;
        public static Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static Action<EquippableVG> OnGoodEquipped;
        public static Action<EquippableVG> OnGoodUnEquipped;
        public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static Action OnBillingSupported;
        public static Action OnBillingNotSupported;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action OnRestoreTransactionsStarted;
        public static Action<bool> OnRestoreTransactionsFinished;
        public static Action OnSoomlaStoreInitialized;
        public static Action<int> OnUnexpectedStoreError;
        public static Action OnIabServiceStarted;
        public static Action OnIabServiceStopped;
    }

    public static class SoomlaStore
    {
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInventory.goods = storeAssets.GetGoods().ToDictionary(g => g.ItemId);
            StoreEvents.OnSoomlaStoreInitialized?.Invoke();
        }
    }

    public static class StoreInventory
    {
        internal static Dictionary<string, VirtualGood> goods;
        static Dictionary<string, int> balances = new Dictionary<string, int>();

        internal static void Reset()
        {
            goods = null;
            balances.Clear();
            foreach (var field in typeof(StoreEvents).GetFields())
            {
                field.SetValue(null, null);
            }
        }

        public static int GetItemBalance(string itemId)
        {
            return balances.TryGetValue(itemId, out int balance) ? balance : 0;
        }

        public static void GiveItem(string itemId, int amount)
        {
            balances[itemId] = GetItemBalance(itemId) + amount;
        }

        public static void TakeItem(string itemId, int amount)
        {
            balances[itemId] = Math.Max(GetItemBalance(itemId) - amount, 0);
        }

        /// <summary>
        /// Every purchase raises started and then cancelled within this call, and never
        /// OnMarketPurchase or a balance change. The real store hands the purchase to the market's
        /// billing flow, which can complete it.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            VirtualGood item = goods[itemId];
            StoreEvents.OnMarketPurchaseStarted?.Invoke(item);
            Debug.Log("billing: " + itemId + " not paid");
            StoreEvents.OnMarketPurchaseCancelled?.Invoke(item);
        }
    }
}
