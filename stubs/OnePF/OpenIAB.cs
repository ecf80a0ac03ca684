// Stand-in for the OpenIAB billing library (namespace OnePF), a store's in-app billing service,
// which is not rebuilt here. Nothing is ever paid: purchaseProduct answers with
// purchaseFailedEvent. Only a test's own call to OpenIABEventManager.Pay raises
// purchaseSucceededEvent; nothing in the game, the example or a setting calls it.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public class Options
    {
        public OptionsVerifyMode verifyMode;
        public bool checkInventory;
        public Dictionary<string, string> storeKeys;
    }

    public class Purchase
    {
        public string Sku;
    }

    public class Inventory
    {
        private readonly List<Purchase> _purchases = new List<Purchase>();

        public List<Purchase> GetAllPurchases()
        {
            return new List<Purchase>(_purchases);
        }

        internal void Add(Purchase purchase)
        {
            _purchases.Add(purchase);
        }

        internal void Remove(Purchase purchase)
        {
            _purchases.Remove(purchase);
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB
    {
        // What has been bought and not yet consumed.
        public static readonly Inventory inventory = new Inventory();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
        }

        public static void unbindService()
        {
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            OpenIABEventManager.Fail(6, "Billing is not available: " + sku + " was not paid");
        }

        public static void consumeProduct(Purchase purchase)
        {
            inventory.Remove(purchase);
        }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<string> billingNotSupportedEvent;

        internal static void Fail(int code, string message)
        {
            if (purchaseFailedEvent != null)
            {
                purchaseFailedEvent(code, message);
            }
        }

        // For tests only: the payment a real store would confirm.
        public static void Pay(string sku)
        {
            Purchase purchase = new Purchase { Sku = sku };
            OpenIAB.inventory.Add(purchase);
            if (purchaseSucceededEvent != null)
            {
                purchaseSucceededEvent(purchase);
            }
        }
    }
}
