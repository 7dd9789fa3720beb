<%@ Page Language="C#" %>
<%@ Import Namespace="BelreRia" %>
<%@ Import Namespace="CMS.FormControls" %>
<%@ Import Namespace="CMS.Helpers" %>
<%-- Part of the stand-in for the CMS host (stubs/): the host's profile form, reduced to the field
     ProfileDownloadSample, which holds the DownloadSampleFile form control. --%>
<script runat="server">
  protected void Page_Init(object sender, EventArgs e)
  {
    var profile = ProfileInfoProvider.GetProfileInfo(ValidationHelper.GetInteger(Request.QueryString["profileid"], 0));
    profileName.Text = profile == null ? "No such profile" : HttpUtility.HtmlEncode(profile.ProfileDisplayName);
    var control = FormControlLoader.LoadFormControl(this, "~/CMSModules/BelreRia/Controls/DownloadSampleFile.ascx", profile);
    control.ID = "ProfileDownloadSample";
    field.Controls.Add(control);
  }
</script>
<!DOCTYPE html>
<html>
<head>
  <title>Edit profile</title>
</head>
<body>
  <form runat="server">
    <asp:ScriptManager runat="server" />
    <h1><asp:Literal ID="profileName" runat="server" /></h1>
    <asp:PlaceHolder ID="field" runat="server" />
  </form>
</body>
</html>
