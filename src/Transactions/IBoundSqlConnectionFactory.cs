/*
 * Creates wrapped database connections through a factory interface.
 */
using Shared.Sql.Connection;

namespace Shared.Transactions
{
    public interface IBoundSqlConnectionFactory
    {
        IWrappedDBConnection CreateSqlConnection();
    }
}
