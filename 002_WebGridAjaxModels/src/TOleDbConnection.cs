using System;
using System.Data;
using System.Data.OleDb;

namespace WebGridAjax.Models
{
    public class TOleDbConnection : IDisposable
    {
        //Para la conexion a utilizar
        private string connectionString;

        //El objeto conexión
        private OleDbConnection conexion;

        //Si está conectado o no con la BBDD
        private bool isOpened;

        //En el caso de existir una transacción
        private OleDbTransaction transaccion;

        //Si se ha abierto algún transactor
        private bool isTranOpened;

        //El objeto del tipo comando
        private OleDbCommand sentencia;

        //El objeto para crear el reader
        private OleDbDataReader registros;

        //Para los procedimientos almacenados
        private OleDbParameter returnValue;

        //Para detectar llamadas redundantes a Dispose
        private bool disposedValue = false;

        /// <summary>
        /// Constructor de la conexion a la bbdd
        /// </summary>
        /// <param name="connectionString">Cadena de conexion a la bbdd</param>
        public TOleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;

            isOpened = false;
            isTranOpened = false;
        }

        /// <summary>
        /// Constructor de la conexión a la bbdd
        /// </summary>
        /// <param name="provider">Nombre del proveedor</param>
        /// <param name="usuario">Usuario de conexion a la bbdd</param>
        /// <param name="password">Password de conexion a la bbdd</param>
        /// <param name="bd">Nombre de la base de datos</param>
        public TOleDbConnection(string provider, string usuario, string password, string bd)
        {
            // The builder quotes values that contain separators such as ';' or '=', so a password
            // with those characters cannot break the connection string.
            OleDbConnectionStringBuilder ocsb = new OleDbConnectionStringBuilder();
            ocsb.Provider = provider;
            ocsb["user id"] = usuario;
            ocsb["password"] = password;
            ocsb.DataSource = bd;

            connectionString = ocsb.ConnectionString;

            isOpened = false;
            isTranOpened = false;
        }


        #region IDisposable


        //Este código se añade para implementar correctamente el modelo desechable. 
        public void Dispose()
        {
            //No cambie este código. Coloque el código de limpieza en el método anterior Dispose(bool dispos...
            Dispose(true);
            // Once Dispose has released everything, the finalizer has nothing left to do, so it is
            // skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The transaction is only disposed while the flag is set. Close clears the
                    // flag, so after Close only the connection is handled here.
                    if (isTranOpened)
                    {
                        transaccion.Dispose();
                    }

                    if (conexion != null)
                    {
                        conexion.Close();
                    }
                }
            }
            // This is set on both the Dispose and the finalizer paths. On the finalizer path,
            // disposing is false and no managed object is touched, because those objects may
            // already have been finalized.
            this.disposedValue = true;
        }

        ~TOleDbConnection()
        {
            //No cambie este código. Coloque el código de limpieza en Dispose(bool disposing) anterior.
            Dispose(false);
        }
        #endregion


        #region Connection

        /// <summary>
        /// Abrir la conexión
        /// </summary>
        public void Open()
        {
            try
            {
                // Every Open builds a new connection object and overwrites the field, so each Open
                // must be matched by one Close.
                conexion = new OleDbConnection(connectionString);
                conexion.Open();

                isOpened = true;
            }
            catch (OleDbException ex)
            {
                isOpened = false;
                throw ex;
            }
            catch (Exception ex)
            {
                isOpened = false;
                throw ex;
            }
        }

        /// <summary>
        /// Cerrar la conexion
        /// </summary>
        public void Close()
        {
            try
            {
                // Close transaction
                if (isTranOpened)
                {
                    // Only the reference is dropped; no commit or rollback is issued here. The
                    // flag is reset so Dispose will not touch this transaction again.
                    transaccion = null;
                    isTranOpened = false;
                }

                // Close connection
                if (isOpened)
                {
                    // The connection may be set even when isOpened is false, for example after a
                    // failed Open, so disposal below is checked separately.
                    conexion.Close();
                }

                // Dispose connection object
                if (conexion != null)
                {
                    conexion.Dispose();
                }
            }
            catch
            {
                conexion = null;
            }

            // This runs even when closing failed, so all later calls treat the object as
            // disconnected.
            isOpened = false;
        }
        #endregion


        #region Transaction

        /// <summary>
        /// Inicia una transaccion
        /// </summary>
        public void BeginTran()
        {
            // A transaction needs an open connection, so Open must come before BeginTran.
            if (isOpened)
            {
                try
                {
                    transaccion = conexion.BeginTransaction();

                    isTranOpened = true;
                }
                catch (OleDbException ex)
                {
                    isTranOpened = false;
                    throw ex;
                }
                catch (Exception ex)
                {
                    isTranOpened = false;
                    throw ex;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Confirmar la transacción
        /// </summary>
        public void CommitTran()
        {
            if (isOpened)
            {
                try
                {
                    // Without an open transaction, nothing is committed.
                    if (isTranOpened)
                    {
                        transaccion.Commit();
                    }
                }
                catch (OleDbException ex)
                {
                    if (isTranOpened)
                    {
                        RollBackTran();
                    }
                    throw ex;
                }
                catch (Exception ex)
                {
                    RollBackTran();
                    throw ex;
                }
                finally
                {
                    // The finished transaction is dropped, so later commands run outside it.
                    if (transaccion != null) transaccion.Dispose();
                    transaccion = null;
                    isTranOpened = false;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Deshacer la transacción
        /// </summary>
        public void RollBackTran()
        {
            if (isOpened)
            {
                try
                {
                    // Without an open transaction, nothing is rolled back.
                    if (isTranOpened)
                    {
                        transaccion.Rollback();
                    }
                }
                catch (OleDbException ex)
                {
                    if (isTranOpened)
                    {
                        transaccion.Dispose();
                    }
                    throw ex;
                }
                catch (Exception ex)
                {
                    if (isTranOpened)
                    {
                        transaccion.Dispose();
                    }
                    throw ex;
                }
                finally
                {
                    if (transaccion != null) transaccion.Dispose();
                    transaccion = null;
                    isTranOpened = false;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region Prepare
        /// <summary>
        /// Preparar la ejecución de la sql o procedimiento almacenado
        /// </summary>
        /// <param name="sql">La sql o el nombre del procedimiento almacenado</param>
        /// <param name="tipo">El tipo de comando</param>
        public void Prepare(string sql, CommandType tipo)
        {
            // Each Prepare replaces the previous command and drops its parameters, so parameters
            // must be added after Prepare.
            if (isOpened)
            {
                try
                {
                    this.sentencia = new OleDbCommand();
                    returnValue = null;

                    sentencia.Connection = conexion;
                    sentencia.CommandType = tipo;
                    // When no transaction is open this is null. The command only joins a
                    // transaction if BeginTran ran before Prepare; a command prepared earlier
                    // keeps whatever transaction was current when it was built.
                    sentencia.Transaction = transaccion;
                    sentencia.CommandText = sql;
                }
                catch (OleDbException ex)
                {
                    sentencia.Dispose();
                    throw ex;
                }
                catch (Exception ex)
                {
                    sentencia.Dispose();
                    throw ex;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion


        #region AddParameters

        #region AddParameter
        /// <summary>
        /// Añadir parámetro indicando el nombre y el valor
        /// </summary>
        /// <param name="nombre">Nombre del parámetro</param>
        public void AddParameter(string nombre, object value)
        {
            if (isOpened)
            {
                // Without a prepared command, the parameter is ignored and no error is raised.
                if (this.sentencia != null)
                {
                    OleDbParameter parametro = this.sentencia.CreateParameter();

                    parametro.Value = value;
                    parametro.ParameterName = nombre;

                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Añadir parámetro indicando el nombre y el tipo
        /// </summary>
        /// <param name="nombre">Nombre del parámetro</param>
        /// <param name="tipo">Tipo de datos</param>
        public void AddParameter(string nombre, object value, OleDbType tipo)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    OleDbParameter parametro = this.sentencia.CreateParameter();

                    parametro.ParameterName = nombre;
                    // An explicit OleDbType overrides the type the provider would otherwise infer
                    // from the value.
                    parametro.OleDbType = tipo;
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
        /// Añadir parámetro indicando nombre, tipo y dirección
        /// </summary>
        /// <param name="nombre">Nombre del parámetro</param>
        /// <param name="tipo">Tipo de datos</param>
        /// <param name="direccion">Dirección del parámetro</param>
        public void AddParameter(string nombre, object value, OleDbType tipo, ParameterDirection direccion)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    OleDbParameter parametro = this.sentencia.CreateParameter();

                    parametro.ParameterName = nombre;
                    parametro.OleDbType = tipo;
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
        /// Añadir parámetro indicando nombre, tipo y el tamaño
        /// </summary>
        /// <param name="nombre">Nombre del parámetro</param>
        /// <param name="tipo">Tipo de datos</param>
        /// <param name="size">Tamaño del parámetro</param>
        public void AddParameter(string nombre, object value, OleDbType tipo, int size)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    OleDbParameter parametro = this.sentencia.CreateParameter();

                    parametro.ParameterName = nombre;
                    parametro.OleDbType = tipo;
                    parametro.Value = value;
                    // Size matters mainly for variable-length types, and for output parameters it
                    // sets the buffer available to the value that comes back.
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
        /// Añadir parámetro indicando nombre, tipo, tamaño y dirección
        /// </summary>
        /// <param name="nombre">Nombre del parámetro</param>
        /// <param name="tipo">Tipo de datos</param>
        /// <param name="size">Tamaño del parámetro</param>
        /// <param name="direccion">Dirección del parámetro</param>
        public void AddParameter(string nombre, object value, OleDbType tipo, int size, ParameterDirection direccion)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    OleDbParameter parametro = this.sentencia.CreateParameter();

                    parametro.ParameterName = nombre;
                    parametro.OleDbType = tipo;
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
        /// Añadir un parámetro vacio
        /// </summary>
        /// <param name="nombre">Nombre del parámetro</param>
        public void AddNullParameter(string nombre)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    OleDbParameter parametro = this.sentencia.CreateParameter();

                    // DBNull, not null, is what sends SQL NULL to the provider.
                    parametro.Value = DBNull.Value;
                    parametro.ParameterName = nombre;

                    this.sentencia.Parameters.Add(parametro);
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region AddReturnValue
        /// <summary>
        /// Para añadir un return value
        /// </summary>
        /// <param name="tipo">Tipo del valor de salida</param>
        public void AddReturnValue(OleDbType tipo)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    returnValue = this.sentencia.CreateParameter();
                    returnValue.OleDbType = tipo;
                    // The value is filled in by ExecuteProcedure; callers read it through that
                    // method's result.
                    returnValue.Direction = ParameterDirection.ReturnValue;

                    // The return value may be added before or after the other parameters; either
                    // way it ends up at index 0.
                    if (this.sentencia.Parameters.Count > 0)
                    {
                        // OLE DB binds parameters by position, so the return value has to be the
                        // first parameter; inserting at 0 puts it ahead of any parameters already
                        // added.
                        this.sentencia.Parameters.Insert(0, returnValue);
                    }
                    else
                    {
                        this.sentencia.Parameters.Add(returnValue);
                    }
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Para añadir el return value
        /// </summary>
        /// <param name="tipo">Tipo del valor de salida</param>
        /// <param name="size">Tamaño del tipo del valor de salida</param>
        public void AddReturnValue(OleDbType tipo, int size)
        {
            if (isOpened)
            {
                if (this.sentencia != null)
                {
                    returnValue = this.sentencia.CreateParameter();
                    returnValue.OleDbType = tipo;
                    returnValue.Size = size;
                    returnValue.Direction = ParameterDirection.ReturnValue;

                    if (this.sentencia.Parameters.Count > 0)
                    {
                        // Same rule as the other overload: the return value goes to position 0 so
                        // the provider binds it before the input and output parameters.
                        this.sentencia.Parameters.Insert(0, returnValue);
                    }
                    else
                    {
                        this.sentencia.Parameters.Add(returnValue);
                    }
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion
        #endregion

        #region Execute
        /// <summary>
        /// Ejecuta el comando
        /// </summary>
        public void Execute()
        {
            if (isOpened)
            {
                // With no prepared command, nothing is executed and no error is raised.
                if (sentencia != null)
                {
                    sentencia.ExecuteNonQuery();
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Ejecuta el comando con la posibilidad de seguir o no después del mismo si no se actualiza ningún registro
        /// </summary>
        /// <param name="noRowException">Continuar o no</param>
        public void Execute(bool noRowException)
        {
            if (isOpened)
            {
                if (sentencia != null)
                {
                    int rows = sentencia.ExecuteNonQuery();
                    // ExecuteNonQuery returns -1 for statements that are not INSERT, UPDATE or
                    // DELETE, so with noRowException set those statements also throw here, just
                    // like an update that touched zero rows.
                    if (rows <= 0 && noRowException)
                    {
                        throw new Exception("No se ha actualizado ninguna fila");
                    }
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Ejecuta el comando para los procedimientos almacenados
        /// </summary>
        /// <returns>El valor de salida del procedimiento almacenado</returns>
        public String ExecuteProcedure()
        {
            if (isOpened)
            {
                if (sentencia != null)
                {
                    // The return value parameter is only filled after execution. It exists only if
                    // AddReturnValue ran on this command, since Prepare clears it.
                    sentencia.ExecuteNonQuery();

                    // A procedure that returns SQL NULL yields DBNull here, not null, so this
                    // check passes and the result is the text DBNull gives, which is empty.
                    if (returnValue != null && returnValue.Value != null)
                    {
                        return returnValue.Value.ToString();
                    }
                    else
                    {
                        throw new Exception("Error al ejecutar la funcion " + sentencia.CommandText);
                    }
                }
                else
                {
                    // Unlike Execute, this overload raises an error when no command has been
                    // prepared.
                    throw new Exception("No se ha indicado ninguna funcion que ejecutar");
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Obtiene el Reader del Command 
        /// </summary>
        public void Fetch()
        {
            if (isOpened)
            {
                if (sentencia != null)
                {
                    registros = sentencia.ExecuteReader();
                    // Fetch leaves the reader on the first row, so callers read columns right
                    // after Fetch without calling Next. An empty result throws instead of
                    // returning false.
                    if (!Next())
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
        /// Obtiene el Reader del Command
        /// </summary>
        public void FetchAll()
        {
            if (isOpened)
            {
                if (sentencia != null)
                {
                    // Unlike Fetch, the reader is left before the first row, so the caller must
                    // call Next before reading any column.
                    registros = sentencia.ExecuteReader();
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }

        /// <summary>
        /// Lee la siguiente linea del Reader
        /// </summary>
        /// <returns>Si se ha leído una línea</returns>
        public bool Next()
        {
            if (isOpened)
            {
                // The reader is closed and disposed once there is no row left to read, so with an
                // empty result the first Next returns false.
                if (registros.HasRows && registros.Read())
                {
                    return true;
                }
                else
                {
                    registros.Close();
                    registros.Dispose();
                    return false;
                }
            }
            else
            {
                throw new Exception("No se ha conectado con la BBDD");
            }
        }
        #endregion

        #region SqlReader
        #region String

        /// <summary>
        /// Lee un registro de tipo String
        /// </summary>
        /// <param name="columnIndex">El index de la columna que se quiere obtener</param>
        /// <returns>El String leído</returns>
        public String GetString(int columnIndex)
        {
            // When disconnected, the getters return their empty or default value instead of
            // throwing.
            if (isOpened)
            {
                try
                {
                    // A SQL NULL column comes back as DBNull, which is not null and gives an empty
                    // string through ToString. An unknown column, a bad index or a missing reader
                    // throws, and the catch turns that into an empty string as well.
                    return registros[columnIndex] != null ? registros[columnIndex].ToString() : string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Lee un registro de tipo String
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <returns>El String leído</returns>
        public String GetString(String columnName)
        {
            if (isOpened)
            {
                try
                {
                    return registros[columnName] != null ? registros[columnName].ToString() : string.Empty;

                }
                catch
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Lee un registro de tipo String
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <param name="defaultValue">El valor por defecto en caso de no ser encontrado</param>
        /// <returns>El String leído</returns>
        public String GetString(String columnName, String defaultValue)
        {
            if (isOpened)
            {
                try
                {
                    // The default is used only when the column cannot be read. A SQL NULL column
                    // is DBNull, so it returns an empty string, not defaultValue.
                    return registros[columnName] != null ? registros[columnName].ToString() : defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }
        #endregion
        #region Int
        /// <summary>
        /// Lee un registro de tipo Int
        /// </summary>
        /// <param name="columnIndex">El index de la columna que se quiere obtener</param>
        /// <returns>El int leído</returns>
        public int? GetInt(int columnIndex)
        {
            if (isOpened)
            {
                String value = this.GetString(columnIndex);
                int result;

                // Parsing goes through the text form of the value, so NULL, an empty string or
                // text like "12.5" all give null instead of an exception.
                if (int.TryParse(value, out result))
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Lee un registro de tipo int
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <returns>El int leído</returns>
        public int? GetInt(String columnName)
        {
            if (isOpened)
            {
                String value = this.GetString(columnName);
                int result;

                if (int.TryParse(value, out result))
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Lee un registro de tipo int
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <param name="defaultValue">El valor por defecto en caso de no ser encontrado</param>
        /// <returns>El int leído</returns>
        public int? GetInt(String columnName, int defaultValue)
        {
            if (isOpened)
            {
                String value = this.GetString(columnName);

                int result;
                // The default covers NULL values, unreadable columns and text that is not an
                // integer alike. For example "abc" gives defaultValue, while "7" gives 7.
                return int.TryParse(value, out result) ? result : defaultValue;
            }
            else
            {
                return defaultValue;
            }
        }
        #endregion
        #region Double
        /// <summary>
        /// Lee un registro de tipo double
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <returns>El double leído</returns>
        public double? GetDouble(string columnName)
        {
            if (isOpened)
            {
                string value = this.GetString(columnName);
                double result;

                // double.TryParse uses the current culture, so the decimal separator in the text
                // has to match the server's culture. For example "1,5" means 1.5 only under a
                // culture that uses a comma as the decimal separator.
                if (double.TryParse(value, out result))
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Lee un registro de tipo double
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <param name="defaultValue">El valor por defecto en caso de no ser encontrado</param>
        /// <returns>El Double leído</returns>
        public double? GetDouble(string columnName, double defaultValue)
        {
            if (isOpened)
            {
                string value = this.GetString(columnName);

                double result;
                // Any value that cannot be read or parsed, including NULL, gives defaultValue.
                return double.TryParse(value, out result) ? result : defaultValue;
            }
            else
            {
                return defaultValue;
            }
        }
        #endregion
        #region DateTime

        /// <summary>
        /// Lee un registro de tipo DateTime
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <returns>El DateTime leído</returns>
        public DateTime? GetDate(string columnName)
        {
            if (isOpened)
            {
                string value = this.GetString(columnName);
                DateTime result;

                // The value is turned to text with the current culture and parsed back with it. A
                // date column round-trips this way, but text in another culture's date format may
                // fail to parse and give null, or be read with day and month swapped.
                if (DateTime.TryParse(value, out result))
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Lee un registro de tipo DateTime
        /// </summary>
        /// <param name="columnName">Nombre de la columna que se quiere obtener</param>
        /// <param name="defaultValue">El valor por defecto en caso de no ser encontrado</param>
        /// <returns>El DateTime leído</returns>
        public DateTime? GetDate(string columnName, DateTime defaultValue)
        {
            if (isOpened)
            {
                string value = this.GetString(columnName);
                DateTime result;

                // Any value that cannot be read or parsed, including NULL, gives defaultValue.
                return DateTime.TryParse(value, out result) ? result : defaultValue;
            }
            else
            {
                return defaultValue;
            }
        }

        #endregion 
        #endregion SqlReader


        public override string ToString()
        {
            System.Text.StringBuilder list = new System.Text.StringBuilder();

            if (this.sentencia != null)
            {
                list.Append(this.sentencia.CommandText + "(");
                foreach (OleDbParameter parametro in this.sentencia.Parameters)
                {
                    list.Append(parametro.ParameterName + ",");
                }
                list.Append(")");
            }

            return list.ToString();
        }
    }
}
