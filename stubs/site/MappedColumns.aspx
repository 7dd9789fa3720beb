<%@ Page Language="C#" %>
<%@ Import Namespace="BelreRia" %>
<%@ Import Namespace="BelreRia.Extenders" %>
<%@ Import Namespace="CMS.Helpers" %>
<%@ Register Assembly="CMS" Namespace="CMS.UIControls" TagPrefix="cms" %>
<%-- Part of the stand-in for the CMS host (stubs/): the host's listing of a profile's mapped columns,
     with the module's MappedColumnsExtender attached to its grid. --%>
<script runat="server">
  protected void Page_Init(object sender, EventArgs e)
  {
    grid.WhereEquals("MappedColumnProfileID", ValidationHelper.GetInteger(Request.QueryString["profileid"], 0));
    grid.AddColumn("MappedColumnProfileColumnID", "Column", "#belreria.mappedcolumnheader");
    grid.AddColumn("MappedColumnFieldToAssign", "Field", null);
    grid.AddColumn("MappedColumnInputType", "Input", null);
    new MappedColumnsExtender().Init(grid);
  }
</script>
<!DOCTYPE html>
<html>
<head>
  <title>Mapped columns</title>
</head>
<body>
  <cms:UniGrid ID="grid" runat="server" ObjectType="belreria.mappedcolumn" />
</body>
</html>
