/*
 * Holds one cloud organisation's ID, subdomain and four connection strings, each passed through
 * Sql.AlterConnectionString once at construction. Database names come from each string's
 * InitialCatalog and the host from the master string's DataSource, parsed on every read.
 */
using Dorlavex.Identity;
using Shared.Sql;
using System;
using System.Data.SqlClient;

namespace Shared.Models
{
	public class CloudOrganisation : IOrganisation
	{
		public CloudOrganisation(OrganisationID id, Subdomain subdomain, IConnectionStrings connectionStrings)
		{
			// Both checks run before anything is stored, so a built instance always has a
			// non-empty ID and a subdomain with a non-blank value.
			if (id == null || id == OrganisationID.NONE)
			{
				throw new ArgumentException("Cloud organisation cannot have an empty ID.");
			}

			if (subdomain == null || string.IsNullOrWhiteSpace(subdomain.Value))
			{
				throw new ArgumentException("Cloud organisation cannot have an empty subdomain.");
			}

			ID = id;
			Subdomain = subdomain;

			MasterConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.MasterConnectionString);
			CRMConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.CRMConnectionString);
			RebatesConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.RebatesConnectionString);
			SyncConnectionString = Sql.Sql.AlterConnectionString(connectionStrings.SyncConnectionString);
		}

		public string CRMConnectionString { get; }

		public string CRMDatabase => ExtractDatabaseName(CRMConnectionString);

		public string DatabaseHost => MasterConnectionString == null ? null : new SqlConnectionStringBuilder(MasterConnectionString).DataSource;

		public OrganisationID ID { get; }

		public bool IsCloud => true;

		public string MasterConnectionString { get; }

		public string MasterDatabase => ExtractDatabaseName(MasterConnectionString);

		public string RebatesConnectionString { get; }

		public string RebatesDatabase => ExtractDatabaseName(RebatesConnectionString);

		public CSharpFunctionalExtensions.Maybe<Subdomain> Subdomain { get; }

		/// <summary>
		/// Because the constructor requires a subdomain, this unwrap never throws on a built
		/// instance.
		/// </summary>
		public Subdomain Subdomain_ => Subdomain.GetValueOrThrow();

		public string SyncConnectionString { get; }

		public string SyncDatabase => ExtractDatabaseName(SyncConnectionString);

		/// <summary>
		/// A null connection string gives a null name instead of a parse.
		/// </summary>
		private static string ExtractDatabaseName(string connectionString) => connectionString == null ? null : new SqlConnectionStringBuilder(connectionString).InitialCatalog;
	}
}
