/*
 * Runs each job on TOracleConnection and TOleDbConnection against a SQLite file made anew for
 * every test. xUnit builds one instance per test, so the constructor seeds three rows and Dispose
 * deletes the file. Each theory drives the connection through Open, Prepare and AddParameter, then
 * a fetch or an execute. Run then reads the file through a separate raw connection, so the tests
 * see what was really committed.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Microsoft.Data.Sqlite;
using Oracle.DataAccess.Client;
using Xunit;

namespace WebGridAjax.Models.Tests
{
    /// <summary>
    /// Each job runs on both connection classes, which share no type, through dynamic; the Oracle
    /// one binds :NAME markers and the OLE DB one ? markers.
    /// </summary>
    public class ConnectionTests : IDisposable
    {
        /// <summary>
        /// A GUID name under the temp folder keeps repeated or parallel runs from sharing one file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public ConnectionTests()
        {
            // Row 2 holds a NULL price and a sold text that isn't a date, for the default-value
            // cases; rows 1 and 3 hold plain values.
            Run("create table item (id integer, name text, price real, sold text);" +
                "insert into item values (1, 'pen', 1.5, '2026-12-01'), (2, 'ink', null, 'soon'), (3, 'pad', 4.25, '2026-12-03');");
        }

        public void Dispose()
        {
            // Run opens with Pooling=False and disposes its connection, so it leaves no pooled
            // handle on the file.
            File.Delete(file);
        }

        /// <summary>
        /// Every theory runs once for each entry.
        /// </summary>
        public static TheoryData<string> Kinds = new TheoryData<string> { "oracle", "oledb" };

        private dynamic Connect(string kind)
        {
            if (kind == "oracle") return new TOracleConnection("webgrid", "secret", file);
            // Both kinds are given the same file path; the OLE DB constructor takes one extra
            // leading argument.
            return new TOleDbConnection("SQLOLEDB", "webgrid", "secret", file);
        }

        private static string Marker(string kind, string name)
        {
            // AddParameter still gets the :NAME form for both kinds. The OLE DB kind binds in call
            // order, so each test adds values in the order its markers appear.
            return kind == "oracle" ? ":" + name : "?";
        }

        private object Run(string sql)
        {
            using (SqliteConnection db = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
            {
                db.Open();
                SqliteCommand command = db.CreateCommand();
                command.CommandText = sql;
                // ExecuteScalar gives the first column of the first row, or null; the constructor
                // ignores the result.
                return command.ExecuteScalar();
            }
        }

        [Theory, MemberData(nameof(Kinds))]
        public void QueryReadsEveryRowByIndexAndName(string kind)
        {
            dynamic conn = Connect(kind);
            conn.Open();
            // With P_MIN 2 only ids 2 and 3 match, and order by id fixes the order Next sees them
            // in.
            conn.Prepare("select id, name, price, sold from item where id >= " + Marker(kind, "P_MIN") + " order by id", CommandType.Text);
            conn.AddParameter(":P_MIN", 2);
            conn.FetchAll();

            // After FetchAll no row is current yet: the first Next moves to id 2.
            Assert.True(conn.Next());
            Assert.Equal(2, (int?)conn.GetInt(0));
            // Column names match regardless of case: "NAME", "price" and "PRICE" all read the
            // lower-case columns.
            Assert.Equal("ink", (string)conn.GetString("NAME"));
            // NULL, text that doesn't parse and a missing column give the empty or default value.
            Assert.Null((double?)conn.GetDouble("price"));
            Assert.Equal(9.5, (double?)conn.GetDouble("price", 9.5));
            Assert.Null((DateTime?)conn.GetDate("sold"));
            Assert.Equal(new DateTime(2000, 1, 1), (DateTime?)conn.GetDate("sold", new DateTime(2000, 1, 1)));
            Assert.Equal(string.Empty, (string)conn.GetString("missing"));
            Assert.Equal("none", (string)conn.GetString("missing", "none"));
            Assert.Null((int?)conn.GetInt("missing"));
            Assert.Equal(7, (int?)conn.GetInt("missing", 7));

            Assert.True(conn.Next());
            Assert.Equal("pad", (string)conn.GetString(1));
            Assert.Equal(4.25, (double?)conn.GetDouble("PRICE"));
            Assert.Equal(new DateTime(2026, 12, 3), (DateTime?)conn.GetDate("sold"));
            // Next gives false after the last matching row.
            Assert.False(conn.Next());
            conn.Close();
        }

        [Theory, MemberData(nameof(Kinds))]
        public void FetchReadsTheFirstRowAtOnceAndFailsOnNoRows(string kind)
        {
            dynamic conn = Connect(kind);
            conn.Open();
            string sql = "select name from item where id = " + Marker(kind, "P_ID");
            conn.Prepare(sql, CommandType.Text);
            conn.AddParameter(":P_ID", 3);
            // Unlike FetchAll, Fetch moves to the first row itself, so GetString works without
            // Next.
            conn.Fetch();
            Assert.Equal("pad", (string)conn.GetString(0));

            // The test relies on Prepare starting a new parameter list. If the old P_ID were kept,
            // the OLE DB kind would bind 3 to its only marker and find a row.
            conn.Prepare(sql, CommandType.Text);
            conn.AddParameter(":P_ID", 99);
            // A query with no rows makes Fetch throw a plain Exception carrying this message.
            Exception error = Assert.Throws<Exception>(() => { conn.Fetch(); });
            Assert.Equal("No se han encontrado registros con los criterios actuales", error.Message);
            conn.Close();
        }

        [Theory, MemberData(nameof(Kinds))]
        public void CommitKeepsAndRollBackUndoesAChange(string kind)
        {
            dynamic conn = Connect(kind);
            conn.Open();
            conn.BeginTran();
            conn.Prepare("insert into item (id, name) values (" + Marker(kind, "P_ID") + ", " + Marker(kind, "P_NAME") + ")", CommandType.Text);
            conn.AddParameter(":P_ID", 4);
            conn.AddParameter(":P_NAME", "cap");
            conn.Execute();
            conn.CommitTran();

            conn.BeginTran();
            conn.Prepare("update item set name = 'lid' where id = " + Marker(kind, "P_ID"), CommandType.Text);
            conn.AddParameter(":P_ID", 4);
            // Execute(true) demands at least one changed row. Row 4 is changed here, but the
            // rollback undoes it.
            conn.Execute(true);
            conn.RollBackTran();

            conn.Prepare("update item set name = 'lid' where id = " + Marker(kind, "P_ID"), CommandType.Text);
            conn.AddParameter(":P_ID", 99);
            // With id 99 no row changes, so Execute(true) throws; this runs outside any
            // transaction.
            Exception error = Assert.Throws<Exception>(() => { conn.Execute(true); });
            Assert.Equal("No se ha actualizado ninguna fila", error.Message);
            conn.Close();

            // The separate connection sees only committed work: the inserted name, not the
            // rolled-back update.
            Assert.Equal("cap", Run("select name from item where id = 4"));
        }

        [Theory, MemberData(nameof(Kinds))]
        public void TransactionCallsOutOfTurnFindNoFinishedTransaction(string kind)
        {
            dynamic conn = Connect(kind);
            conn.Open();
            // With no transaction begun, commit and rollback must not throw.
            conn.CommitTran();
            conn.RollBackTran();

            conn.BeginTran();
            conn.Prepare("insert into item (id, name) values (4, 'cap')", CommandType.Text);
            conn.Execute();
            conn.CommitTran();
            // A second commit or rollback finds the transaction already finished and does nothing.
            conn.CommitTran();
            conn.BeginTran();
            conn.RollBackTran();
            conn.RollBackTran();

            // Close drops the open transaction, so Dispose finds none.
            conn.BeginTran();
            conn.Close();
            conn.Dispose();
            // The insert committed earlier outlives both Close and Dispose.
            Assert.Equal("cap", Run("select name from item where id = 4"));
        }

        [Theory, MemberData(nameof(Kinds))]
        public void ExecuteProcedureGivesTheFunctionsValue(string kind)
        {
            dynamic conn = Connect(kind);
            conn.Open();
            // As a StoredProcedure the name is called as a function. SQLite's substr counts from
            // 1, so substr('webgrid', 4) gives "grid".
            conn.Prepare("substr", CommandType.StoredProcedure);
            conn.AddParameter("P_TEXT", "webgrid");
            // Added between the arguments, the return value still binds first.
            conn.AddReturnValue(kind == "oracle" ? (dynamic)OracleDbType.Varchar2 : OleDbType.VarChar);
            conn.AddParameter("P_START", 4);
            Assert.Equal("grid", (string)conn.ExecuteProcedure());
            conn.Close();
        }

        [Theory, MemberData(nameof(Kinds))]
        public void CallsBeforeOpenThrow(string kind)
        {
            dynamic conn = Connect(kind);
            // Each call made before Open must throw this one message; Close and Dispose are not
            // checked here.
            Action[] calls =
            {
                () => { conn.BeginTran(); },
                () => { conn.Prepare("select 1", CommandType.Text); },
                () => { conn.Execute(); },
                () => { conn.Fetch(); },
                () => { conn.ExecuteProcedure(); },
            };
            foreach (Action call in calls)
                Assert.Equal("No se ha conectado con la BBDD", Assert.Throws<Exception>(call).Message);
        }
    }
}
