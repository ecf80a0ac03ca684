/*
 * Subclass of TransactionOpenIAB fixed at quantity 1; its success override forwards straight to
 * the base handler.
 */
using OnePF;

namespace Market
{
    public class TransactionRemoveAdsOpenIAB : TransactionOpenIAB
    {
        public TransactionRemoveAdsOpenIAB(Product Product, bool buyOnce) : base(Product, 1, buyOnce)
        {
        }

        protected override void PurchaseSucceded(Purchase obj)
        {
            base.PurchaseSucceded(obj);
        }
    }
}
