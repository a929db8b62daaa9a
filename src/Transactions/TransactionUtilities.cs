using System.Transactions;

namespace Shared.Transactions
{
    public class TransactionUtilities
    {
        /// <summary>
        /// Opens a transaction scope with IsolationLevel.ReadCommitted and a timeout of Transaction.Maximum.
        /// </summary>
        public static TransactionScope WithDefaultTransactionScope()
        {
            var transactionOptions = new TransactionOptions
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout
            };

            return new TransactionScope(TransactionScopeOption.Required, transactionOptions);
        }
    }
}
