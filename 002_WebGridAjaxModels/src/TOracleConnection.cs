/*
 * Wraps one Oracle connection, an optional transaction, one current command and one current data
 * reader behind a stateful call sequence. The sequence is: construct, Open, optionally BeginTran,
 * Prepare, add parameters, then Execute or ExecuteProcedure, or else Fetch/FetchAll followed by
 * Next and the typed getters, and finally Close or Dispose. Most steps check isOpened and throw
 * "No se ha conectado con la BBDD" until Open succeeds, while the typed getters fall back to an
 * empty string, null or a default. The parameter methods do nothing when no command has been
 * prepared. Numeric and date getters parse the text that GetString produces.
 */
using System;
using System.Configuration;
using Oracle.DataAccess.Client;
using System.Data;
using System.Text;

namespace WebGridAjax.Models
{
    public class TOracleConnection : IDisposable
    {
        /// <summary>
        /// Fixed at construction. Every Open builds a new OracleConnection from it.
        /// </summary>
        private string connectionString;
        private OracleConnection conexion = null;
        /// <summary>
        /// Becomes true only after the provider's Open returns. Most methods refuse to run while it
        /// is false.
        /// </summary>
        private bool isOpened;
        private OracleTransaction transaccion = null;
        /// <summary>
        /// True between a successful BeginTran and the next CommitTran, RollBackTran or Close.
        /// </summary>
        private bool isTranOpened;
        /// <summary>
        /// The current command. Each Prepare replaces it, so parameters added before that Prepare
        /// no longer apply.
        /// </summary>
        private OracleCommand sentencia = null;
        /// <summary>
        /// The reader from the latest Fetch or FetchAll, which the typed getters read from. Next
        /// closes it once the rows run out.
        /// </summary>
        private OracleDataReader registros = null;
        /// <summary>
        /// Set by AddReturnValue and read by ExecuteProcedure. Prepare resets it to null so a value
        /// from an earlier command is never returned.
        /// </summary>
        private OracleParameter returnValue = null;

        #region "Gestion de datos"
        /// <summary>
        /// Takes the connection string named "WebGridAjax" from the application's configuration;
        /// throws when the configuration has none.
        /// </summary>
        public TOracleConnection()
            : this(ConfigurationManager.ConnectionStrings["WebGridAjax"].ConnectionString)
        {
        }

        /// <summary>
        /// Only stores the string. Nothing connects until Open.
        /// </summary>
        public TOracleConnection(string connectionString)
        {
            this.connectionString = connectionString;
            this.isOpened = false;
            this.isTranOpened = false;
        }

        /// <summary>
        /// Builds the connection string from user, password and data source through
        /// OracleConnectionStringBuilder.
        /// </summary>
        public TOracleConnection(string usuario,string password, string bd)
        {
            try
            {
                OracleConnectionStringBuilder sb = new OracleConnectionStringBuilder();
                sb["User ID"] = usuario;
                sb["Password"] = password;
                sb.DataSource = bd;
                this.connectionString = sb.ConnectionString;
                this.isOpened = false;
                this.isTranOpened = false;
            }
            catch (Exception oExc)
            {
                throw oExc;
            }
        }

        #region " Codigo para IDisposable "
        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first one.
        /// </summary>
        private bool disposedValue = false;        // Para detectar llamadas redundantes
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, this disposes a transaction still marked open and closes the
        /// connection. The finalizer path (false) touches no managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.isTranOpened)
                        this.transaccion.Dispose();
                    if (this.conexion != null)
                        this.conexion.Close();
                }
            }
            this.disposedValue = true;
        }

        ~TOracleConnection()
        {
            Dispose(false);
        }
        #endregion

        #endregion

        #region "Control de Conexion"
        /// <summary>
        /// Each call creates a fresh OracleConnection in conexion before opening it.
        /// </summary>
        public void Open()
        {
            try
            {
                this.conexion = new OracleConnection(this.connectionString);
                this.conexion.Open();
                this.isOpened = true;
            }
            catch (OracleException oraExc)
            {
                // Leaving isOpened false makes every guarded method throw the not-connected
                // exception afterwards.
                this.isOpened = false;
                throw oraExc;
            }
            catch (Exception Exc)
            {
                this.isOpened = false;
                throw Exc;
            }
        }

        /// <summary>
        /// Safe to call repeatedly. It always ends with isOpened false, so the same instance can be
        /// opened again with Open.
        /// </summary>
        public void Close()
        { 
            try
            {
                // Neither commits nor rolls back; it only forgets the transaction object and
                // clears the flag.
                if (this.isTranOpened) { this.transaccion = null; this.isTranOpened = false; }
                if (this.isOpened) this.conexion.Close();
                // The connection object is disposed even when Open failed, as long as it was
                // created.
                if (this.conexion != null) this.conexion.Dispose();
            }
            catch
            {
                //Ocurrio un error pero no hacemos nada, simplemente acumulamos recursos en el sistema
                this.conexion= null;
            }
            this.isOpened = false;
        }
        #endregion

        #region "Control de Transacciones"
        /// <summary>
        /// Call this before Prepare, because Prepare copies the current transaction into the new
        /// command.
        /// </summary>
        public void BeginTran()
        {
            
            if (this.isOpened)
            {
                try
                { this.transaccion = this.conexion.BeginTransaction();
                    this.isTranOpened = true;
                }
                catch (OracleException oraExc)
                {
                    this.isTranOpened = false;
                    throw oraExc;
                }
                catch (Exception exc)
                {
                    this.isTranOpened = false;
                    throw exc;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Without an active transaction this does nothing and returns normally, as long as the
        /// connection is open.
        /// </summary>
        public void CommitTran()
        {
            if (this.isOpened)
            {
                try
                {
                    if (this.isTranOpened)
                        this.transaccion.Commit();
                }
                catch (OracleException oraExc)
                {
                    // On a provider failure, an open transaction is rolled back before the
                    // exception is rethrown to the caller.
                    if (this.isTranOpened)
                        this.RollBackTran();
                    throw oraExc;
                }
                catch (Exception exc)
                {
                    this.RollBackTran();
                    throw exc;
                }
                finally
                {
                    // Whatever the outcome, the transaction object is disposed and the flag
                    // cleared, so a second commit or rollback is a no-op.
                    if (this.transaccion != null)
                        this.transaccion.Dispose();
                    this.isTranOpened = false;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Like CommitTran, this does nothing when no transaction is active and throws when the
        /// connection is not open.
        /// </summary>
        public void RollBackTran()
        {
            if (this.isOpened)
            {
                try
                {
                    if (this.isTranOpened)
                        this.transaccion.Rollback();
                }
                catch (OracleException oraExc)
                {
                    if (this.isTranOpened)
                        this.transaccion.Dispose();
                    throw oraExc;
                }
                catch (Exception exc)
                {
                    if (this.isTranOpened)
                        this.transaccion.Dispose();
                    throw exc;
                }
                finally
                {
                    // Runs after the catch blocks too, so the transaction is disposed and
                    // unflagged even when Rollback threw.
                    if (this.transaccion != null)
                        this.transaccion.Dispose();
                    this.isTranOpened = false;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region "Gestión de sentencias"
        /// <summary>
        /// Starts a new command on the open connection, replacing any earlier one. Parameters and a
        /// return value must be added after this call. The command keeps the provider's default
        /// binding, so parameters are matched by the order they are added rather than by name.
        /// </summary>
        public void Prepare(string sql, CommandType tipo)
        {
            if (this.isOpened)
            {
                try
                {
                    this.sentencia = new OracleCommand();
                    this.returnValue = null;
                    this.sentencia.Connection = this.conexion;
                    this.sentencia.CommandType = tipo;
                    // This is null when BeginTran has not been called, so the command runs outside
                    // any transaction.
                    this.sentencia.Transaction = this.transaccion;
                    this.sentencia.CommandText = sql;
                }
                catch (OracleException oraExc)
                {
                    this.sentencia.Dispose(); 
                    throw oraExc;
                }
                catch (Exception exc)
                {
                    this.sentencia.Dispose(); 
                    throw exc;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// The value's type is left for the provider to infer. Because of the positional binding,
        /// the order of AddParameter calls must follow the order of the placeholders in the SQL.
        /// </summary>
        public void AddParameter(string nombre, Object value)
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                // Without a prior Prepare the parameter is silently dropped, with no exception.
                if (this.sentencia != null)
                {
                    parametro = this.sentencia.CreateParameter();
                    parametro.ParameterName = nombre;
                    parametro.Value = value;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Same as the two-argument form, but it fixes the Oracle type instead of letting the
        /// provider infer it.
        /// </summary>
        public void AddParameter(string nombre, Object value, OracleDbType tipo)
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    parametro = this.sentencia.CreateParameter();
                    parametro.ParameterName = nombre;
                    parametro.OracleDbType = tipo;
                    parametro.Value = value;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Adds a fixed size, which matters for variable-length types such as strings.
        /// </summary>
        public void AddParameter(string nombre, Object value, OracleDbType tipo, Int32 size)
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    parametro = this.sentencia.CreateParameter();
                    parametro.ParameterName = nombre;
                    parametro.OracleDbType = tipo;
                    parametro.Value = value;
                    parametro.Size = size;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// The direction lets the parameter act as output or input/output for a procedure call.
        /// </summary>
        public void AddParameter(string nombre, Object value, OracleDbType tipo, ParameterDirection direccion)
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    parametro = this.sentencia.CreateParameter();
                    parametro.ParameterName = nombre;
                    parametro.OracleDbType = tipo;
                    parametro.Value = value;
                    parametro.Direction = direccion;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Combines an explicit type, size and direction in one parameter.
        /// </summary>
        public void AddParameter(string nombre, Object value, OracleDbType tipo, Int32 size, ParameterDirection direccion)
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    parametro = this.sentencia.CreateParameter();
                    parametro.ParameterName = nombre;
                    parametro.OracleDbType = tipo;
                    parametro.Value = value;
                    parametro.Size = size;
                    parametro.Direction = direccion;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Creates a nameless parameter whose value is DBNull, so it can only be matched by
        /// position.
        /// </summary>
        public void AddNullParameter()
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    parametro = new OracleParameter();
                    parametro.Value = DBNull.Value;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Binds SQL NULL under the given name, in the next position.
        /// </summary>
        public void AddNullParameter(string nombre)
        {
            OracleParameter parametro;
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    parametro = this.sentencia.CreateParameter();
                    parametro.ParameterName = nombre;
                    parametro.Value = DBNull.Value;
                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Registers the function result parameter for ExecuteProcedure. Calling it twice leaves
        /// both parameters in the collection, and only the later one is read.
        /// </summary>
        public void AddReturnValue(OracleDbType tipo)
        {
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    this.returnValue = this.sentencia.CreateParameter();
                    this.returnValue.OracleDbType = tipo;
                    this.returnValue.Direction = ParameterDirection.ReturnValue;
                    // The return value is put first so that, with positional binding, it lines up
                    // ahead of any arguments already added.
                    if (this.sentencia.Parameters.Count > 0)
                        this.sentencia.Parameters.Insert(0, this.returnValue);
                    else
                        this.sentencia.Parameters.Add(this.returnValue);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        public void AddReturnValue(OracleDbType tipo, int size)
        {
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    // Same as the other overload, with a size for variable-length results such as
                    // strings.
                    this.returnValue = this.sentencia.CreateParameter();
                    this.returnValue.OracleDbType = tipo;
                    this.returnValue.Size = size;
                    this.returnValue.Direction = ParameterDirection.ReturnValue;
                    if (this.sentencia.Parameters.Count > 0)
                        this.sentencia.Parameters.Insert(0, this.returnValue);
                    else
                        this.sentencia.Parameters.Add(this.returnValue);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region "Ejecución de procedimientos almacenados y/o Comandos SQL"

        /// <summary>
        /// Runs the prepared statement and discards the affected-row count. Without a prepared
        /// command it does nothing.
        /// </summary>
        public void Execute()
        {
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    this.sentencia.ExecuteNonQuery();
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        public void Execute(Boolean noRowException)
        {
            Int32 rowcount;

            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    rowcount = this.sentencia.ExecuteNonQuery();
                    // For example, an UPDATE that matches no rows returns 0 and throws here when
                    // noRowException is true. Any count of 0 or less is treated the same way.
                    if (rowcount <= 0 && noRowException)
                        throw new Exception("No se ha actualizado ninguna fila");
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Runs the prepared function and returns its result as text. It needs AddReturnValue after
        /// Prepare, otherwise it throws with the command text in the message.
        /// </summary>
        public string ExecuteProcedure()
        {
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    this.sentencia.ExecuteNonQuery();
                    if (this.returnValue != null && this.returnValue.Value != null)
                    {
                        return this.returnValue.Value.ToString();
                    }
                    else
                    { throw new Exception("Error al ejecutar la funcion " + this.sentencia.CommandText); }
                }
                else
                { throw new Exception("No se ha indicado ninguna funcion que ejecutar"); }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region "Gestion de resultados"
        /// <summary>
        /// Executes the query and moves to the first row, so the getters can read row one right
        /// away. When there is no row, Next has already closed the reader before this throws.
        /// </summary>
        public void Fetch()
        {
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    registros = this.sentencia.ExecuteReader();
                    if (!this.Next())
                    {
                        throw new Exception("No se han encontrado registros con los criterios actuales");
                    }
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Unlike Fetch, this doesn't move to a row, so Next must return true before the first
        /// getter call. An empty result does not throw here.
        /// </summary>
        public void FetchAll()
        {
            if (this.isOpened)
            {
                if (this.sentencia != null)
                {
                    this.registros = this.sentencia.ExecuteReader();
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Closes and disposes the reader once there is no row left to read.
        /// </summary>
        public Boolean Next()
        {
            if (this.isOpened)
            {
                // With no rows, HasRows is false and Read is skipped, so the reader goes straight
                // to being closed.
                if (this.registros.HasRows && this.registros.Read())
                {
                    return true;
                }
                else
                {
                    this.registros.Close();
                    this.registros.Dispose();
                    return false;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region "Conversión de tipos"
        /// <summary>
        /// Reads from the current row of registros. An unknown column, a closed reader or any other
        /// failure gives an empty string instead of an exception.
        /// </summary>
        public string GetString(Int32 columnIndex)
        {
            if (this.isOpened)
            {
                try
                {
                    // A SQL NULL comes back as DBNull, not null, and DBNull's text is empty, so a
                    // NULL column also yields an empty string.
                    return this.registros[columnIndex] != null ? this.registros[columnIndex].ToString() : string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
            else
            { return string.Empty; }
        }

        public string GetString(string columnName)
        {
            if (this.isOpened)
            {
                try
                {
                    return this.registros[columnName] != null ? this.registros[columnName].ToString() : string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
            else
            { return string.Empty; }
        }

        /// <summary>
        /// The default is returned only when the lookup throws or the connection is not open. A SQL
        /// NULL still yields an empty string, because DBNull is not null.
        /// </summary>
        public string GetString(string columnName, string defaultValue)
        {
            if (this.isOpened)
            {
                try
                {
                    return this.registros[columnName] != null ? this.registros[columnName].ToString() : defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
            else
            { return defaultValue; }
        }

        /// <summary>
        /// Parses the column's text form. "42" gives 42, while a NULL (empty text), "3.5" or a
        /// value beyond Int32 range gives null.
        /// </summary>
        public Int32? GetInt(Int32 columnIndex)
        {
            string s;
            Int32 i;
            Boolean b;
            if (this.isOpened)
            {
                s = this.GetString(columnIndex);
                b = Int32.TryParse(s, out i);
                if (b)
                    return i;
                else
                    return null;
            }
            else
            { return null; }
        }

        public Int32? GetInt(string columnName)
        {
            string s;
            Int32 i;
            Boolean b;
            if (this.isOpened)
            {
                s = this.GetString(columnName);
                b = Int32.TryParse(s, out i);
                if (b)
                    return i;
                else
                    return null;
            }
            else
            { return null; }
        }

        /// <summary>
        /// The return type is nullable, but this overload never returns null: any parse failure
        /// gives defaultValue.
        /// </summary>
        public Int32? GetInt(string columnName, Int32 defaultValue)
        {
            string s;
            Int32 i;
            if (this.isOpened)
            {
                s = this.GetString(columnName);
                return Int32.TryParse(s, out i) ? i : defaultValue;
            }
            else
            { return defaultValue; }
        }

		/// <summary>
		/// Both the provider's ToString and Double.TryParse use the current culture, so a value
		/// such as 3.5 round-trips whether the separator is a point or a comma.
		/// </summary>
		public Double? GetDouble(string columnName)
		{
			string s;
			Double i;
			Boolean b;
			if (this.isOpened)
			{
				s = this.GetString(columnName);
                b = Double.TryParse(s, out i);
				if (b)
					return i;
				else
					return null;
			}
			else
			{ return null; }
		}

		/// <summary>
		/// Returns defaultValue on a NULL column, on unparsable text or when the connection is not
		/// open.
		/// </summary>
		public Double? GetDouble(string columnName, Double defaultValue)
		{
			string s;
			Double i;
			if (this.isOpened)
			{
				s = this.GetString(columnName);
                return Double.TryParse(s, out i) ? i : defaultValue;
			}
			else
			{ return defaultValue; }
		}

		/// <summary>
		/// The column's text and the parse both use the current culture. An empty string from a
		/// NULL column does not parse, so this gives null.
		/// </summary>
		public DateTime? GetDate(string columnName)
        {
            string s;
            DateTime d;
            Boolean b;
            if (this.isOpened)
            {
                s = this.GetString(columnName);
                b = DateTime.TryParse(s, out d);
                if (b)
                    return d;
                else
                    return null;
            }
            else
            { return null; }
        }

        /// <summary>
        /// Returns defaultValue whenever the text doesn't parse as a date or the connection is not
        /// open.
        /// </summary>
        public DateTime? GetDate(string columnName, DateTime defaultValue)
        {
            string s;
            DateTime d;
            if (this.isOpened)
            {
                s = this.GetString(columnName);
                return DateTime.TryParse(s, out d) ? d : defaultValue;
            }
            else
            { return defaultValue; }
        }
        #endregion

        #region " Codigo para Override"
        /// <summary>
        /// Builds two lines for diagnostics. The first is the command text, "(" and each parameter
        /// name followed by a comma; the second holds each value followed by a comma. For example,
        /// "select ...(:P_MIN,:P_MAX," then "1,10,". The result is empty before any Prepare.
        /// </summary>
        public override string ToString()
        {
            StringBuilder oResult = new StringBuilder();
            if (this.sentencia != null)
            {
                oResult.Append(this.sentencia.CommandText + "(");
                foreach (OracleParameter oParam in this.sentencia.Parameters)
                {
                    oResult.Append(oParam.ParameterName + ",");
                }
                oResult.AppendLine();
                foreach (OracleParameter oParam in this.sentencia.Parameters)
                {
                    oResult.Append(oParam.Value + ",");
                }
            }
            return oResult.ToString();
        }
        #endregion
    }
}
