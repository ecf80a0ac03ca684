/*
 * Transaction that hands out a product quantity for free. Price is always 0 and Exchange always
 * null, and writes to them are ignored. Excecute fails at once for an already-bought BuyOnce
 * product; otherwise it raises Success or Fail depending on whether Store.Current.Give accepts the
 * quantity.
 */
namespace Market
{
    /// <summary>
    /// A transaction that only owns to give stock
    /// </summary>
    public class TransactionGift : ITransaction
    {
        private float       m_quantity;
        private Product     m_Product;
        private bool        m_buyOnce;
        
        public event Market.TransactionHandler Success;
        public event Market.TransactionHandler Fail;

		public TransactionGift(float quantity, Product Product, bool buyOnce)
		{
            m_quantity = quantity;
            m_Product = Product;
            m_buyOnce = buyOnce;
		}
		
		public float Price { get { return 0; } set {} }
		public float Quantity { get { return m_quantity; } set { m_quantity = value; } }
		public Product Product { get { return m_Product; } set { m_Product = value; } }
		public Currency Exchange { get { return null; } set {} }
        public bool BuyOnce { get { return m_buyOnce; } set { m_buyOnce = value;} }
        public void Excecute()
		{
            // The BuyOnce check comes first, so a repeat gift of a one-time product never reaches
            // Give.
            if(BuyOnce && this.Product.IsBought())
            {
                if(Fail != null) Fail(this); 
                return;
            }

            // Only give Quantity to the product
            if(Store.Current.Give(this.Product, Quantity) )
            {
                if(Success != null) Success(this); 
            }
            else if(Fail != null) Fail(this);
		}
	}
}
