/*
 * Callback contract for store activity: a transaction's start, end, success and failure, products
 * being equipped or unequipped, and stock changes reported per product as a float quantity.
 */
namespace Market
{
    public interface IStoreListener
    {
            void TransactionBegin(ITransaction transaction);
            void TransactionEnd(ITransaction transaction);
            void TransactionSuccess(ITransaction transaction);
            void TransactionFail(ITransaction transaction);
            void ProductEquipped(Product product);
            void ProductUnequipped(Product product);
            void StockIncrease(Product product, float quantity);
            void StockDecrease(Product product, float quantity);
    }
}
