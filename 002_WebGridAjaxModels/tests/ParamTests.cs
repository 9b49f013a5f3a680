/*
 * Tests TPARAMS paging and name search, and TListResult's counting, copying and JSON shape. They
 * run against a database file rebuilt before each test from param.sql plus five seeded rows. The
 * models open their own connections from configuration, so the tests pass only row ranges, names
 * and SQL. The last test edits the saved configuration file and restores it in finally.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Data.Sqlite;
using Xunit;

namespace WebGridAjax.Models.Tests
{
    /// <summary>
    /// The models build their TOracleConnection from the configuration: App.config, copied to
    /// testhost.dll.config, names webgridajax-test.db in the working folder, made here anew for
    /// each test from the shipped schema.
    /// </summary>
    public class ParamTests
    {
        public ParamTests()
        {
            // File.Delete does nothing when the file is absent; deleting first gives every test
            // the same five rows.
            File.Delete("webgridajax-test.db");
            using (SqliteConnection db = new SqliteConnection("Data Source=webgridajax-test.db;Pooling=False"))
            {
                db.Open();
                SqliteCommand command = db.CreateCommand();
                // The seed order makes rows 1 to 5 MAX_ROWS, TIMEOUT, LANG, THEME, MAX_USERS, and
                // the paging asserts count on this order.
                command.CommandText = File.ReadAllText("param.sql") +
                    "insert into param values ('MAX_ROWS', 'Filas por pagina', '20'), ('TIMEOUT', 'Espera maxima', '30')," +
                    " ('LANG', 'Idioma', 'es'), ('THEME', 'Tema', 'dark'), ('MAX_USERS', 'Usuarios', '5');";
                command.ExecuteNonQuery();
            }
        }

        private static string[] Names(TListResult<TPARAMS> page)
        {
            // Comparing names alone shows which rows came back and in what order.
            return page.Items.Select(item => item.PARAM).ToArray();
        }

        [Fact]
        public void SelectAllGivesThePageAndCountsTheTable()
        {
            // Rows 2 to 4 inclusive are TIMEOUT, LANG and THEME. RecordCount is the whole table,
            // 5, not the page's 3.
            TListResult<TPARAMS> page = TPARAMS.SelectAll(2, 4);
            Assert.Equal(new[] { "TIMEOUT", "LANG", "THEME" }, Names(page));
            Assert.Equal("Espera maxima", page.Items[0].DESCRIP);
            Assert.Equal("30", page.Items[0].VALOR);
            Assert.Equal(5, page.RecordCount);

            // A range past the last row gives no items but still counts all 5.
            page = TPARAMS.SelectAll(6, 10);
            Assert.Empty(page.Items);
            Assert.Equal(5, page.RecordCount);
        }

        [Fact]
        public void SelectAllByNameMatchesParamOrDescripIgnoringCase()
        {
            // "MAX" matches MAX_ROWS and MAX_USERS by PARAM, and TIMEOUT by its DESCRIP regardless
            // of case. In table order the matches are MAX_ROWS, TIMEOUT, MAX_USERS; rows 2 to 3
            // are the last two, and RecordCount counts the 3 matches only.
            TListResult<TPARAMS> page = TPARAMS.SelectAll(2, 3, "MAX");
            Assert.Equal(new[] { "TIMEOUT", "MAX_USERS" }, Names(page));
            Assert.Equal(3, page.RecordCount);

            page = TPARAMS.SelectAll(1, 10, "nothing");
            Assert.Empty(page.Items);
            // With nothing matching, the count is 0 rather than the table's 5.
            Assert.Equal(0, page.RecordCount);
        }

        [Fact]
        public void GetRecordCountCountsTheTableOrGivesMinusOne()
        {
            Assert.Equal(5, TPARAMS.GetRecordCount(new TOracleConnection()));
            // A Data Source naming a missing file makes the count -1 instead of throwing.
            Assert.Equal(-1, TPARAMS.GetRecordCount(new TOracleConnection("Data Source=missing.db")));
        }

        [Fact]
        public void ListResultCarriesItsItemsToJson()
        {
            TListResult<TPARAMS> list = new TListResult<TPARAMS>();
            list.Add(new TPARAMS { PARAM = "LANG", DESCRIP = "Idioma", VALOR = "es" });
            list.RecordCount = 1;
            List<TPARAMS> copy = new List<TPARAMS> { new TPARAMS() };
            // Clone puts the items into the given list in place of its contents: the blank entry
            // is gone and only LANG remains.
            list.Clone(copy);
            Assert.Equal("LANG", copy.Single().PARAM);

            Assert.Equal(
                "{\"ErrorCode\":0,\"ErrorMessage\":\"\",\"Records\":[{\"PARAM\":\"LANG\",\"DESCRIP\":\"Idioma\",\"VALOR\":\"es\"}],\"RecordCount\":1}",
                JsonSerializer.Serialize(list.ToJSON()));

            list.ErrorCode = 3;
            list.ErrorMensaje = "fallo";
            // Clear empties the items and also resets the error fields to 0 and empty.
            list.Clear();
            Assert.Empty(list.Items);
            Assert.Equal(0, list.ErrorCode);
            Assert.Equal(string.Empty, list.ErrorMensaje);
        }

        [Fact]
        public void SetRecordCountCountsOrTellsWhatFailed()
        {
            TListResult<TPARAMS> list = new TListResult<TPARAMS>();
            list.SetRecordCount("select count(*) from param");
            Assert.Equal(5, list.RecordCount);
            // Each dictionary key binds as the named parameter of the count query; only the LANG
            // row has the value 'es'.
            list.SetRecordCount("select count(*) from param where valor = :P_VALOR", new Dictionary<string, object> { { ":P_VALOR", "es" } });
            Assert.Equal(1, list.RecordCount);
            list.SetRecordCount("select count(*) from nothing");
            // A query that fails stores -1 rather than throwing.
            Assert.Equal(-1, list.RecordCount);

            // Without its connection string the connection can't be created.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string saved = config.ConnectionStrings.ConnectionStrings["WebGridAjax"].ConnectionString;
            config.ConnectionStrings.ConnectionStrings.Remove("WebGridAjax");
            // Save rewrites testhost.dll.config on disk, and RefreshSection makes
            // ConfigurationManager read it again instead of its cached section.
            config.Save();
            ConfigurationManager.RefreshSection("connectionStrings");
            try
            {
                list.SetRecordCount("select count(*) from param");
                // -2 marks a connection that couldn't be created, apart from the -1 of a failed
                // query.
                Assert.Equal(-2, list.RecordCount);
            }
            finally
            {
                // The finally puts the entry back, so later tests and later runs still find the
                // connection string.
                config.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings("WebGridAjax", saved));
                config.Save();
                ConfigurationManager.RefreshSection("connectionStrings");
            }
        }
    }
}
