/*
 * Form control that offers a sample spreadsheet for the import profile passed in as the form's
 * Data object. On load it reads the profile's columns. It hides the download button when the
 * profile has none, or when Data cannot be read as a profile, and logs that second case. The click
 * handler reads the same columns again in their configured order, builds an xlsx from them and
 * streams it to the browser. It then ends the response so no page markup follows the file.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CMS.FormEngine.Web.UI;
using CMS.FormControls;
using CMS.Base.Web.UI;
using CMS.SiteProvider;
using CMS.DataEngine;
using CMS.EventLog;
using OfficeOpenXml;
using System.Collections.Generic;
using CMS.Membership;

namespace BelreRia.Controls
{
  public partial class DownloadSampleFile : FormEngineUserControl
  {
    /// <summary>
    /// Set from Data in both handlers, because each request builds a new control instance.
    /// </summary>
    private ProfileInfo _profileInfo;

    public override object Value
    {
      get;
      set;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
      try
      {
        // Throws when Data is not a ProfileInfo, or on the ProfileID read below when Data is null.
        // The catch turns either case into a hidden button.
        _profileInfo = (ProfileInfo)Data;
        List<ProfileColumnInfo> profileColumns = ProfileColumnInfoProvider.GetProfileColumns()
          .WhereEquals("ProfileColumnProfileID", _profileInfo.ProfileID)
          .OrderBy("ProfileColumnOrder")
          .TypedResult.ToList();
        // A profile with no columns would give an empty sheet, so the button is hidden instead.
        if (!profileColumns.Any())
          btnDownloadSample.Visible = false;
          
      }
      catch (Exception ex)
      {
        string errorMessage = string.Format("DownloadSampleFile Form control can only be used for {0} class.", ProfileInfo.OBJECT_TYPE);
        EventLogProvider.LogException("FormControl", "DOWNLOADSAMPLEFILE", ex, SiteContext.CurrentSiteID, errorMessage);
        btnDownloadSample.Visible = false;
        // Returning here skips the page-loaded script registration below.
        return;
      }

      ScriptHelper.RegisterPageLoadedEvent(Page);
    }

    protected void btnDownloadSample_Click(object sender, EventArgs e)
    {
      ScriptHelper.RegisterPageLoadedEvent(Page);
      _profileInfo = (ProfileInfo)Data;
      List<ProfileColumnInfo> profileColumns = ProfileColumnInfoProvider.GetProfileColumns()
       .WhereEquals("ProfileColumnProfileID", _profileInfo.ProfileID)
       .OrderBy("ProfileColumnOrder")
       .TypedResult.ToList();

      using (ExcelPackage excelFileExport = new ExcelPackage())
      {
        var sheetExport = excelFileExport.Workbook.Worksheets.Add(_profileInfo.ProfileDisplayName);
        for (int i = 0; i < profileColumns.Count; i++)
        {
          // EPPlus cells are 1-based, so list item i goes to sheet column i + 1. Row 1 holds the
          // bold column name and row 2 the italic sample, so columns Name and Price give headers
          // in A1:B1 and samples in A2:B2.
          sheetExport.Cells[1, i + 1].Value = profileColumns[i].ProfileColumnName;
          sheetExport.Cells[1, i + 1].Style.Font.Bold = true;
          sheetExport.Cells[2, i + 1].Value = profileColumns[i].ProfileColumnSampleData;
          sheetExport.Cells[2, i + 1].Style.Font.Italic = true;
        }

        Response.Clear();
        // The file name comes from the profile code name, so code name Products gives
        // Products.xlsx.
        Response.AddHeader("Content-Disposition", "attachment; filename=" + _profileInfo.ProfileCodeName + ".xlsx");
        Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        Response.BinaryWrite(excelFileExport.GetAsByteArray());
        // Ending the response keeps the page's own HTML out of the downloaded bytes.
        Response.End();
      }
    }

  }
}
