<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RunImport.aspx.cs" Inherits="BelreRia.Pages.RunImport" %>

<!DOCTYPE html>
<html>
<head>
  <title>Import</title>
</head>
<body>
  <form runat="server" enctype="multipart/form-data">
    <p><asp:Label ID="lblError" runat="server" EnableViewState="false" ForeColor="Red" /></p>
    <p>
      <asp:Label ID="lblProfile" runat="server" AssociatedControlID="ddlSelectProfile" Text="Import profile:" />
      <asp:DropDownList ID="ddlSelectProfile" runat="server" />
    </p>
    <p>
      <asp:FileUpload ID="UploadFile" runat="server" />
      <asp:Button ID="btnImportFile" runat="server" Text="Import" OnClick="btnImportFile_Click" />
    </p>
    <asp:Panel ID="pnlProgress" runat="server">
      <asp:TextBox ID="status" runat="server" TextMode="MultiLine" Rows="12" Columns="100" ReadOnly="true" EnableViewState="false" />
    </asp:Panel>
  </form>
</body>
</html>
