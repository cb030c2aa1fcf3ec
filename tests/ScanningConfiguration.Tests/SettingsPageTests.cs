/*
 * Checks the settings page over plain HTTP. A first open creates the settings list with its
 * defaults. A save made from a subsite redirects back to that subsite, and its values show when
 * the page is opened from the root web, because the settings are kept there. The key validator
 * refuses every serial, so no serial reaches the stored licence values.
 */
using System.Net;
using Xunit;

namespace ScanningConfiguration.Tests
{
    public class SettingsPageTests
    {
        [Fact]
        public void FirstOpenCreatesTheListWithItsDefaults()
        {
            using (Site site = new Site())
            {
                WebPage page = WebPage.Get(site.SettingsPageUrl);

                Assert.Equal(HttpStatusCode.OK, page.Status);
                // These are the defaults that a freshly created settings list holds.
                Assert.Equal("English", page.Value("comboSelectLang"));
                Assert.Equal("PDF", page.Value("uxFormatDropDown"));
                Assert.Equal("1", page.Value("uxPageColor"));
                Assert.True(page.IsChecked("uxAutoNamingCheckBox"));
                Assert.True(page.IsChecked("uxOverWriteCheckBox"));
                Assert.True(page.IsChecked("uxShowScanPage"));
                Assert.False(page.IsChecked("uxMultiPageCheckBox"));
                // The hidden field mirrors the checkbox; a value of checked means on.
                Assert.Equal("checked", page.Value("uxAutoNamingChecked"));
                Assert.Equal("empty", page.ById("uxNameFormat0").GetAttributeValue("itemType", ""));
            }
        }

        [Fact]
        public void SaveStoresTheSettingsShownOnTheNextOpen()
        {
            using (Site site = new Site())
            {
                // Saved from a subsite: the settings are the site's, kept in its root web.
                WebPage saved = WebPage.Get(site.SettingsPageUrl.Replace("/_layouts/", "/sub/_layouts/")).Click("uxSavingButton",
                    "comboSelectLang", "Arabic", "uxFormatDropDown", "TIFF", "uxPageColor", "3",
                    "uxFormatName", "YEAR,TEXT=-,COUNTER", "uxYearFormatDropDownList", "2", "uxCounterTextBox", "41",
                    "uxAutoResTextBox", "300", "uxOverWriteCheckBoxChecked", "", "uxMultiPageCheckBoxChecked", "checked");

                // The save answers with a redirect to the settings page of the same subsite, not
                // with a page.
                Assert.Equal(HttpStatusCode.Found, saved.Status);
                Assert.Equal(site.Url + "/sub/_layouts/settings.aspx", saved.Location);
                WebPage page = WebPage.Get(site.SettingsPageUrl);
                Assert.Equal("Arabic", page.Value("comboSelectLang"));
                Assert.Equal("TIFF", page.Value("uxFormatDropDown"));
                Assert.Equal("3", page.Value("uxPageColor"));
                Assert.Equal("2", page.Value("uxYearFormatDropDownList"));
                Assert.Equal("41", page.Value("uxCounterTextBox"));
                Assert.Equal("300", page.Value("uxAutoResTextBox"));
                // Checkboxes are posted through their hidden Checked fields: an empty value clears
                // one and checked sets it.
                Assert.False(page.IsChecked("uxOverWriteCheckBox"));
                Assert.True(page.IsChecked("uxMultiPageCheckBox"));
                // The pattern YEAR,TEXT=-,COUNTER fills three cells in order, and a fourth, empty
                // cell follows for adding a part.
                Assert.Equal("YEAR,TEXT=-,COUNTER", page.Value("uxFormatName"));
                Assert.Equal("YEAR", page.ById("uxNameFormat0").GetAttributeValue("itemType", ""));
                Assert.Equal("-", page.ById("uxNameFormat1").SelectSingleNode("input").GetAttributeValue("value", ""));
                Assert.Equal("COUNTER", page.ById("uxNameFormat2").GetAttributeValue("itemType", ""));
                Assert.Equal("empty", page.ById("uxNameFormat3").GetAttributeValue("itemType", ""));
            }
        }

        [Fact]
        public void EverySerialIsWrongAndNoneIsStored()
        {
            using (Site site = new Site())
            {
                WebPage page = WebPage.Get(site.SettingsPageUrl);
                foreach (string serial in new[] { "AB12", "ABCDE-12345-FGHIJ" })
                {
                    // A short serial and one in dashed groups are both refused, since the
                    // validator returns false for every serial.
                    page = page.Click("uxVlidateButton", "uxSerialTextBox", serial, "uxFormatName", "TEXT=a");

                    Assert.Equal("Wrong", page.Text("uxCheck"));
                    Assert.EndsWith("/Images/error.png", page.ById("uxCheckImage").GetAttributeValue("src", ""));
                    // The posted pattern TEXT=a is redrawn after the postback, so the first cell
                    // is a text part.
                    Assert.Equal("text", page.ById("uxNameFormat0").GetAttributeValue("itemType", ""));
                }
                Assert.Equal(HttpStatusCode.Found, page.Click("uxSavingButton").Status);
                // Saving after the failed checks stores no SERIAL value in the licence list.
                Assert.DoesNotContain("SERIAL", site.LicenceValues().Keys);
            }
        }
    }
}
