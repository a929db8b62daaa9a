/*
 * Describes an organisation: its OrganisationID, an IsCloud flag, and its subdomain, both as a
 * Maybe and as a plain value. It also gives the database host, plus a connection string and a
 * database name for each of the master, CRM, rebates and sync databases.
 */
using CSharpFunctionalExtensions;
using Dorlavex.Identity;

namespace Shared.Models
{
    public interface IOrganisation
    {
        OrganisationID ID { get; }
        bool IsCloud { get; }
        Maybe<Subdomain> Subdomain { get; }
        Subdomain Subdomain_ { get; }
        string DatabaseHost { get; }
        string MasterConnectionString { get; }
        string MasterDatabase { get; }
        string CRMConnectionString { get; }
        string CRMDatabase { get; }
        string RebatesConnectionString { get; }
        string RebatesDatabase { get; }
        string SyncConnectionString { get; }
        string SyncDatabase { get; }
    }
}
