// Stand-in, not a real client: what the Oracle.DataAccess.Client and System.Data.OleDb stand-ins
// of stubs/ share. Every call is handed on to SQLite (Microsoft.Data.Sqlite): the connection
// string's Data Source names the SQLite file; any user and password are kept, but SQLite has none.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Stubs.Sqlite
{
    public class StandInConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource { set { this["Data Source"] = value; } }
    }

    public abstract class StandInConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;
        // Like the real clients, every command runs in its connection's current transaction.
        internal SqliteTransaction Current;

        protected StandInConnection(string connectionString)
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // The file must exist, as a database must before a client connects to it.
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder { Mode = SqliteOpenMode.ReadWrite, Pooling = false };
            if (given.TryGetValue("Data Source", out object file)) sqlite.DataSource = file.ToString();
            Sqlite = new SqliteConnection(sqlite.ConnectionString);
        }

        internal abstract Exception Fail(SqliteException error);

        public void Open()
        {
            try { Sqlite.Open(); }
            catch (SqliteException error) { throw Fail(error); }
        }

        // Closing discards uncommitted work.
        public void Close()
        {
            Current = null;
            Sqlite.Close();
        }

        public void Dispose()
        {
            Close();
            Sqlite.Dispose();
        }
    }

    public abstract class StandInTransaction : IDisposable
    {
        private readonly StandInConnection connection;
        private readonly SqliteTransaction sqlite;

        protected StandInTransaction(StandInConnection connection)
        {
            this.connection = connection;
            sqlite = connection.Sqlite.BeginTransaction();
            connection.Current = sqlite;
        }

        public void Commit() { sqlite.Commit(); Done(); }
        public void Rollback() { sqlite.Rollback(); Done(); }
        public void Dispose() { sqlite.Dispose(); Done(); }

        private void Done()
        {
            if (connection.Current == sqlite) connection.Current = null;
        }
    }

    public class StandInParameter
    {
        public string ParameterName { get; set; }
        public object Value { get; set; }
        // Kept as given: SQLite has no sizes.
        public int Size { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    }

    public class StandInReader : IDisposable
    {
        internal SqliteDataReader Rows;

        public bool HasRows { get { return Rows.HasRows; } }
        public bool Read() { return Rows.Read(); }
        public void Close() { Rows.Close(); }
        public void Dispose() { Rows.Dispose(); }
        // A NULL column gives DBNull; a missing column or no current row throws.
        public object this[int index] { get { return Rows[index]; } }
        public object this[string name] { get { return Rows[name]; } }
    }

    public abstract class StandInCommand<TParameter, TReader> : IDisposable
        where TParameter : StandInParameter, new()
        where TReader : StandInReader, new()
    {
        public StandInConnection Connection { get; set; }
        // Kept as given; the command runs in its connection's current transaction whatever this holds.
        public StandInTransaction Transaction { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public string CommandText { get; set; }
        public List<TParameter> Parameters { get; } = new List<TParameter>();

        public TParameter CreateParameter() { return new TParameter(); }

        /// <summary>
        /// A StoredProcedure command calls the named function (SQLite's own functions stand in for
        /// stored ones) with the other parameters in order, and puts its result in the ReturnValue
        /// parameter.
        /// </summary>
        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Build())
            {
                if (CommandType != CommandType.StoredProcedure) return Run(command.ExecuteNonQuery);
                object result = Run(command.ExecuteScalar);
                foreach (TParameter parameter in Parameters)
                    if (parameter.Direction == ParameterDirection.ReturnValue) parameter.Value = result ?? DBNull.Value;
                return -1;
            }
        }

        public TReader ExecuteReader()
        {
            return new TReader { Rows = Run(Build().ExecuteReader) };
        }

        public void Dispose() { }

        /// <summary>
        /// The Text command's SQL as SQLite takes it, with its inputs bound in the provider's way.
        /// </summary>
        protected abstract string Translate(string sql, List<TParameter> inputs, SqliteParameterCollection binds);

        /// <summary>
        /// Binds the inputs by position as @p0, @p1, ... and gives those markers.
        /// </summary>
        protected static string[] BindInOrder(List<TParameter> inputs, SqliteParameterCollection binds)
        {
            string[] markers = new string[inputs.Count];
            for (int i = 0; i < inputs.Count; i++)
            {
                markers[i] = "@p" + i;
                binds.AddWithValue(markers[i], inputs[i].Value ?? DBNull.Value);
            }
            return markers;
        }

        private SqliteCommand Build()
        {
            SqliteCommand command = Connection.Sqlite.CreateCommand();
            command.Transaction = Connection.Current;
            List<TParameter> inputs = Parameters.FindAll(p => p.Direction != ParameterDirection.ReturnValue);
            command.CommandText = CommandType == CommandType.StoredProcedure
                ? "select " + CommandText + "(" + string.Join(", ", BindInOrder(inputs, command.Parameters)) + ")"
                : Translate(CommandText, inputs, command.Parameters);
            return command;
        }

        private T Run<T>(Func<T> call)
        {
            try { return call(); }
            catch (SqliteException error) { throw Connection.Fail(error); }
        }
    }
}
