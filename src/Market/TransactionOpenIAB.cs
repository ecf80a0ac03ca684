/*
 * Runs a real-money purchase of one product through OpenIAB. The constructor subscribes to the
 * plugin's global success, failure and billing-unsupported events, and Excecute starts the
 * purchase. Whichever event arrives first raises Success or Fail and removes all three
 * subscriptions, so the transaction answers only one outcome. On success, the bought quantity is
 * added through Store.Current.Give.
 */
using UnityEngine;

using OnePF;

namespace Market
{
    public class TransactionOpenIAB : ITransaction
    {
        protected float m_quantity;
        protected Product m_Product;
        private bool m_buyOnce;

        public TransactionOpenIAB(Product Product,float quantity,bool buyOnce)
        {
            m_Product = Product;
            m_buyOnce = buyOnce;
            m_quantity = quantity;
            OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent += BillingNotSupported;
        }

        public event TransactionHandler Success;
        public event TransactionHandler Fail;

		public float Price
		{
			// Price is always 0 and Exchange is always null, because payment happens outside the
			// in-game currencies; assignments to either are ignored.
			get{return 0; }
			set{}
		}
		public float Quantity
		{
			get{return m_quantity;}
			set{m_quantity = value;}
		}
		public Product Product
		{
			get{return m_Product;}
			set{m_Product = value;}
		}
		public Currency Exchange
		{
			get{return null;}
			set{}
		}
        public bool BuyOnce
        {
            get { return m_buyOnce; }
            set { m_buyOnce = value; }
        }

		public virtual void Excecute ()
		{
            // With BuyOnce set, a product already in stock fails at once without contacting
            // billing. A product with an empty IAP id starts no purchase and raises neither event.
            if (BuyOnce && Product.IsBought())
            {
                if (Fail!= null)
                    Fail(this);
                return;
            }
            if (Product.IsIAP())
            {
                OpenIAB.purchaseProduct(Product.IdIAP, string.Empty);
            }
		}
        protected virtual void PurchaseSucceded(Purchase obj)
        {
            // Success is raised only when Give accepts the change. A Quantity of 0 makes Give
            // return false, so neither Success nor Fail is raised.
            if (Store.Current.Give(Product, Quantity))
            {
                if (Success != null)
                    Success(this);
            }
            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
        protected virtual void PurchaseFailed(int codError, string obj)
        {
            if (Fail != null)
                Fail(this);

            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
        protected virtual void BillingNotSupported(string obj)
        {
            if (Fail != null)
                Fail(this);

            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
    }
}
