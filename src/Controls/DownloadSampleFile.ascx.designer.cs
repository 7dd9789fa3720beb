namespace BelreRia.Controls
{
  public partial class DownloadSampleFile
  {
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.WebControls.Button btnDownloadSample;
  }
}
