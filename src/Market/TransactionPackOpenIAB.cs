/*
 * Real-money purchase of a pack through OpenIAB. The constructor copies the pack's item
 * transactions and subscribes to the static OpenIAB purchase events. Excecute only asks OpenIAB to
 * buy the product's IAP id, and the outcome arrives later in one of the three handlers. On a
 * matching success the pack product is given, every item transaction is executed and Success is
 * raised; a purchase failure or missing billing raises Fail. Each handler that completes removes
 * all three subscriptions, so an instance settles one purchase.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using OnePF;

namespace Market
{
    public class TransactionPackOpenIAB : ITransaction
    {
        protected Product           m_Product;      
        protected ITransaction[]    m_items;
        private bool                m_buyOnce;

        public event Market.TransactionHandler Success;
        public event Market.TransactionHandler Fail;

		public TransactionPackOpenIAB(Product Product, System.Collections.Generic.IEnumerable<ITransaction> items, bool buyOnce)
		{
			m_Product = Product;
            m_buyOnce = buyOnce;

            // Convert the enumerable to an array
            int i = 0;
            // Two passes over items, counting then copying, so the sequence has to yield the same
            // transactions both times.
            System.Collections.Generic.IEnumerator<ITransaction> it = items.GetEnumerator();
            while(it.MoveNext())
            {
                i++;
            }
            m_items = new ITransaction[i];
            i = 0;
            foreach( ITransaction item in items )
            {
                m_items[i++] = item;
            }
            
            // Subscribe to the OpenIAB events
            OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent += BillingNotSupported;
		}
        
        public float Price { get { return 0; } set {} }
        /// <summary>
        /// Quantity is fixed at 1, which is the amount of the pack product given on success.
        /// </summary>
        public float Quantity { get { return 1; } set {} }
        public Product Product { get { return m_Product; } set { m_Product = value; } }
        public ITransaction[] Items { get { return m_items; } }
        public Currency Exchange { get { return null; } set {} }
        public bool BuyOnce { get { return m_buyOnce; } set { m_buyOnce = value;} }

        // Make the purchase
        public virtual void Excecute()
		{
            // Check Buy Once
			if( BuyOnce && this.Product.IsBought() )
			{
				if(Fail != null) Fail(this);
				return;
			}

            // Send OpenIAB for booking the product
            if( this.Product.IsIAP() )
            {
                OpenIAB.purchaseProduct(this.Product.IdIAP, string.Empty);
            }
		}

        // Transaction listeners
        protected virtual void PurchaseSucceded(Purchase obj)
        {
            // Only react to the purchase of this pack's product
            if( obj == null || obj.Sku != this.Product.IdIAP )
                return;

            // Items are executed only after the pack product itself has been given. Their own
            // Success or Fail events are not listened to here.
            if( Store.Current.Give(this.Product, Quantity))
            {
                // Give the items of the pack
                foreach( ITransaction item in m_items )
                {
                    item.Excecute();
                }
                
                // Send event
                if(Success != null) 
                    Success(this); 
            }
            // This point is reached only for this pack's SKU, so purchases of other products leave
            // the listeners in place while this one is still pending.
            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
        protected virtual void PurchaseFailed(int codError, string obj)
        {
            if(Fail != null) 
                Fail(this); 
            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
        protected virtual void BillingNotSupported(string obj)
        {
            if(Fail != null) 
                Fail(this); 
            OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceded;
            OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
            OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupported;
        }
	}
}
