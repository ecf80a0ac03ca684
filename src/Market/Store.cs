/*
 * Acts as the in-memory market: it holds the product and currency lists, changes stock and
 * equipped state, and runs purchases while notifying registered IStoreListener objects. A purchase
 * goes through Buy, which hooks the transaction's Success and Fail events to TransactionCompleted
 * and TransactionRejected, tells listeners the purchase has begun and then executes it. The
 * outcome handlers then tell listeners the result, followed by the end. Awake must run before any
 * list is used, since it creates the lists, and a subclass must assign Current for any code that
 * reaches the store statically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Market
{
    public class Store : MonoBehaviour
    {
        /// <summary>
        /// Set only through Current; this class never assigns it.
        /// </summary>
        private static Store g_current;

        protected List<Product> m_products = null;
        protected List<Currency> m_currencies = null;
        protected List<IStoreListener> m_listeners = null;
        private bool m_initialized = false;

		public static Store Current
		{
			get{return g_current;}
			set{g_current = value;}
		}
		public virtual List<Product> Products
		{
			get{return m_products;}
		}
		public virtual List<Currency> Currencies
		{
			get{return m_currencies;}
		}
		public virtual bool Initialized
		{
			get{ return m_initialized; }
		}
        protected virtual void Awake()
        {
            // The flag stops a second Awake call from replacing lists that already hold items.
            if (!m_initialized)
            {
                m_products = new List<Product>();
                m_currencies = new List<Currency>();
                m_listeners = new List<IStoreListener>();
                m_initialized = true;
            }
        }
        protected virtual void OnEnabled()
        {

        }
        protected virtual void OnDisabled()
        {

        }
        protected virtual void Start()
        {
            
        }
        protected virtual void OnDestroy()
        {
            
        }
        public virtual bool AddListener(IStoreListener listener)
        {
            if (listener == null) return false;
            // The same listener can be added twice, and it is then notified twice for each event.
            m_listeners.Add(listener);
            return true;
        }
        public virtual bool RemoveListener(IStoreListener listener)
        {
            if (listener == null) return false;
            return m_listeners.Remove(listener);
        }
        public virtual bool AddCurrency(Currency c)
        {
            if (c == null) return false;
			Currencies.Add(c);
            return true;
        }
        public virtual bool AddCurrency(IEnumerable<Currency> collection)
        {
            if (collection == null) return false;
            foreach (Currency c in collection)
            {
                // Null entries are rejected by the single-item overload, so the result is true for
                // any non-null collection.
                AddCurrency(c);
            }
            return true;
        }
        public virtual bool AddProduct(Product p)
        {
            if (p == null) return false;
			Products.Add(p);
            return true;
        }
        public virtual bool AddProduct(IEnumerable<Product> collection)
        {
            if (collection == null) return false;
            foreach (Product p in collection)
            {
                AddProduct(p);
            }
            return true;
        }
        public virtual bool RemoveProduct(Product p)
        {
            if (p == null) return false;
            return Products.Remove(p);
        }
        public virtual Product FindProduct(string id)
        {
            // Matches by Id using string equality and returns the first hit, so when ids are
            // duplicated, the later products are never found.
            foreach (Product p in m_products)
            {
                if (p.Id == id)
                {
                    return p;
                }
            }
            return null;
        }
        public virtual T FindProduct<T>(string id) where T : Product
        {
            Product product = FindProduct(id);
            // A product of another type gives null rather than an exception, the same result as an
            // unknown id.
            if (product is T) return (T)product;
            return null;
        }
        public virtual bool Buy(ITransaction transaction)
        {
            if (transaction == null)
                return false;
            // The store's handlers are attached before Excecute runs, so an outcome raised from
            // inside Excecute still reaches the listeners, and TransactionBegin always arrives
            // before either outcome.
            transaction.Success+=TransactionCompleted;
            transaction.Fail+=TransactionRejected;

            foreach (IStoreListener listener in m_listeners)
            {
                listener.TransactionBegin(transaction);
            }

            transaction.Excecute();
            return true;
        }
        public virtual bool Give(Currency c, float quantity)
        {
            if (c == null) return false;
            // Unlike the product overload, this accepts any quantity, including zero, and notifies
            // no listener.
            c.Stock += quantity;
            return true;
        }
        public virtual bool Give(string id, float quantity)
        {
            Product p = FindProduct(id);
            // Products are searched first, so an id shared by a product and a currency changes
            // only the product.
            if (p != null) return Give(p, quantity);
            Currency c = FindCurrency(id);
            if (c != null) return Give(c, quantity);
            return false;
        }
        public virtual bool Give(Product product, float quantity)
        {
            if (product == null) return false;
            if (quantity == 0.0f) return false;

            product.Quantity += quantity;
            foreach (IStoreListener listener in m_listeners)
            {
                listener.StockIncrease(product, quantity);
            }
            return true;
        }
        public virtual bool Take(Product product, float quantity)
        {
            if (product == null) return false;
            if (quantity == 0.0f) return false;
            // Stock cannot drop below zero here: with Quantity 3, taking 5 returns false and
            // leaves 3, while taking 3 leaves 0.
            if (product.Quantity < quantity) return false;
            product.Quantity -= quantity;
            foreach (IStoreListener listener in m_listeners)
            {
                listener.StockDecrease(product, quantity);
            }
            // When stock runs out, an equipped product is unequipped after listeners hear of the
            // decrease, so they receive StockDecrease and then ProductUnequipped.
            if (product.Quantity <= 0 && product.Equipped)
            {
                Unequip(product);
            }
            return true;
        }
        public virtual bool Take(Currency exchange, float quantity)
        {
            if (exchange == null) return false;
            // Enough allows an exact spend: with stock 10, taking 10 succeeds and leaves 0, while
            // taking 11 fails and leaves the stock unchanged.
            if (Enough(exchange, quantity))
            {
                exchange.Stock -= quantity;
                return true;
            }
            return false;
        }
        public virtual bool Enough(Currency exchange, float quantity)
        {
            if (exchange == null) return false;
            if (exchange.Stock < quantity) return false;
            return true;
        }
        public virtual bool IsEquipped(Product t)
        {
            if (t == null) return false;
            // A product with no stock reports as not equipped even when its flag is still set.
            if (t.Quantity <= 0) return false;
            return t.Equipped;
        }
        public virtual bool Equip(Product t)
        {
            if (t == null) return false;
            if (t.Quantity <= 0) return false;
            t.Equipped = true;
            foreach (IStoreListener listener in m_listeners)
            {
                listener.ProductEquipped(t);
            }
            return true;
        }
        public virtual bool Unequip(Product t)
        {
            if (t == null) return false;
            if (!t.Equipped) return false;
            t.Equipped = false;
            foreach (IStoreListener listener in m_listeners)
            {
                listener.ProductUnequipped(t);
            }
            return true;
        }
        public virtual Currency FindCurrency(string id)
        {
            foreach (Currency c in m_currencies)
            {
                if (c.Id == id)
                {
                    return c;
                }
            }
            return null;
        }
        protected virtual void TransactionCompleted(ITransaction transaction)
        {
            foreach (IStoreListener listener in m_listeners)
            {
                listener.TransactionSuccess(transaction);
                listener.TransactionEnd(transaction);
            }
        }
        protected virtual void TransactionRejected(ITransaction transaction)
        {
            foreach (IStoreListener listener in m_listeners)
            {
                listener.TransactionFail(transaction);
                listener.TransactionEnd(transaction);
            }
        }
    }
}
