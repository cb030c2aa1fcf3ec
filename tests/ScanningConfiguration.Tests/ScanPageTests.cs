/*
 * Checks the scan page by plain HTTP, without a browser. WebPage fetches a page and posts its form
 * back as a click on one named control, with chosen field values. Upload builds the post that the
 * page's script makes after a scan, so the server's naming, counter, redirect and error handling
 * can be checked on the library files that Site exposes. Other tests check captions, per-library
 * settings, a missing source and how the trial and the licence disable scanning.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace ScanningConfiguration.Tests
{
    public class ScanPageTests
    {
        /// <summary>
        /// The uploaded content; tests compare the stored files with it byte for byte.
        /// </summary>
        private static readonly byte[] Document = { 37, 80, 68, 70, 0, 255 };

        /// <summary>Posts a scanned document as the page's script does after a scan or an UPLOAD postback.</summary>
        private static WebPage Upload(WebPage page, string files, params string[] fields)
        {
            // LandetorScan_save(): the current counter is the counter box, or the page's counter when the box is empty.
            string counter = page.Value("uxCounterTextBox") == "" ? page.Value("uxCounterValue") : page.Value("uxCounterTextBox");
            // Fields are given as name and value pairs. uxFiles is the '|'-separated list of
            // documents still to upload, and uxFileName is the first of them; both counter fields
            // carry the same value.
            string[] posted = { "uxFiles", files, "uxFileName", files.Split('|')[0], "uxData", Convert.ToBase64String(Document),
                "uxCounterValue", counter, "uxCounterTextBox", counter };
            // The caller's fields go after the default pairs.
            Array.Resize(ref posted, posted.Length + fields.Length);
            fields.CopyTo(posted, posted.Length - fields.Length);
            return page.Click("uxLandetorScan_Save", posted);
        }

        [Fact]
        public void FirstOpenShowsEnglishCaptionsAndTheTrial()
        {
            using (Site site = new Site())
            {
                // A fresh site shows the defaults: PDF format, counter 1 and a full 30-day trial.
                WebPage page = WebPage.Get(site.ScanPageUrl());

                Assert.Equal("Scan", page.Text("uxScanText"));
                Assert.Equal("Scanning settings", page.Text("uxScanningSettingsLabel"));
                Assert.Contains("30 days remaining for your trial period", page.Text("uxButtonsTable"));
                Assert.False(page.HasAttribute("uxScanDiv", "disabled"));
                Assert.Equal("PDF", page.Value("uxFormat"));
                Assert.Equal("1", page.Value("uxCounterValue"));
                // The form is visible here, unlike the error case, where uxMain is display:none.
                Assert.Equal("margin-left: 30px; margin-top: 10px;", page.ById("uxMain").GetAttributeValue("style", ""));
            }
        }

        [Fact]
        public void CaptionsFollowTheSiteLanguage()
        {
            using (Site site = new Site())
            {
                // The language is saved on the settings page and sets the scan page's captions.
                WebPage.Get(site.SettingsPageUrl).Click("uxSavingButton", "comboSelectLang", "Arabic");

                WebPage page = WebPage.Get(site.ScanPageUrl());

                Assert.Equal("مسح ضوئي", page.Text("uxScanText"));
                Assert.Equal("إعدادات المسح الضوئي", page.Text("uxScanningSettingsLabel"));
            }
        }

        [Fact]
        public void SavedSettingsBelongToTheirLibraryOnly()
        {
            using (Site site = new Site())
            {
                // Posting null for uxOverwrite leaves the box unchecked, as the check below reads
                // it. The apostrophe and ampersand in the pattern test that the text survives HTML
                // encoding.
                WebPage.Get(site.ScanPageUrl()).Click("uxSavingSettingsButton", "uxFormat", "JPEG", "uxOverwrite", null,
                    "uxColorModeDropDownList", "3", "uxNamingFormat", "DAY,TEXT=O'Neil & Co", "uxCounterValue", "12",
                    "uxDayFormatDropDownList", "3", "uxMonthFormatDropDownList", "2", "uxYearFormatDropDownList", "2", "uxNaming", "uxNameRadio");

                WebPage page = WebPage.Get(site.ScanPageUrl());
                Assert.Equal("JPEG", page.Value("uxFormat"));
                Assert.False(page.IsChecked("uxOverwrite"));
                Assert.Equal("3", page.Value("uxColorModeDropDownList"));
                Assert.Equal("DAY,TEXT=O'Neil & Co", page.Value("uxNamingFormat"));
                Assert.Equal("DAY", page.ById("uxNameFormat0").GetAttributeValue("itemType", ""));
                Assert.Equal("O'Neil & Co", WebUtility.HtmlDecode(page.ById("uxNameFormat1").SelectSingleNode("input").GetAttributeValue("value", "")));
                Assert.Equal("12", page.Value("uxCounterTextBox"));
                Assert.Equal("3", page.Value("uxDayFormatDropDownList"));
                Assert.Equal("2", page.Value("uxMonthFormatDropDownList"));
                Assert.Equal("2", page.Value("uxYearFormatDropDownList"));
                Assert.True(page.IsChecked("uxNameRadio"));
                // A second library opens with the defaults, so saved settings are kept per
                // library.
                WebPage other = WebPage.Get(site.ScanPageUrl("Invoices"));
                Assert.Equal("PDF", other.Value("uxFormat"));
                Assert.True(other.IsChecked("uxOverwrite"));
                Assert.Equal("", other.Value("uxNamingFormat"));
                Assert.True(other.IsChecked("uxAutoNamingRadio"));
            }
        }

        [Fact]
        public void UploadsAreNamedByThePatternAndTheCounter()
        {
            using (Site site = new Site())
            {
                WebPage page = WebPage.Get(site.ScanPageUrl());
                // Each upload names its document by the current counter and advances it: 1 gives
                // Scan 1.pdf, 2 gives Scan 2.pdf, and then the box holds 3.
                foreach (string name in new[] { "Scan 1.pdf", "Scan 2.pdf" })
                {
                    page = Upload(page, "a", "uxNamingFormat", "TEXT=Scan,COUNTER");

                    Assert.Equal(Document, File.ReadAllBytes(site.LibraryFile(name)));
                    // With a single document the page answers REDIR, back to the source address.
                    Assert.Equal("REDIR", page.Value("uxAction"));
                    Assert.Equal(site.SourceUrl(), page.Value("uxUrl"));
                    Assert.Equal("Upload completed", page.Text("tdStatus"));
                }
                Assert.Equal("3", page.Value("uxCounterTextBox"));
                // A source that starts with "//" is another host's address, and is not gone back to.
                string foreign = site.ScanPageUrl().Replace(Uri.EscapeDataString(site.Url), "%2F%2Felsewhere.example");
                // The pattern has no COUNTER here, so only the address being refused matters.
                Assert.Equal("", Upload(WebPage.Get(foreign), "a", "uxNamingFormat", "TEXT=Scan").Value("uxUrl"));
            }
        }

        [Fact]
        public void DocumentsOfOneScanAreUploadedInTurn()
        {
            // From a library of a subsite, whose settings lists are kept in the root web.
            const string library = "sub/Shared Documents";
            using (Site site = new Site())
            {
                // Two documents, "a|b": the first post stores a as Scan 1.pdf and answers UPLOAD
                // with b as the next name.
                WebPage page = Upload(WebPage.Get(site.ScanPageUrl(library).Replace("/_layouts/", "/sub/_layouts/")), "a|b", "uxNamingFormat", "TEXT=Scan,COUNTER");

                Assert.Equal("UPLOAD", page.Value("uxAction"));
                Assert.Equal("b", page.Value("uxFileName"));
                // The second post sends the documents still listed; with none left after it, the
                // page answers REDIR.
                page = Upload(page, page.Value("uxFiles"), "uxFileName", page.Value("uxFileName"));
                Assert.Equal("REDIR", page.Value("uxAction"));
                Assert.Equal(site.SourceUrl(library), page.Value("uxUrl"));
                Assert.True(File.Exists(site.LibraryFile("Scan 1.pdf", library)));
                Assert.True(File.Exists(site.LibraryFile("Scan 2.pdf", library)));
            }
        }

        [Fact]
        public void ATypedNameIsUsedAsGiven()
        {
            using (Site site = new Site())
            {
                // An empty uxAutoNamingChecked makes the typed name win over the pattern, and TIFF
                // gives the .tif extension.
                Upload(WebPage.Get(site.ScanPageUrl()), "a", "uxNamingFormat", "COUNTER", "uxAutoNamingChecked", "", "uxNameTextBox", "Invoice 7", "uxFormat", "TIFF");

                Assert.Equal(Document, File.ReadAllBytes(site.LibraryFile("Invoice 7.tif")));
            }
        }

        [Fact]
        public void UploadErrorsAreShown()
        {
            using (Site site = new Site())
            {
                WebPage page = WebPage.Get(site.ScanPageUrl());
                // The first upload stores Same.pdf, so the next one, with overwrite unchecked,
                // finds that name taken.
                Upload(page, "a", "uxNamingFormat", "TEXT=Same");

                Assert.Equal("The document could not be saved: a file with that name already exists.",
                    Upload(page, "a", "uxNamingFormat", "TEXT=Same", "uxOverwrite", null).Text("uxError"));
                Assert.Equal("The document name is not defined.", Upload(page, "a", "uxNamingFormat", "").Text("uxError"));
                // A counter that is no number could not be advanced: no document is named by it.
                Assert.Equal("The counter is not a whole number.",
                    Upload(page, "a", "uxNamingFormat", "TEXT=Scan,COUNTER", "uxCounterValue", "x", "uxCounterTextBox", "x").Text("uxError"));
                Assert.False(File.Exists(site.LibraryFile("Scan x.pdf")));
            }
        }

        [Fact]
        public void NoSourceShowsAnErrorAndNotTheForm()
        {
            using (Site site = new Site())
            {
                // The address has no Source parameter, so the page shows .NET's null reference
                // message and hides the form.
                WebPage page = WebPage.Get(site.Url + "/_layouts/ScanningConfiguration/LandetorScan.aspx?List=" + Uri.EscapeDataString(Site.SharedDocumentsId));

                Assert.Contains("Object reference not set", page.Document.DocumentNode.InnerText);
                Assert.Equal("display:none", page.ById("uxMain").GetAttributeValue("style", ""));
            }
        }

        [Fact]
        public void AnExpiredTrialDisablesScanning()
        {
            // The install date is 31 days back, one day past the 30-day trial.
            using (Site site = new Site("INSTALLDATE", DateTime.Today.AddDays(-31).ToShortDateString()))
            {
                WebPage page = WebPage.Get(site.ScanPageUrl());

                Assert.True(page.HasAttribute("uxScanDiv", "disabled"));
                Assert.Contains("Your product is not licensed!", page.Text("uxButtonsTable"));
                Assert.DoesNotContain("remaining", page.Text("uxButtonsTable"));
            }
        }

        [Fact]
        public void AClockSetBackDisablesScanningForGood()
        {
            // A last login dated tomorrow means the clock was set back. The licence is then stored
            // as invalid, so scanning stays off even after the clock is right again.
            using (Site site = new Site("INSTALLDATE", DateTime.Today.ToShortDateString(), "LASTLOGG", DateTime.Today.AddDays(1).ToShortDateString()))
            {
                Assert.True(WebPage.Get(site.ScanPageUrl()).HasAttribute("uxScanDiv", "disabled"));
                Assert.Equal("No", site.LicenceValues()["VALID"]);
            }
        }
    }
}
