/*
 * Checks that ToNullable marks a SqlParameter as nullable, turns a null value into DBNull, keeps
 * other values and returns null for a null parameter instead of throwing.
 */
using System;
using System.Data.SqlClient;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class SqlParameterExtensionsTests
    {
        [Fact]
        public void ToNullableMarksTheParameterAndSendsNullAsDbNull()
        {
            var empty = new SqlParameter("@a", null).ToNullable();
            var full = new SqlParameter("@b", "x").ToNullable();

            Assert.Equal((true, DBNull.Value), (empty.IsNullable, empty.Value));
            Assert.Equal((true, "x"), (full.IsNullable, full.Value));
            Assert.Null(((SqlParameter)null).ToNullable());
        }
    }
}
