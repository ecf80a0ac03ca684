/*
 * Purchase of a product with in-game currency, where the cost is Price times Quantity in the
 * Exchange currency. Excecute checks the balance, gives the product, then takes the cost, and
 * raises exactly one of Success or Fail.
 */
namespace Market
{
	public class TransactionVirtual : ITransaction
	{
		private float           m_price;
		private float           m_quantity;
		private Product         m_Product;
		private Currency        m_currency;
        private bool            m_buyOnce;

        public event Market.TransactionHandler Success;
        public event Market.TransactionHandler Fail;
		
		/// <summary>
		/// Constructor for a single Product transaction
		/// </summary>
		/// <param name="price">Cost to be payed (By the player) on exchange in Currency quantity</param>
		/// <param name="quantity">Product quantity to be traded</param>
		/// <param name="Product">Virtual product for exchange</param>
		/// <param name="currency">Currency used for the exchange</param>
		/// <param name="buyOnce">Whether the product can only be bought once</param>
		public TransactionVirtual(float price, float quantity, Product Product, Currency currency, bool buyOnce)
		{
			m_price = price;
			m_currency = currency;
			m_quantity = quantity;
			m_Product = Product;
            m_buyOnce = buyOnce;
		}
		
		public float Price { get { return m_price; } set { m_price = value; } }
		public float Quantity { get { return m_quantity; } set { m_quantity = value; } }
		public Product Product { get { return m_Product; } set { m_Product = value; } }
		public Currency Exchange { get { return m_currency; } set { m_currency = value; } }
        public bool BuyOnce { get { return m_buyOnce; } set { m_buyOnce = value;} }

		public void Excecute()
		{
            // One-time products that are already bought fail before any balance check.
            if(BuyOnce && this.Product.IsBought())
            {
                if(Fail != null) Fail(this); 
                return;
            }

			bool trans = false;
			
			// check if the user has enough currency
			if(Store.Current.Enough(Exchange, Price * Quantity))
			{
                // Give the product quantity
				if(Store.Current.Give(this.Product, Quantity))
				{
                    // Take the Price from the Currency
					if(Store.Current.Take(Exchange, Price * Quantity))
                    {
                        //success
                        if(Success != null) Success(this);
						trans = true;
					}
				}
			}
			// trans stays false if any of the three store calls returns false, so a single Fail
			// covers every failed step.
			if(!trans)
			{
				//fail
                if(Fail != null) Fail(this); 
			}
		}
	}
}
