/*
 * Contract for importers: each turns one spreadsheet row into stored data for a profile and
 * returns whether it succeeded.
 */
using System;
using System.Collections.Generic;
using BelreRia.Models;
using CMS.Helpers;
using CMS.SiteProvider;
using CMS.DataEngine;

namespace BelreRia.BelreRia.CMSModules.Importers
{
  public interface IBaseImporter
  {
    Boolean Execute(Dictionary<string, object> rowData, int profileId);
  }
}
