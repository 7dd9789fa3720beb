namespace BelreRia.Pages
{
  public partial class RunImport
  {
    protected global::System.Web.UI.WebControls.Label lblError;

    protected global::System.Web.UI.WebControls.Label lblProfile;

    protected global::System.Web.UI.WebControls.DropDownList ddlSelectProfile;

    protected global::System.Web.UI.WebControls.FileUpload UploadFile;

    protected global::System.Web.UI.WebControls.Button btnImportFile;

    protected global::System.Web.UI.WebControls.Panel pnlProgress;

    protected global::System.Web.UI.WebControls.TextBox status;
  }
}
