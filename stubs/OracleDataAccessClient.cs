// Stand-in for ODP.NET's Oracle.DataAccess.Client, which can't be had here, nor an Oracle server:
// only the members that TOracleConnection calls, handed on to SQLite (see SqliteStandIn.cs).
// Oracle's rownum pseudo-column runs as SQLite's row_number() over (), and :NAME binds by name.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Stubs.Sqlite;

namespace Oracle.DataAccess.Client
{
    // Kept as given: SQLite types values by themselves.
    public enum OracleDbType { Int32, Int64, Decimal, Double, Varchar2, Date }

    public class OracleConnectionStringBuilder : StandInConnectionStringBuilder { }

    public class OracleConnection : StandInConnection
    {
        public OracleConnection(string connectionString) : base(connectionString) { }

        public OracleTransaction BeginTransaction() { return new OracleTransaction(this); }

        internal override Exception Fail(SqliteException error) { return new OracleException(error.Message, error); }
    }

    public class OracleTransaction : StandInTransaction
    {
        internal OracleTransaction(OracleConnection connection) : base(connection) { }
    }

    public class OracleParameter : StandInParameter
    {
        public OracleDbType OracleDbType { get; set; }
    }

    public class OracleDataReader : StandInReader { }

    public class OracleException : DbException
    {
        internal OracleException(string message, Exception inner) : base(message, inner) { }
    }

    public class OracleCommand : StandInCommand<OracleParameter, OracleDataReader>
    {
        protected override string Translate(string sql, List<OracleParameter> inputs, SqliteParameterCollection binds)
        {
            foreach (OracleParameter input in inputs)
                binds.AddWithValue(input.ParameterName, input.Value ?? DBNull.Value);
            return Regex.Replace(sql, @"'[^']*'|\brownum\b",
                m => m.Value.StartsWith("'") ? m.Value : "row_number() over ()", RegexOptions.IgnoreCase);
        }
    }
}
