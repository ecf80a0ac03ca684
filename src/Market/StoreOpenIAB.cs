/*
 * Connects the store's products to the OpenIAB billing plugin. Start registers each real-money
 * product's IAP id as a Google Play SKU and then initializes billing with the market key. It reads
 * Store.Current, which must already be assigned and filled with products by then. Successful
 * purchases are consumed right away so they can be bought again, and the billing service is
 * unbound on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

using OnePF;

namespace Market
{
    public class StoreOpenIAB : MonoBehaviour
    {
        [SerializeField]
        protected string m_marketKey;

        public virtual string MarketKey
        {
            get{return m_marketKey;}
            set{m_marketKey=value;}
        }
        private void OnEnable()
        {
            // These subscriptions are paired with removals in OnDisable, so a disabled component
            // receives no purchase events.
            OpenIABEventManager.purchaseSucceededEvent += IAP_PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent += IAP_PurchaseFailed;
        }
        private void OnDisable()
        {
            OpenIABEventManager.purchaseSucceededEvent -= IAP_PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= IAP_PurchaseFailed;
        }
        private void Start()
        {
            foreach (Product product in Store.Current.Products)
            {
                if (product.IsIAP())
                {
                    // The IAP id serves as both the store-independent SKU and the Google Play
                    // product id.
                    OpenIAB.mapSku(product.IdIAP, OpenIAB_Android.STORE_GOOGLE, product.IdIAP);
                }
            }
            // Define the options object
            Options opt = new Options();
            opt.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
            opt.checkInventory = false;
            opt.storeKeys = new Dictionary<string, string>();
            opt.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, MarketKey);
            OpenIAB.init(opt);
        }
        protected virtual void OnDestroy()
        {
            OpenIAB.unbindService();
        }
        protected virtual void IAP_PurchaseSucceded(Purchase obj)
        {
            OpenIAB.consumeProduct(obj);
        }
        protected virtual void IAP_PurchaseFailed(int codError, string error)
        {
        }
        protected virtual void QueryInventorySucceded(Inventory obj)
        {
            List<OnePF.Purchase> purchases = obj.GetAllPurchases();
            foreach (OnePF.Purchase pur in purchases)
            {
                OpenIAB.consumeProduct(pur);
            }
        }
    }
}
