using System;
using Shared.Security;
using Xunit;

namespace Shared.Tests.Security
{
    public class LDAPTests
    {
        [Fact]
        public void AFailedGetUsersIsTriedAgainNotKeptAsAnEmptyList()
        {
            // No directory answers here (on this platform System.DirectoryServices itself refuses),
            // so each call fails.
            var ldap = new LDAP("LDAP://localhost", "reader", "secret", null);

            Assert.Throws<Exception>(() => ldap.GetUsers());
            Assert.Throws<Exception>(() => ldap.GetUsers());
        }
    }
}
