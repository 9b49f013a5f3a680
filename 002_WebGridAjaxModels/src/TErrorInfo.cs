namespace WebGridAjax.Models
{
    /// <summary>
    /// The error code and message that a result carries to the page; 0 and empty mean no error.
    /// </summary>
    public class TErrorInfo
    {
        #region " Miembros privados"
        private int _ErrorCode;
        private string _ErrorMensaje;
        #endregion

        public TErrorInfo()
        {
            this.Clear();
        }

        #region " Miembros públicos"
        public int ErrorCode { get { return _ErrorCode; } set { _ErrorCode = value; } }
        public string ErrorMensaje { get { return _ErrorMensaje; } set { _ErrorMensaje = value; } }
        #endregion

        #region " Funciones públicas"
        public virtual void Clear()
        {
            this.ErrorCode = 0;
            this.ErrorMensaje = string.Empty;
        }
        #endregion
    }
}
