/*
 * Combines a text box with a required-field validator and a regular-expression validator, choosing
 * the pattern from the DataType enum. The property setters only store values. CreateChildControls
 * reads them and copies them onto freshly built child controls, so the pattern, messages and
 * display mode come from whatever values are held when that method runs.
 */
namespace controlLib
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// The numeric values 0 to 7 are used directly as indexes into arrRegEx, so adding or
    /// reordering members requires the same change to that array.
    /// </summary>
    public enum DataTypeEnum
    {
        IntegerOnly = 0, StringOnly = 1, EmailAddress = 2, WebAddress = 3, SSNNumber = 4, USZipCode = 5, DateMMDDYYY = 6, DateYYYMMDD = 7
    }

    [ToolboxData("<{0}:MaskedTextBox runat=\"server\" Required=\"true\" DataType=\"IntegerOnly\" > </{0}:MaskedTextBox>"), Designer("System.Web.UI.Design.WebControls", typeof(System.Web.UI.WebControls.TextBox)), ToolboxBitmap(typeof(System.Web.UI.WebControls.TextBox))]
    public class MaskedTextBox : System.Web.UI.WebControls.WebControl, System.Web.UI.INamingContainer
    {
        /// <summary>
        /// There are eight patterns, one per enum value and in the same order. DataType must stay
        /// within 0 to 7, or the lookup in CreateChildControls throws IndexOutOfRangeException.
        /// </summary>
        string[] arrRegEx = new string[] { @"^([-]|[0-9])[0-9]*$"
            , @"^[a-zA-Z]+$"
           , @"[\w-]+(?:\.[\w-]+)*@(?:[\w-]+\.)+[a-zA-Z]{2,7}"
           , @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?"
           , @"\d{3}-\d{2}-\d{4}"
           , @"\d{5}(-\d{4})?"
           , @"(0[1-9]|1[012])[- /.](0[1-9]|[12][0-9]|3[01])[- /.](19|20)\d\d"
           , @"(19|20)\d\d[- /.](0[1-9]|1[012])[- /.](0[1-9]|[12][0-9]|3[01])"
        };

        System.Web.UI.WebControls.RegularExpressionValidator _formatValidator;
        System.Web.UI.WebControls.RequiredFieldValidator _requiredValidator;
        System.Web.UI.WebControls.TextBox _textBox;
        private string _ErrorMessage = string.Empty;
        private string _RequiredErrorMessage = string.Empty;

        private DataTypeEnum _DataType;
        /// <summary>
        /// This one setting is copied to both validators, so they always share a display mode.
        /// </summary>
        private System.Web.UI.WebControls.ValidatorDisplay _Display = ValidatorDisplay.Dynamic;
        private string _ErrorMessageCssClass;

        /// <summary>
        /// This flag only decides whether the required validator is added to Controls. It does not
        /// change the format check.
        /// </summary>
        private bool _Required;

        public MaskedTextBox()
        {
        }

        /// <summary>
        /// Currently Supported DataType IntegerOnly,StringOnly,EmailAddress,WebAddress,SSNNumber,USZipCode,DateMMDDYYY,DateYYYMMDD
        /// </summary>
        [Category("Data"),
        Description("Text box DataType"),
        DefaultValue(DataTypeEnum.IntegerOnly)]
        public DataTypeEnum DataType
        {

            get
            {
                return _DataType;
            }
            set
            {
                _DataType = value;
            }
        }

        [Category("Data"),
        Description("Display Mode"),
        DefaultValue(ValidatorDisplay.Dynamic)]
        public System.Web.UI.WebControls.ValidatorDisplay Display
        {
            get
            {
                return _Display;
            }
            set
            {
                _Display = value;
            }
        }

        [Category("Data"),
        Description("Text box DataType"),
        DefaultValue(false)]
        public Boolean Required
        {
            get
            {
                return _Required;
            }
            set
            {
                _Required= value;
            }
        }
        [Category("Data"),
        Description("Error Message format"),
        DefaultValue("")]
        public string ErrorMessage
        {

            get
            {
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
            }

        }
        [Category("Data"),
        Description("Error Message for Required Validation"),
        DefaultValue("")]
        public string RequiredErrorMessage
        {

            get
            {
                return _RequiredErrorMessage;
            }
            set
            {
                _RequiredErrorMessage = value;
            }

        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void CreateChildControls()
        {
            // Clearing first means a repeated call rebuilds the three children instead of adding
            // duplicates.
            Controls.Clear();

            _textBox = new TextBox();
            _textBox.ID = "emailTextBox";

            _requiredValidator = new RequiredFieldValidator();
            _requiredValidator.ID = "emailRequiredValidator";
            _requiredValidator.ControlToValidate = _textBox.UniqueID;
            _requiredValidator.ErrorMessage = _RequiredErrorMessage;
            _requiredValidator.Display = _Display;

            _formatValidator = new RegularExpressionValidator();
            _formatValidator.ID = "emailFormatValidator";
            _formatValidator.ControlToValidate = _textBox.ID;
            // The enum value selects the pattern. For example, DataType = USZipCode (5) picks
            // arrRegEx[5], which requires five digits with an optional dash and four more.
            _formatValidator.ValidationExpression = arrRegEx[(int)_DataType];
            _formatValidator.ErrorMessage = _ErrorMessage;
            _formatValidator.Display = _Display;

            Controls.Add(_textBox);
            // The required validator is always built but only added when Required is true. A
            // RegularExpressionValidator does not flag empty input, so an empty box passes unless
            // this validator is present.
            if (_Required == true)
            {
                Controls.Add(_requiredValidator);
            }
            // The format validator is always added, after the text box, so the rendered order is
            // text box, optional required message, then format message.
            Controls.Add(_formatValidator);

        }
        
         protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }
    }

     }
