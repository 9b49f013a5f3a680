/*
 * Row type for the param table, holding PARAM, DESCRIP and VALOR as strings, together with static
 * queries that page through that table for a grid. Each SelectAll opens a configured
 * TOracleConnection. The total count comes from TListResult.SetRecordCount, which runs on a second
 * connection of its own. Rows are then selected whose ROWNUM lies between minReg and maxReg
 * inclusive. Failures are caught and returned in the result as ErrorCode -1 with the exception
 * message and no items, rather than thrown. GetRecordCount instead works on a connection supplied
 * by the caller.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace WebGridAjax.Models
{
    public class TPARAMS
    {
        #region " Propiedades privadas "

        private string _PARAM;
        private string _DESCRIP;
        private string _VALOR;

        #endregion

        #region " Propiedades públicas "

        public string PARAM { get { return _PARAM; } set { _PARAM = value; } }
        public string DESCRIP { get { return _DESCRIP; } set { _DESCRIP = value; } }
        public string VALOR { get { return _VALOR; } set { _VALOR = value; } }

        #endregion

        #region " Constructor "

        public TPARAMS()
        {
            // Clear sets every field to an empty string, so a new instance never holds nulls.
            this.Clear();
        }

        #endregion

        #region " Métodos "

        public void Clear()
        {
            PARAM = string.Empty;
            DESCRIP = string.Empty;
            VALOR = string.Empty;
        }

        /// <summary>
        /// Opens the passed connection itself and never closes it, so closing or disposing it is up
        /// to the caller. Any failure, including a table without rows, returns -1.
        /// </summary>
        public static int GetRecordCount(TOracleConnection conexion)
        {
            string sql;
            int iValor;
            try
            {
                conexion.Open();
                sql = "select count(*) as RecordCount from param";
                conexion.Prepare(sql, CommandType.Text);
                conexion.Fetch();
                // Read by the alias given in the SQL. NULL or unparsable text becomes 0.
                iValor = conexion.GetInt("RecordCount") ?? 0;
                return iValor;
            }
            catch
            {
                return -1;
            }
        }

        public static TListResult<TPARAMS> SelectAll(int minReg, int maxReg)
        {
            TListResult<TPARAMS> oRes;
            TOracleConnection conexion = new TOracleConnection();
            string sql;
            TPARAMS oItem;

            oRes = new TListResult<TPARAMS>();

            try
            {
                conexion.Open();
                // A failed count shows up only as a negative RecordCount; it does not set
                // ErrorCode, and the row query still runs.
                oRes.SetRecordCount("select count(1) from (select rownum as IdRow, param, descrip, valor from param)");
                // ROWNUM is assigned in the inner query, which has no ORDER BY. For example,
                // minReg 11 and maxReg 20 return at most ten rows, numbered 11 through 20.
                sql = "select * from (select rownum as IdRow, param, descrip, valor from param) where IdRow BETWEEN :P_MIN and :P_MAX";
                conexion.Prepare(sql, CommandType.Text);
                conexion.AddParameter(":P_MIN", minReg);
                conexion.AddParameter(":P_MAX", maxReg);
                conexion.FetchAll();
                // FetchAll doesn't move to a row, so Next is called before each read. The loop
                // ends when Next closes the reader.
                while (conexion.Next())
                {
                    oItem = new TPARAMS();
                    oItem.PARAM = conexion.GetString("PARAM");
                    oItem.DESCRIP = conexion.GetString("DESCRIP");
                    oItem.VALOR = conexion.GetString("VALOR");
                    oRes.Add(oItem);
                }
            }
            catch (Exception oExc)
            {
                // The items and base error state are cleared before the error is recorded.
                // RecordCount keeps whatever SetRecordCount stored.
                oRes.Clear();
                oRes.ErrorCode = -1;
                oRes.ErrorMensaje = oExc.Message;
            }
            finally
            {
                // Dispose closes the connection whether the query succeeded or not.
                if (conexion != null) conexion.Dispose();
            }
            return oRes;
        }

        public static TListResult<TPARAMS> SelectAll(int minReg, int maxReg, string nombre)
        {
            TListResult<TPARAMS> oRes;
            TOracleConnection conexion = new TOracleConnection();
            Dictionary<string, object> listaParam;
            string sql;
            TPARAMS oItem;

            oRes = new TListResult<TPARAMS>();
            try
            {
                conexion.Open();
                listaParam = new Dictionary<string, object>();
                // The same pattern is bound under two names because it is used twice in the SQL.
                // With both sides lowercased, "Max" becomes "%max%" and matches a param named
                // "MAXROWS". A null nombre throws here and ends up as ErrorCode -1.
                listaParam.Add(":P_NOMBRE", '%' + nombre.ToLower() + '%');
                listaParam.Add(":P_NOMBRE_1", '%' + nombre.ToLower() + '%');
                oRes.SetRecordCount(
                        "select count(*) from (select rownum as IdRow, param, descrip, valor from param where lower(param) like :P_NOMBRE or lower(descrip) like :P_NOMBRE_1)",
                        listaParam);
                // ROWNUM is assigned after the filter, so page positions count only the matching
                // rows.
                sql = "select * from (select rownum as IdRow, param, descrip, valor from param where lower(param) like :P_NOMBRE or lower(descrip) like :P_NOMBRE_1) where IdRow BETWEEN :P_MIN and :P_MAX";
                conexion.Prepare(sql, CommandType.Text);
                // With positional binding, these calls follow the order of the placeholders in the
                // SQL: the two patterns, then the range bounds.
                conexion.AddParameter(":P_NOMBRE", '%' + nombre.ToLower() + '%');
                conexion.AddParameter(":P_NOMBRE_1", '%' + nombre.ToLower() + '%');
                conexion.AddParameter(":P_MIN", minReg);
                conexion.AddParameter(":P_MAX", maxReg);
                conexion.FetchAll();
                while (conexion.Next())
                {
                    oItem = new TPARAMS();
                    oItem.PARAM = conexion.GetString("PARAM");
                    oItem.DESCRIP = conexion.GetString("DESCRIP");
                    oItem.VALOR = conexion.GetString("VALOR");
                    oRes.Add(oItem);
                }
            }
            catch (Exception oExc)
            {
                oRes.Clear();
                oRes.ErrorCode = -1;
                oRes.ErrorMensaje = oExc.Message;
            }
            finally
            {
                if (conexion != null) conexion.Dispose();
            }
            return oRes;
        }
        #endregion
    }
}
