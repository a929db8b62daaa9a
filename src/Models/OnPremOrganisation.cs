/*
 * Holds an on-premise organisation's ID and four connection strings, each passed through
 * Sql.AlterConnectionString at construction, with database names and host parsed on each read. It
 * matches the cloud type except that it has no subdomain and IsCloud is false.
 */
using CSharpFunctionalExtensions;
using Dorlavex.Identity;
using Shared.App.Session;
using Shared.Sql;
using System.Data.SqlClient;

namespace Shared.Models
{
	public class OnPremOrganisation : IOrganisation
	{
		/// <summary>
		/// Takes the provider's current organisation ID; no ID is checked here, so
		/// OrganisationID.NONE is accepted.
		/// </summary>
		public OnPremOrganisation(IOrganisationProvider provider, IConnectionStrings connectionStrings)
			: this(provider.Organisation.ID, connectionStrings) { }

		public OnPremOrganisation(OrganisationID id, IConnectionStrings connectionStrings)
		{
			ID = id;

			MasterConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.MasterConnectionString);
			CRMConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.CRMConnectionString);
			RebatesConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.RebatesConnectionString);
			SyncConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.SyncConnectionString);
		}

		public string CRMConnectionString { get; }

		public string CRMDatabase => ExtractDatabaseName(CRMConnectionString);

		public string DatabaseHost => MasterConnectionString == null ? null : new SqlConnectionStringBuilder(MasterConnectionString).DataSource;

		public OrganisationID ID { get; }

		public bool IsCloud => false;

		public string MasterConnectionString { get; }

		public string MasterDatabase => ExtractDatabaseName(MasterConnectionString);

		public string RebatesConnectionString { get; }

		public string RebatesDatabase => ExtractDatabaseName(RebatesConnectionString);

		/// <summary>
		/// There is never a subdomain: the Maybe is always None and Subdomain_ returns null instead
		/// of throwing.
		/// </summary>
		public Maybe<Subdomain> Subdomain => Maybe.None;

		public Subdomain Subdomain_ => null;

		public string SyncConnectionString { get; }

		public string SyncDatabase => ExtractDatabaseName(SyncConnectionString);

		private static string ExtractDatabaseName(string connectionString) => connectionString == null ? null : new SqlConnectionStringBuilder(connectionString).InitialCatalog;
	}
}
