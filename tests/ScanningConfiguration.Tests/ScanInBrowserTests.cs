/*
 * Drives the scan page in Chromium against a running Site, by clicks and script as a person would
 * use it. One test builds a naming pattern through the page's menus, saves it, scans three files
 * through the scanner dialog and checks that they land in the library, named in turn, with the
 * counter advanced. The other checks that the dialog does not open without a document name, or on
 * a site whose trial has run out.
 */
using System.IO;
using Xunit;

namespace ScanningConfiguration.Tests
{
    /// <summary>The scan page's script and the scanner stand-in, used in Chromium as a person uses them.</summary>
    public class ScanInBrowserTests
    {
        private static string Paper(string text)
        {
            // Each file holds only its own text, so every stored document can be told apart by its
            // content.
            string path = Path.Combine(Path.GetTempPath(), "scan-paper-" + text + ".pdf");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ThreeScannedPagesLandNumberedInTurn()
        {
            using (Site site = new Site())
            using (Browser browser = new Browser())
            {
                browser.Open(site.ScanPageUrl());
                // Picks the fifth menu entry for the first pattern cell and the fourth for the
                // second, which the wait below shows give TEXT and COUNTER. A value set by script
                // fires no change event, so one is dispatched.
                browser.Run("document.querySelectorAll('#uxFormatTable a')[0].click(); document.querySelectorAll('.landetor-menu div')[4].click();" +
                    "var text = document.querySelector('#uxNameFormat0 input'); text.value = 'Letter'; text.dispatchEvent(new Event('change'));" +
                    "document.querySelectorAll('#uxFormatTable a')[1].click(); document.querySelectorAll('.landetor-menu div')[3].click();" +
                    "document.getElementById('uxSaveSettingsDiv').click()");
                // Saving posts back, so this waits for the reloaded page to show the saved
                // pattern.
                browser.WaitFor("document.readyState == 'complete' && uxCounterTextBox.disabled && uxNamingFormat.value == 'TEXT=Letter,COUNTER'");
                browser.Run("uxScanDiv.click()");
                browser.ChooseFiles("#LandetorScannerDialog input", Paper("one"), Paper("two"), Paper("three"));
                browser.Run("document.querySelector('#LandetorScannerDialog button').click()");
                browser.WaitFor("location.pathname == '/Shared%20Documents/Forms/AllItems.aspx'");

                Assert.Equal("one", File.ReadAllText(site.LibraryFile("Letter 1.pdf")));
                Assert.Equal("two", File.ReadAllText(site.LibraryFile("Letter 2.pdf")));
                Assert.Equal("three", File.ReadAllText(site.LibraryFile("Letter 3.pdf")));
                browser.Open(site.ScanPageUrl());
                // The counter starts at 1 and each of the three scans advances it once, so it
                // reads 4.
                Assert.Equal("4", browser.Run("uxCounterTextBox.value"));
            }
        }

        [Fact]
        public void ScanWithoutANameOrAfterTheTrialOpensNoScanner()
        {
            using (Site site = new Site())
            using (Site expired = new Site("INSTALLDATE", System.DateTime.Today.AddDays(-31).ToShortDateString()))
            using (Browser browser = new Browser())
            {
                browser.Open(site.ScanPageUrl());
                browser.Run("uxNameRadio.click(); uxScanDiv.click()");

                Assert.Equal("The document name is not defined.", browser.Run("uxError.textContent"));
                Assert.Null(browser.Run("document.getElementById('LandetorScannerDialog')"));
                browser.Open(expired.ScanPageUrl());
                browser.Run("uxScanDiv.click()");
                Assert.Null(browser.Run("document.getElementById('LandetorScannerDialog')"));
                browser.Run("uxCancelDiv.click()");
                // Cancel still works without a licence and goes back to the library's view.
                browser.WaitFor("location.pathname == '/Shared%20Documents/Forms/AllItems.aspx'");
            }
        }
    }
}
