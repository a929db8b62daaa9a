/*
 * Prepares a parameter to carry SQL NULL: it is marked nullable, and a null SqlValue becomes
 * DBNull.Value; a null parameter passes through unchanged.
 */
using System;
using System.Data.SqlClient;

namespace Shared.Extensions
{
    public static class SqlParameterExtensions
    {
        public static SqlParameter ToNullable(this SqlParameter parameter)
        {
            if (parameter == null) return parameter;
            parameter.IsNullable = true;
            if (parameter.SqlValue == null) parameter.SqlValue = DBNull.Value;
           
            return parameter;
        }
    }
}
