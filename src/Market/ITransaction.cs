/*
 * Shared contract for purchases and gifts: Excecute runs one and reports the outcome through the
 * Success or Fail event, passing the transaction itself.
 */
namespace Market
{
    public delegate void TransactionHandler( ITransaction transaction);
	public interface ITransaction
	{
        event TransactionHandler Success;
        event TransactionHandler Fail;


        float Price {get; set;}
		float Quantity {get; set;}
		Product Product {get; set;}
		Currency Exchange {get; set;}
        bool BuyOnce {get; set;}
        void Excecute();
	}
}
