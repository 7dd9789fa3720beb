<%@ Application Language="C#" %>
<%-- Part of the stand-in for the CMS host (stubs/): starts the host, and with it the module. --%>
<script runat="server">
  void Application_Start(object sender, EventArgs e)
  {
    CMS.DataEngine.CMSApplication.Init();
  }
</script>
