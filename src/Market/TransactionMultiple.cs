/*
 * Composite transaction that runs a list of child transactions and reports for the group as a
 * whole. The children are copied into an array, then each one is hooked and executed in order.
 * Success fires once the count of child successes reaches the array length, while Fail fires once
 * for each child that fails. Its own Price, Quantity, Product, Exchange and BuyOnce are fixed
 * values whose setters do nothing.
 */
using System.Collections;
using System;

namespace Market
{
    public class TransactionMultiple : ITransaction
    {
        private ITransaction[]  m_transactions;
        private int             m_successN;

        public event Market.TransactionHandler Success;
        public event Market.TransactionHandler Fail;

        public TransactionMultiple(System.Collections.Generic.IEnumerable<ITransaction> transactions)
        {
            m_successN = 0;
            SetTransactions(transactions);
        }

        public float Price { get { return 0; } set {} }
        public float Quantity { get { return 0; } set {} }
        public Product Product { get { return null; } set {} }
        public Currency Exchange { get { return null; } set {} }
        public bool BuyOnce { get { return false; } set {} }
        public ITransaction[] Transactions { get { return m_transactions; } set { SetTransactions(value); } }

        protected void SetTransactions(System.Collections.Generic.IEnumerable<ITransaction> transactions)
        {
            // Convert IEnumerable<ITransaction> into an array
            int i = 0;
            // The sequence is walked twice, once to count and once to fill, so it must yield the
            // same items both times.
            System.Collections.Generic.IEnumerator<ITransaction> it = transactions.GetEnumerator();
            while(it.MoveNext())
            {
                i++;
            }
            m_transactions = new ITransaction[i];
            i = 0;
            foreach( ITransaction t in transactions )
            {
                m_transactions[i++] = t;
            }
        }

        public void Excecute()
        {
            foreach( ITransaction t in m_transactions )
            {
                // Add event listeners
                t.Success += TransactionSuccess;
                t.Fail += TransactionFail;

                // Execute transaction
                t.Excecute();
            }
        }
        private void TransactionFail(ITransaction transaction)
        {
            if(Fail != null) Fail(this); 
        }
        private void TransactionSuccess(ITransaction transaction)
        {
            m_successN++;
            // With three children, the third success brings the count to 3 and raises Success.
            // With an empty list, Excecute runs nothing and no event fires.
            if(m_successN >= m_transactions.Length)
            {
                if(Success != null) Success(this); 
            }
        }
    }
}
