/*
 * These tests start the stub site as an external process through a class fixture, which all tests
 * in the class share, and talk to it over HTTP. The fixture copies the example data file to a
 * temporary path and passes it to the site in CMSDataFile, so imports write there and the tests
 * read the XML back. Import replays the RunImport page's hidden fields with a profile, the import
 * button and an optional upload, as a browser postback would. Sheet builds two-column workbooks
 * with OfficeOpenXml.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

using OfficeOpenXml;

using Xunit;

namespace BelreRia.Tests
{
    /// <summary>
    /// J5–J7 in the web site that stubs/site/run starts, on a free port, with a copy of the site's
    /// example data file.
    /// </summary>
    public class SiteTests : IClassFixture<SiteTests.Site>
    {
        /// <summary>
        /// This is the content type an upload must declare. Sending text/plain instead reaches the
        /// "valid XLSX" rejection.
        /// </summary>
        private const string XLSX = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        private readonly Site site;


        public SiteTests(Site site)
        {
            this.site = site;
        }


        [Fact]
        public void TheImportPageChecksItsInputThenImportsEachRowAndSumsUp()
        {
            byte[] sheet = Sheet("Email", "Name", "ann@example.org", "Ann", "bob@example.org", "Bob");

            // The checks run in turn: profile "0" is rejected, then a missing file, then a wrong
            // content type, and Name before Email breaks the required header order.
            Assert.Contains("Please select a valid import profile", Import("0", sheet, XLSX));
            Assert.Contains("Please upload a inputfile.", Import("1", null, null));
            Assert.Contains("Please upload a valid XLSX inputfile.", Import("1", sheet, "text/plain"));
            Assert.Contains("IMPORT FAILED: ", Import("1", Sheet("Name", "Email", "Ann", "ann@example.org"), XLSX));
            string summary = Import("1", sheet, XLSX);
            Assert.Contains("Import complete. 2 rows processed.", summary);
            Assert.Contains("2 rows successfully imported.", summary);
            // Re-importing with Ann renamed to Annie must update her contact, since the data file
            // holds only two rows afterwards.
            Import("1", Sheet("Email", "Name", "ann@example.org", "Annie", "bob@example.org", "Bob"), XLSX);

            var rows = XDocument.Load(site.DataFile).Root.Elements("example.contact");
            // Each contact carries Source "spreadsheet", a value that no sheet column supplies.
            Assert.Equal(new[] { "ann@example.org Annie spreadsheet", "bob@example.org Bob spreadsheet" },
                rows.Select(r => r.Element("Email").Value + " " + r.Element("Name").Value + " " + r.Element("Source").Value));
        }


        [Fact]
        public async Task TheSampleFileHasTheProfileColumnsAndTheirSamples()
        {
            // Profile 2's page renders no download button, while profile 1's does.
            Assert.DoesNotContain("<input type=\"submit\" name=\"ProfileDownloadSample$btnDownloadSample\"", site.Get("/EditProfile.aspx?profileid=2"));
            var fields = HiddenFields(site.Get("/EditProfile.aspx?profileid=1"));
            // Adding the button's name to the replayed hidden fields makes the post act as a click
            // on Download sample file.
            fields["ProfileDownloadSample$btnDownloadSample"] = "Download sample file";

            HttpResponseMessage response = await site.Client.PostAsync("/EditProfile.aspx?profileid=1", new FormUrlEncodedContent(fields));

            Assert.Equal("attachment; filename=contacts.xlsx", response.Content.Headers.GetValues("Content-Disposition").Single());
            using (var package = new ExcelPackage(await response.Content.ReadAsStreamAsync()))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Single();
                Assert.Equal("Contacts", sheet.Name);
                // The cells are read row by row: the headers Email and Name, then the sample row,
                // where "Ann Lee" is a single cell.
                Assert.Equal("Email Name ann@example.org Ann Lee", string.Join(" ", sheet.Cells["A1:B2"].Select(c => c.Text)));
                // Header cells are bold and not italic, while sample cells are italic and not
                // bold.
                Assert.True(sheet.Cells["A1:B1"].All(c => c.Style.Font.Bold && !c.Style.Font.Italic));
                Assert.True(sheet.Cells["A2:B2"].All(c => c.Style.Font.Italic && !c.Style.Font.Bold));
            }
        }


        [Fact]
        public void TheMappedColumnGridShowsEachMappingsProfileColumnName()
        {
            string grid = site.Get("/MappedColumns.aspx?profileid=1");

            // The static Source mapping has no profile column, so its first cell is empty.
            Assert.Contains("<tr><td>Name</td><td>Name</td><td>celldata</td></tr><tr><td></td><td>Source</td><td>static</td></tr>", grid);
        }


        private string Import(string profileId, byte[] file, string contentType)
        {
            const string page = "/CMSModules/BelreRia/Pages/RunImport.aspx";
            using (var content = new MultipartFormDataContent())
            {
                // Hidden fields such as the view state come from a fresh GET, so the page accepts
                // the post as its own postback.
                foreach (var field in HiddenFields(site.Get(page)))
                {
                    content.Add(new StringContent(field.Value), field.Key);
                }
                content.Add(new StringContent(profileId), "ddlSelectProfile");
                content.Add(new StringContent("Import"), "btnImportFile");
                // A null file leaves out the upload part, which reaches the "Please upload a
                // inputfile." message.
                if (file != null)
                {
                    var upload = new ByteArrayContent(file);
                    upload.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                    content.Add(upload, "UploadFile", "import.xlsx");
                }
                // Decoding entities lets the assertions use plain text, and Result blocks until
                // the response is read.
                return WebUtility.HtmlDecode(site.Client.PostAsync(page, content).Result.Content.ReadAsStringAsync().Result);
            }
        }


        /// <summary>
        /// A sheet of two columns: the headers, then the rows' cells.
        /// </summary>
        private static byte[] Sheet(params string[] cells)
        {
            using (var package = new ExcelPackage())
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Import");
                for (int i = 0; i < cells.Length; i++)
                {
                    // Cell i goes to row i/2+1 and column i%2+1. For example, i=0 gives A1, i=1
                    // gives B1, i=2 gives A2 and i=5 gives B3.
                    sheet.Cells[i / 2 + 1, i % 2 + 1].Value = cells[i];
                }
                return package.GetAsByteArray();
            }
        }


        private static Dictionary<string, string> HiddenFields(string form)
        {
            // The pattern matches only inputs whose attributes appear in the order type, name, id,
            // value.
            return Regex.Matches(form, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        }


        /// <summary>
        /// The site, started by stubs/site/run, and stopped as a user stops it.
        /// </summary>
        public sealed class Site : IDisposable
        {
            private readonly Process run;


            public Site()
            {
                string top = AppDomain.CurrentDomain.BaseDirectory;
                // The loop walks up from the test output folder until it reaches the folder that
                // holds the solution file.
                while (!File.Exists(Path.Combine(top, "BelreRia.sln")))
                {
                    top = Path.GetDirectoryName(top.TrimEnd('/'));
                }
                // A uniquely named temporary copy keeps the site's writes away from the example
                // data file.
                DataFile = Path.Combine(Path.GetTempPath(), "belreria-site-" + Guid.NewGuid().ToString("N") + ".xml");
                File.Copy(Path.Combine(top, "stubs/site/App_Data/example.xml"), DataFile);
                // Binding port 0 lets the OS choose a free port, and stopping the listener frees
                // it for the site.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();

                // UseShellExecute must be false for the CMSDataFile environment variable to reach
                // the script.
                var start = new ProcessStartInfo("bash", string.Format("\"{0}\" {1}", Path.Combine(top, "stubs/site/run"), port)) { UseShellExecute = false };
                start.EnvironmentVariables["CMSDataFile"] = DataFile;
                run = Process.Start(start);
                Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port), Timeout = TimeSpan.FromMinutes(2) };
                // The site is polled every second until the import page answers with success.
                // Connection errors are swallowed only before the three-minute deadline and while
                // the process is alive; after that they propagate and the fixture fails.
                for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(1000))
                {
                    try
                    {
                        if (Client.GetAsync("/CMSModules/BelreRia/Pages/RunImport.aspx").Result.IsSuccessStatusCode)
                        {
                            break;
                        }
                    }
                    catch (AggregateException) when (DateTime.Now < end && !run.HasExited)
                    {
                    }
                }
            }


            public HttpClient Client { get; }


            public string DataFile { get; }


            public string Get(string path)
            {
                return Client.GetStringAsync(path).Result;
            }


            public void Dispose()
            {
                // The site gets a TERM signal from kill, as a user would send, then up to 30
                // seconds to exit before the temporary data file is deleted.
                Process.Start("kill", "-TERM " + run.Id).WaitForExit();
                run.WaitForExit(30000);
                File.Delete(DataFile);
            }
        }
    }
}
