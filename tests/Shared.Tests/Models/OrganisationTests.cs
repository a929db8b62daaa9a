/*
 * Checks the organisation models. A cloud organisation needs a real ID and a non-blank subdomain,
 * and reads its host and database names from connection strings; an on-premises one accepts any ID
 * and has no subdomain. One private class implements both the connection-string and
 * organisation-provider interfaces.
 */
using System;
using Dorlavex.Identity;
using Shared.App.Session;
using Shared.Models;
using Shared.Sql;
using Xunit;

namespace Shared.Tests.Models
{
    public class OrganisationTests
    {
        private class Strings : IConnectionStrings, IOrganisationProvider
        {
            public string MasterConnectionString { get; set; }
            public string CRMConnectionString { get; set; }
            public string RebatesConnectionString { get; set; }
            public string SyncConnectionString { get; set; }
            public IOrganisation Organisation { get; set; }
        }

        private static readonly OrganisationID Id = new OrganisationID(Guid.NewGuid());

        /// <summary>
        /// The CRM string uses Data Source and Initial Catalog keys while the others use Server and
        /// Database, and both forms are expected to be read. The expected host, db1, is the one the
        /// non-CRM strings share.
        /// </summary>
        private static readonly Strings Full = new Strings
        {
            MasterConnectionString = "Server=db1;Database=M1",
            CRMConnectionString = "Data Source=db2;Initial Catalog=C1",
            RebatesConnectionString = "Server=db1;Database=R1",
            SyncConnectionString = "Server=db1;Database=S1",
        };

        [Fact]
        public void CloudOrganisationReadsItsStrings()
        {
            var org = new CloudOrganisation(Id, new Subdomain("acme"), Full);

            Assert.Equal(("db1", "M1", "C1", "R1", "S1"), (org.DatabaseHost, org.MasterDatabase, org.CRMDatabase, org.RebatesDatabase, org.SyncDatabase));
            Assert.Equal("acme", org.Subdomain_.Value);
        }

        [Fact]
        public void EmptyIdOrSubdomainIsRejected()
        {
            // A null ID, the NONE ID, a missing subdomain and a blank one are each rejected before
            // the strings are touched, which are null here.
            Assert.Throws<ArgumentException>(() => new CloudOrganisation(null, new Subdomain("a"), null));
            Assert.Throws<ArgumentException>(() => new CloudOrganisation(OrganisationID.NONE, new Subdomain("a"), null));
            Assert.Throws<ArgumentException>(() => new CloudOrganisation(Id, null, null));
            Assert.Throws<ArgumentException>(() => new CloudOrganisation(Id, new Subdomain(" "), null));
        }

        [Fact]
        public void OnPremTakesAnyIdAndNoSubdomain()
        {
            // The first argument's organisation holds the full strings, yet host and master
            // database come out null, matching the empty strings passed second.
            var org = new OnPremOrganisation(new Strings { Organisation = new OnPremOrganisation(OrganisationID.NONE, Full) }, new Strings());

            Assert.Equal((OrganisationID.NONE, true), (org.ID, org.Subdomain.HasNoValue));
            Assert.Null(org.DatabaseHost ?? org.MasterDatabase ?? org.Subdomain_?.Value);
        }
    }
}
