/*
 * Purchase of one or more packs with in-game currency, charged per pack. Each pass of the loop
 * checks Price against the balance, gives one pack, gives every pack item and then takes Price.
 * Each item is looked up first as a product and otherwise as a currency by id. A failed pass does
 * not stop the loop; one event is raised at the end, and it is Success only when every pass
 * succeeded.
 */
using System.Linq;

namespace Market
{
    public class TransactionVirtualPack  : ITransaction
    {
        private float          m_price;
        private int            m_quantity;
        private ProductPack    m_Product;
        private Currency       m_currency;
        private bool           m_buyOnce;

        public event Market.TransactionHandler Success;
        public event Market.TransactionHandler Fail;
		
		public TransactionVirtualPack(float price, int quantity, ProductPack Product, Currency currency, bool buyOnce)
		{
			m_price = price;
			m_currency = currency;
			m_quantity = quantity;
			m_Product = Product;
            m_buyOnce = buyOnce;
		}
		
		public float Price { get { return m_price; } set { m_price = value; } }
		/// <summary>
		/// The setter truncates to an integer, so 2.7 becomes 2 packs.
		/// </summary>
		public float Quantity { get { return m_quantity; } set { m_quantity = (int)value; } }
		/// <summary>
		/// Assigning a product that is not a ProductPack throws an invalid cast exception.
		/// </summary>
		public Product Product { get { return m_Product; } set { m_Product = (ProductPack)value; } }
		public Currency Exchange { get { return m_currency; } set { m_currency = value; } }
        public bool BuyOnce { get { return m_buyOnce; } set { m_buyOnce = value;} }

        public void Excecute()
		{
            if(BuyOnce && this.Product.IsBought())
            {
                if(Fail != null) Fail(this); 
                return;
            }

			bool trans = true;
            // With a quantity of 0 the loop is skipped, nothing is charged and Success is raised.
            for(int q = 0 ; q < m_quantity; ++q)
            {
                // check if the user has enough currency
                if(Store.Current.Enough(Exchange, Price))
                {
                    // Give the product quantity
                    if(Store.Current.Give(this.Product, 1))
                    {
                        // Buy the items inside the pack
                        foreach(PackItem item in m_Product.Items )
                        {
                            Product p = Store.Current.FindProduct(item.item);
                            if( p != null )
                            {
                                Store.Current.Give(p, item.quantity);
                            }
                            else
                            {
                                Currency c = Store.Current.FindCurrency(item.item);
                                // Item ids that match neither a product nor a currency are skipped
                                // without affecting the result.
                                if( c != null)
                                {
                                    Store.Current.Give(c, item.quantity);
                                }
                            }
                        }

                        // Take the Price from the Currency
                        if(Store.Current.Take(Exchange, Price ))
                        {
                            //success
                        }
                        else
                        {
						    //fail
                            trans = false;
                        }
                    }
                    else
                    {
                        //fail
                        trans = false;
                    }
                }
                else
                {
				    //fail
                    trans = false;
                }
			}

            // Example: with a quantity of 3 at price 100 and a balance that covers only two packs,
            // two packs are delivered and paid for, the third balance check fails, and Fail is
            // raised.
            if(trans)
            {
                //success
                if(Success != null) Success(this);
            }
            else
            {
                if(Fail != null) Fail(this);
            }
		}
    }
}
