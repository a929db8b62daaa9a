/*
 * Supplies four connection strings, named Master, CRM, Rebates and Sync.
 */
namespace Shared.Sql
{
    public interface IConnectionStrings
    {
        string MasterConnectionString { get; }
        string CRMConnectionString { get; }
        string RebatesConnectionString { get; }
        string SyncConnectionString { get; }
    }
}
