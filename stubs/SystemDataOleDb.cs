// Stand-in for System.Data.OleDb, which works on Windows only: the members that TOleDbConnection
// calls, handed on to SQLite (see SqliteStandIn.cs). Provider is kept but unused, and the ?
// markers bind by position in the order the parameters were added, as OLE DB binds them.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Stubs.Sqlite;

namespace System.Data.OleDb
{
    // Kept as given: SQLite types values by themselves.
    public enum OleDbType { Integer, BigInt, Decimal, Double, VarChar, Date }

    public class OleDbConnectionStringBuilder : StandInConnectionStringBuilder
    {
        public string Provider { set { this["Provider"] = value; } }
    }

    public class OleDbConnection : StandInConnection
    {
        public OleDbConnection(string connectionString) : base(connectionString) { }

        public OleDbTransaction BeginTransaction() { return new OleDbTransaction(this); }

        internal override Exception Fail(SqliteException error) { return new OleDbException(error.Message, error); }
    }

    public class OleDbTransaction : StandInTransaction
    {
        internal OleDbTransaction(OleDbConnection connection) : base(connection) { }
    }

    public class OleDbParameter : StandInParameter
    {
        public OleDbType OleDbType { get; set; }
    }

    public class OleDbDataReader : StandInReader { }

    public class OleDbException : DbException
    {
        internal OleDbException(string message, Exception inner) : base(message, inner) { }
    }

    public class OleDbCommand : StandInCommand<OleDbParameter, OleDbDataReader>
    {
        protected override string Translate(string sql, List<OleDbParameter> inputs, SqliteParameterCollection binds)
        {
            string[] markers = BindInOrder(inputs, binds);
            int next = 0;
            return Regex.Replace(sql, @"'[^']*'|\?", m => m.Value == "?" ? markers[next++] : m.Value);
        }
    }
}
