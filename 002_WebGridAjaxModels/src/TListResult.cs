/*
 * Holds one page of typed rows for a grid, along with a total row count and the error fields
 * inherited from TErrorInfo. Items starts as an empty list. Add appends to it, Clone copies its
 * elements into a caller's list, and Clear empties it before clearing the base error state.
 * SetRecordCount runs a counting query on its own TOracleConnection, built from the configured
 * "WebGridAjax" string, and reads the first column of the first row. It reports failure through
 * negative counts instead of exceptions. ToJSON packs the error fields, the items and the count
 * into an anonymous object for serialization.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace WebGridAjax.Models
{
    public class TListResult<T> : TErrorInfo, IDisposable
    {
        #region " Miembros privados"
        private List<T> _Items;
        private int _RecordCount;
        #endregion

        #region " Código para Dispose"
        public TListResult()
        {
            this.Items = new List<T>();
        }
        private bool disposedValue = false;        // Para detectar llamadas redundantes
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                }
                // Only the list reference is dropped. After disposal, Add, Clone and ToJSON meet a
                // null Items, while Clear checks for it.
                this.Items = null;
            }
            this.disposedValue = true;
        }
        ~TListResult()
        {
            Dispose(false);
        }
        #endregion

        #region " Miembros públicos"
        public List<T> Items { get { return _Items; } set { _Items = value; } }
        public int RecordCount { get { return _RecordCount; } set { this._RecordCount = value; } }
        #endregion

        #region " Funciones públicas"
        public override void Clear()
        {
            // The null check covers an instance that has already been disposed.
            if (this.Items != null) this.Items.Clear();
            base.Clear();
        }
        public void Add(T item)
        {
            try
            {
                this.Items.Add(item);
            }
            catch (Exception oExc)
            {
                throw oExc;
            }
        }
        /// <summary>
        /// destino is emptied first, so it ends holding exactly this list's elements in the same
        /// order. Reference-type elements are shared, not duplicated.
        /// </summary>
        public void Clone(List<T> destino)
        {
            destino.Clear();
            foreach (T oItem in this.Items)
            {
                destino.Add(oItem);
            }
        }

        public void SetRecordCount(string sql)
        {
            try
            {
                using (TOracleConnection conn = new TOracleConnection())
                {
                    try
                    {
                        conn.Open();
                        conn.Prepare(sql, CommandType.Text);
                        conn.Fetch();
                        // A SQL NULL or text that doesn't parse as Int32 makes GetInt return null,
                        // which becomes 0 here. For example, a count of 1234 reads as "1234" and
                        // gives 1234, while 3000000000 fails to parse and gives 0.
                        this.RecordCount = conn.GetInt(0) ?? 0;
                    }
                    catch (Exception)
                    {
                        // -1 means Open, Prepare or Fetch threw. Fetch also throws when the query
                        // returns no row.
                        this.RecordCount = -1;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

            }
            catch (Exception)
            {
                // -2 is reached only when constructing or disposing the connection throws, for
                // example when the configuration has no "WebGridAjax" entry.
                this.RecordCount = -2;
            }
        }
        public void SetRecordCount(string sql, Dictionary<string, object> parametros)
        {
            try
            {
                using (TOracleConnection conn = new TOracleConnection())
                {
                    try
                    {
                        conn.Open();
                        conn.Prepare(sql, CommandType.Text);
                        // Each dictionary entry becomes one named parameter, added in the
                        // dictionary's enumeration order.
                        foreach (KeyValuePair<string, object> kvp in parametros)
                            conn.AddParameter(kvp.Key, kvp.Value);
                        conn.Fetch();
                        this.RecordCount = conn.GetInt(0) ?? 0;
                    }
                    catch (Exception)
                    {
                        this.RecordCount = -1;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            catch (Exception)
            {
                this.RecordCount = -2;
            }
        }
        public Object ToJSON()
        {
            // The anonymous property is named ErrorMessage even though the source field is
            // ErrorMensaje; JSON consumers see the anonymous names.
            return new
            {
                ErrorCode = this.ErrorCode,
                ErrorMessage = this.ErrorMensaje,
                Records = this.Items.ToArray(),
                RecordCount = this.RecordCount,
            };
        }

        #endregion

    }
}
