<%@ Page Language="C#" %>
<%@ Register TagPrefix="cl" Namespace="controlLib" Assembly="controlLib" %>
<!DOCTYPE html>
<html>
<head><title>MaskedTextBox example</title></head>
<body>
<form id="form1" runat="server">
  <p>Age: <cl:MaskedTextBox ID="Age" runat="server" DataType="IntegerOnly" Required="true"
      ErrorMessage="Age must be a whole number" RequiredErrorMessage="Age is required" /></p>
  <p>First name: <cl:MaskedTextBox ID="FirstName" runat="server" DataType="StringOnly"
      ErrorMessage="First name takes letters only" /></p>
  <p>Email: <cl:MaskedTextBox ID="Email" runat="server" DataType="EmailAddress"
      ErrorMessage="Email is not an address" /></p>
  <p>Zip: <cl:MaskedTextBox ID="Zip" runat="server" DataType="USZipCode"
      ErrorMessage="Zip must be 12345 or 12345-6789" /></p>
  <asp:Button ID="Submit" runat="server" Text="Submit" />
</form>
</body>
</html>
