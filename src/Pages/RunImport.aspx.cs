/*
 * Back-office page that imports rows from an uploaded xlsx file, using an import profile chosen
 * from a drop-down. The click handler checks the profile and the file type. The upload is then
 * saved under a unique name in a temporary folder, read, and deleted whether or not reading
 * succeeds. Reading first validates the header row against the profile. It then hands each
 * following row, as a header-to-value dictionary, to the importer that matches the profile's
 * import type, and counts successes and failures. The chosen profile id lives in a field that the
 * click handler sets, so it must be set before the file is read.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using CMS.DataEngine;
using CMS.EventLog;
using CMS.Helpers;
using CMS.Membership;
using CMS.UIControls;
using System.Web;
using System.Web.UI.WebControls;
using OfficeOpenXml;
using System.IO;
using System.Collections.Generic;
using BelreRia.Helpers;
using BelreRia.BelreRia.CMSModules.Importers;

namespace BelreRia.Pages
{
  [UIElement("BelreRia", "BelreRia")]
  public partial class RunImport : CMSDeskPage
  {
    #region Variables
    private readonly List<string> _zipFormats = new List<string>
    {
      "application/zip",
      "multipart/x-zip",
      "application/zip-compressed",
      "application/x-zip-compressed",
      "application/octet-stream"
    };

    /// <summary>
    /// Application-relative path, mapped to a physical folder with Server.MapPath and created on
    /// first use.
    /// </summary>
    private string TempDirectory = "~/Distinction/tempupload";
    private int _profileId = 0;
    #endregion

    #region EventHandlers

    protected void Page_Load(object sender, EventArgs e)
    {
      // Binding only on the first request lets postbacks keep the user's selection through view
      // state.
      if (!Page.IsPostBack)
      {
        List<ProfileInfo> profiles = ProfileInfoProvider.GetProfiles().TypedResult.ToList();
        List<ListItem> items = new List<ListItem>
        {
          new ListItem("--- Select Profile ---", "0")
        };
        // Profile ids become item values, so the placeholder's value 0 is caught by the check in
        // the click handler.
        items.AddRange(profiles.Select(p => new ListItem(p.ProfileDisplayName, p.ProfileID.ToString())));
        ddlSelectProfile.DataTextField = "text";
        ddlSelectProfile.DataValueField = "value";
        ddlSelectProfile.DataSource = items;
        ddlSelectProfile.DataBind();
      }
    }

    protected void btnImportFile_Click(object sender, EventArgs e)
    {
      HttpContext.Current.Server.ScriptTimeout = 28800; //8 hours
      // A value that fails to parse leaves 0, which the next check rejects just like the
      // placeholder.
      int.TryParse(ddlSelectProfile.SelectedValue, out _profileId);
      if (_profileId <= 0)
      {
        lblError.Text = "Please select a valid import profile";
        return;
      }
      if (UploadFile.FileBytes.Length > 0)
      {
        // Only the exact xlsx MIME type reported by the browser is accepted; any other type is
        // refused with a message.
        if (UploadFile.PostedFile.ContentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
        {
          FileUploadXlsx(UploadFile);
        }
        else
        {
          lblError.Text = "Please upload a valid XLSX inputfile.";
        }
      }
      else
      {
        lblError.Text = "Please upload a inputfile.";
      }
    }

    /// <summary>
    /// Every upload gets a file of its own in the temp folder, so two imports at once never share
    /// one.
    /// </summary>
    private void FileUploadXlsx(FileUpload file)
    {
      var xlsxFile = "";
      try
      {
        if (!Directory.Exists(Server.MapPath(TempDirectory))) Directory.CreateDirectory(Server.MapPath(TempDirectory));

        // If saving fails, the error is shown and nothing is read.
        xlsxFile = Server.MapPath(TempDirectory + "/import-" + Guid.NewGuid().ToString("N") + ".xlsx");
        file.SaveAs(xlsxFile);
      }
      catch (Exception x)
      {
        lblError.Text = string.Format("An error was encountered saving file to {0}: {1}", TempDirectory, x.Message);
        EventLogProvider.LogException("BelreRia", "FILEUPLOAD", x);
        return;
      }

      try
      {
        ReadExcelFile(xlsxFile);
      }
      catch (Exception x)
      {
        lblError.Text = string.Format("An error was encountered processing inputfile: {0}", x.Message);
        EventLogProvider.LogException("BelreRia", "READEXCELFILE", x);
      }
      finally
      {
        // Runs whether reading succeeded or threw, so the temporary copy is removed once reading
        // has been attempted.
        if (!string.IsNullOrEmpty(xlsxFile)) File.Delete(xlsxFile);
      }


    }

    private void ReadExcelFile(string excelFile)
    {
      int totalRows = 0;
      int totalSuccess = 0;
      int totalErrors = 0;

      using (ExcelPackage excelFileImport = new ExcelPackage(new FileInfo(excelFile)))
      {
        // Recalculating first makes formula cells show values computed from the current workbook.
        excelFileImport.Workbook.Calculate();
        var sheet = excelFileImport.Workbook.Worksheets.FirstOrDefault();
        if (sheet == null)
        {
          throw new Exception("First sheet in Excel inputfile is null.");
        }

        // Dimension spans the used cells. Its first row is the header row and every later row is
        // data, so a used range of A1:D11 gives headers from A1:D1 and 10 data rows.
        var start = sheet.Dimension.Start;
        var end = sheet.Dimension.End;

        List<string> headers = new List<string>();

        // Blank headers stay in the list, so its positions line up with the sheet's columns when
        // validated.
        for (int col = start.Column; col <= end.Column; col++)
        {
          headers.Add(GetHeader(col, sheet));
        }

        bool isValid = ImportHelper.ValidateSpreadsheetFormat(headers, _profileId);

        if (!isValid)
        {
          // Returning here leaves the using block before any row is imported and skips the
          // summary.
          ShowText("IMPORT FAILED: Spreadsheet does not match import profile. See event log for more details.");
          return;
        }

        ShowText("Valid spreadsheet. Starting Import...");
        EventLogProvider.LogInformation("BelreRia", "STARTIMPORT", string.Format("Starting import of {0}.", excelFile));

        var importType = ImportHelper.GetImportType(_profileId);
        bool success = false;

        // A sheet with only a header row skips this loop, never reaches the importer switch, and
        // reports 0 rows processed.
        for (int row = start.Row + 1; row <= end.Row; row++)
        {
          totalRows++;
          Dictionary<string, object> rowData = new Dictionary<string, object>();
          for (int col = start.Column; col <= end.Column; col++)
          {
            string headerName = GetHeader(col, sheet);
            // Cells under a blank header are left out of the row's dictionary.
            if (!string.IsNullOrEmpty(headerName))
            {
              try
              {
                // Text is the cell's formatted display text, which is HTML-encoded before it
                // reaches the importer.
                var cellData = HTMLHelper.HTMLEncode(sheet.Cells[row, col].Text);
                rowData.Add(headerName, cellData);
              }
              catch
              {
                // Dictionary.Add throws when a header appears twice. Only the first column with
                // that header keeps its value, and each repeat is reported again on every row.
                ShowText(string.Format("Unknown Column: \"{0}\" appears as a column header in Excel but is unknown to the application - column ignored", headerName));
              }
            }
          }
          IBaseImporter importer;
          // The import type is fixed for the whole file, but a new importer is built for every
          // row. An unmapped type throws on the first data row, and the caller's catch reports it.
          switch (importType)
          {
            case ImportTypeEnum.OBJECT:
              importer = new DataClassImporter();
              break;
            case ImportTypeEnum.TREENODE:
              importer = new TreeNodeImporter();
              break;
            case ImportTypeEnum.SKUTREENODE:
              importer = new SkuTreeNodeImporter();
              break;
            case ImportTypeEnum.CUSTOMTABLE:
              importer = new CustomTableImporter();
              break;
            case ImportTypeEnum.BIZFORM:
              importer = new BizFormImporter();
              break;
            default:
              throw new NotSupportedException("Unsupported import type.");
          }

          // A false result only counts as an error; the loop carries on with the next row.
          success = importer.Execute(rowData, _profileId);

          if (success) totalSuccess++;
          else totalErrors++;
        }
      }

      StringBuilder sb = new StringBuilder();
      sb.AppendLine(string.Format("Import complete. {0} rows processed.", totalRows));
      sb.AppendLine(string.Format("{0} rows successfully imported.", totalSuccess));
      sb.AppendLine(string.Format("{0} rows returned an error.", totalErrors));
      sb.AppendLine("See event log for more details.");
      ShowText(sb.ToString());
      EventLogProvider.LogInformation("BelreRia", "ENDIMPORT", sb.ToString());
    }

    private string GetHeader(int col, ExcelWorksheet sheet)
    {
      // Header text is taken from the used range's first row and trimmed, so " Name " and "Name"
      // give the same key.
      return sheet.Cells[sheet.Dimension.Start.Row, col].Text.Trim();
    }

    private void ShowText(string text)
    {
      // Appends rather than replaces, so the messages from one import build up in order.
      status.Text += text + "\n\r";
    }

    #endregion

  }
}
