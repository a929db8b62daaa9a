/*
 * Checks the isolation level of the default transaction scope and the length limit on
 * IndependentSynchronisation resource names.
 */
using System;
using System.Transactions;
using Shared.Transactions;
using Xunit;

namespace Shared.Tests.Transactions
{
    public class TransactionTests
    {
        [Fact]
        public void DefaultScopeIsReadCommitted()
        {
            using var scope = TransactionUtilities.WithDefaultTransactionScope();

            Assert.Equal(IsolationLevel.ReadCommitted, Transaction.Current.IsolationLevel);
        }

        [Fact]
        public void LongResourceNamesAreRejected()
        {
            // 255 characters is accepted and 256 rejected, so 255 is the longest allowed name.
            new IndependentSynchronisation(null, new string('r', 255)).Dispose();
            Assert.Throws<ArgumentException>(() => new IndependentSynchronisation(null, new string('r', 256)));
        }
    }
}
