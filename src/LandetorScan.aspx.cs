/*
 * Runs a SharePoint layouts page that sets up scanning options, checks a registry-held licence or
 * trial, and saves scanned documents into a document library. On every request, Page_Load calls
 * FillResources. That method builds htSettings by merging a per-library config list over a
 * site-wide one, creating either list when it is missing, and then loads a language table into
 * langResources. Only on the first load does the page fill labels and controls from those settings
 * and wire client-side handlers. The settings click writes control values back to the per-library
 * list, and the save click names and uploads posted base64 data, advancing the stored counter when
 * auto-naming uses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Collections.Specialized;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

using System.Drawing.Imaging;
using Microsoft.Win32;
using LandetorKeyGenerator;


namespace ScanningConfiguration.Layouts.ScanningConfiguration
{
    public partial class LandetorScan : LayoutsPageBase
    {
        
        /// <summary>
        /// Title of the site-wide settings list on the root web. Per-library lists are found
        /// instead by the library name plus " Scan Config".
        /// </summary>
        private const string sConfigName = "Landetor Scan Config";
        /// <summary>
        /// Maps a setting title to its value and is rebuilt by GetValues on every request.
        /// Per-library items are added first, so they win over site-wide items with the same title.
        /// It stays null until FillResources runs.
        /// </summary>
        protected Hashtable htSettings = null;
        /// <summary>
        /// Maps upper-cased resource codes to display text, loaded from the chosen language XML
        /// file. GetResource is the only reader.
        /// </summary>
        protected System.Collections.Specialized.StringDictionary langResources;
        #region Page Operations
        /// <summary>
        /// Settings and resources are loaded on every request, including postbacks. Controls are
        /// filled only on the first load, and later requests rely on posted values and view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // This runs before the IsPostBack test because the click handlers also call
            // GetResource, which needs langResources. A false result means an error label is
            // already on the page, and the control filling below is skipped.
            bool bLoadSettings = FillResources();
            if (!IsPostBack)
            {
                // Any exception while filling or wiring controls is shown as a plain label
                // appended to the page, and the rest of the first-load setup stops there.
                try
                {
                    if (bLoadSettings)
                    {
                        // Enables or disables uxScanDiv and may add a licence notice row to
                        // uxButtonsTable. Its "Yes"/"No" result is not used here, and registry
                        // errors on its unguarded path land in the catch below.
                        CheckLicense();
                        //Update Labels
                        uxScanningSettingsLabel.Text = GetResource("Scanning_Settings");
                        uxDINSettingLabel.Text = GetResource("DIN_Settings");
                        uxDateFormatLabel.Text = GetResource("DATE_FORMAT");

                        // The naming format is a comma-separated token list such as
                        // "YEAR,TEXT=-,COUNTER". It drives the table built by fillNamingFormats
                        // and is also kept verbatim in a hidden field, which the save handlers
                        // read back on postback.
                        string HFormat = SettingsValue("NAMINGFORMAT");
                        fillNamingFormats(HFormat);
                        uxNamingFormat.Value = HFormat;
 
                        uxYearFormatLabel.Text = GetResource("Year_Format");
                        uxMonthFormatLabel.Text = GetResource("Month_Format");
                        uxDayFormatLabel.Text = GetResource("Day_Format");
                        // An empty counter setting leaves the visible box untouched and seeds only
                        // the hidden counter with "1". Naming then prints "1" while updateCounter,
                        // which reads the box, cannot advance it.
                        string sCounterValue = SettingsValue("NAMINGCOUNTER");
                        if (sCounterValue != "")
                        {
                            uxCounterTextBox.Value = sCounterValue;
                            uxCounterValue.Value = sCounterValue;
                        }
                        else
                        { uxCounterValue.Value = "1"; }
                        // Each date-part list keeps its markup default when the stored value is
                        // empty; a non-empty value must match one of the list's items.
                        string YFormatValue = SettingsValue("YEARFORMAT");
                        if (YFormatValue != "")
                        {
                            uxYearFormatDropDownList.SelectedValue = YFormatValue;
                        }
                        string MFormatValue = SettingsValue("MONTHFORMAT");
                        if (MFormatValue != "")
                        {
                            uxMonthFormatDropDownList.SelectedValue = MFormatValue;
                        }
                        string DFormatValue = SettingsValue("DAYFORMAT");
                        if (DFormatValue != "")
                        {
                            uxDayFormatDropDownList.SelectedValue = DFormatValue;
                        }
                        uxCounterTitleLabel.Text = GetResource("Current_Counter");
                        uxResetCounterLabel.Text = GetResource("Reset_Counter");
                        uxSetCounterLabel.Text = GetResource("Set_Counter");

                        uxScannerLabel.Text = GetResource("SCANNERS");
                        uxMutiLabel.Text = GetResource("MULTIPAGE");
                        uxSingleLabel.Text = GetResource("SINGLEPAGE");

                        // SettingsValue returns "" for an absent key, so none of these reads
                        // yields null. SCANSELECT is lower-cased, so a stored "TRUE" reaches the
                        // hidden field as "true".
                        uxFormat.SelectedValue = SettingsValue("FORMAT");
                        uxResolution.Value = SettingsValue("RESOLUTION");
                        uxSettings.Value = SettingsValue("SHOWSCANPAGE");
                        uxSelectScanner.Value = SettingsValue("SCANSELECT").ToLower();

                        // The scanner hidden field is only overwritten when a scanner was saved,
                        // so an unsaved scanner keeps the markup value.
                        string sCurScanner = SettingsValue("SCANNER");
                        if (sCurScanner != "")
                        {
                            uxSelectedScanner.Value = sCurScanner;
                        }

                        // Multipage mode is restored only when the stored format is one of the
                        // first two entries of uxFormat. It then forces index 0 and disables both
                        // naming radios. Because index 0 fails the next test, this block and the
                        // one after it never both apply.
                        if (SettingsValue("MULTIPAGE") == "TRUE" && uxFormat.SelectedIndex < 2)
                        {
                            uxMultiRadio.Checked = true;
                            uxAutoNamingRadio.Disabled = true;
                            uxNameRadio.Disabled = true;
                            uxFormat.SelectedIndex = 0;
                            uxNameLabel.Enabled = false;
                        }
                        else
                        {
                            uxSingleDocRadio.Checked = true;
                        }

                        // Any format other than the first entry disables both structure radios
                        // through raw attributes and turns auto-naming on.
                        if (uxFormat.SelectedIndex > 0)
                        {
                            uxMultiRadio.Attributes.Add("disabled", "-1");
                            uxSingleDocRadio.Attributes.Add("disabled", "-1");
                            uxMutiLabel.Enabled = false;
                            uxAutoNamingRadio.Checked = true;
                        }

                        uxOverwriteLabel.Text = GetResource("OVERWRITE");
                        // Only the exact text "TRUE" checks the box; "true" or "Yes" leaves it
                        // unchecked.
                        uxOverwrite.Checked = (SettingsValue("OVERWRITE") == "TRUE");

                        uxColor.Text = GetResource("Color");
                        uxColorModeDropDownList.SelectedValue = SettingsValue("PAGECOLOR");

                        uxSaveSettingsLabel.Text = GetResource("Save_Settings");
                        uxLandetorScan_Save.Text = GetResource("SAVE");
                        uxScanText.Text = GetResource("SCAN");
                        uxCancelLabel.Text = GetResource("CANCEL");
                        lbCaptionName.Text = GetResource("NAME");
                        uxStructureLabel.Text = GetResource("Document_Structure"); 
                        uxAutoNameLabel.Text = GetResource("AUTONAMING");
                        uxNameLabel.Text = GetResource("NAMING");

                        // The AUTONAMING setting decides whether the naming-format panel is shown.
                        // The save click tests the hidden uxAutoNamingChecked, not this radio, and
                        // only the "TRUE" branch sets that field here.
                        if (SettingsValue("AUTONAMING") == "TRUE")
                        {
                            uxAutoNamingRadio.Checked = true;
                            uxAutoNamingChecked.Value = "checked";
                            uxNameFormatingPanel.Attributes["style"] = "display:block";
                            
                        }
                        else
                        {
                            uxNameRadio.Checked = true;
                            uxNameFormatingPanel.Attributes["style"] = "display:none";
                        }
                        
                        // When SHOWSCANPAGE is "FALSE", the page forces single-document,
                        // auto-named mode. An empty naming format falls back to "COUNTER", so a
                        // file saved this way still gets a generated name. Any other value only
                        // indents uxMain.
                        if (uxSettings.Value == "FALSE")
                        {
                            uxSingleDocRadio.Checked = true;
                            uxAutoNamingRadio.Checked = true;
                            uxAutoNamingChecked.Value = "checked";
                            if (HFormat == "")
                            {
                                HFormat = "COUNTER";
                                uxNamingFormat.Value = HFormat;
                            }
                            
                        }
                        else
                        {
                            uxMain.Attributes["style"] = "margin-left: 30px; margin-top: 10px;";
                        }

                        uxFormatNameLabel.Text = GetResource("FORMAT");
                        
                        uxFileNameError.Value = GetResource("NAME_NOT_DEFINED");

                        #region hide unused elements
                        // The process row starts hidden on the first render.
                        uxProcessRow.Style.Add(HtmlTextWriterStyle.Display, "none");

                        #endregion

                        // The cancel click returns to the "source" query value. NavigationUrl
                        // turns null into "" and blanks anything that is neither relative nor
                        // http/https. EcmaScriptStringLiteralEncode keeps the result inside the
                        // single-quoted script string.
                        uxCancelDiv.Attributes.Add("onclick", "window.location='" + SPHttpUtility.EcmaScriptStringLiteralEncode(NavigationUrl(this.Page.Request.QueryString["source"]) ?? "") + "';return false;");

                    }
                    #region event only operations
       
                // These client hooks are wired on the first load even when settings failed to
                // load, because they sit outside the bLoadSettings test.
                uxScannersDropDownList.Attributes.Add("onchange", "return ScannerChanged();");
                uxFormat.Attributes.Add("onchange", "return LandetorScan_formatchanged();");
                uxLandetorScan_Save.OnClientClick = "LandetorScan_save();";
                // The server-side save and settings buttons are hidden; the visible divs carry the
                // client click handlers instead.
                uxLandetorScan_Save.Style.Add(HtmlTextWriterStyle.Display, "none");
                uxScanDiv.Attributes.Add("onclick", "LandetorScan_onclick(); return false;");
                uxSaveSettingsDiv.Attributes.Add("onclick", "GetFormation();");
                uxSavingSettingsButton.Style.Add(HtmlTextWriterStyle.Display, "none");
                


                TableRow tRow = new TableRow();
                TableCell tCell = new TableCell();
                Label labelTd = new Label();
                labelTd.Text = "© 2011 <a href=\"http://www.scanvendor.example\" target=\"_blank\">Landetor</a> Corporation. All rights reserved";
                tCell.Height = Unit.Pixel(30);
                tCell.Attributes["style"] = "vertical-align:bottom";
                tCell.Controls.Add(labelTd);
                tCell.ColumnSpan = 3;
                tRow.Cells.Add(tCell);
                uxButtonsTable.Rows.Add(tRow);
                    #endregion
                }
                
                catch (System.Exception ex)
                {
                    // The label is added last in the page's control collection, so the message
                    // appears after the rest of the page.
                    Label errMessage = new Label();
                    errMessage.Text = ex.Message;
                    this.Controls.Add(errMessage);
                }
                
            }
        }
        /// <summary>
        /// Builds one row of six slots in uxFormatTable from the format string. Each slot is a
        /// content cell plus a 16-pixel menu cell, so the row always has twelve cells. Blank
        /// tokens, such as those from "YEAR,,DAY" or a trailing comma, are dropped first. For
        /// example, "YEAR,TEXT=_,COUNTER" gives a YEAR cell, a text box holding "_", a COUNTER cell
        /// and three "Not Set" cells. Tokens past the sixth are not shown.
        /// </summary>
        private void fillNamingFormats(string format)
        {
            ArrayList namingFormat = new ArrayList();
            string[] splitedformat = format.Split(',');

            for (int i = 0; i <= splitedformat.Length - 1; i++)
            {
                if (splitedformat[i].Trim() != "")
                { 
                    namingFormat.Add(splitedformat[i]);
                }
            }
            TableRow FormatRow = new TableRow();
            uxFormatTable.Rows.Add(FormatRow);

            for (int i = 0; i < 6; i++)
            {
                TableCell FormatCell = new TableCell();
                // Cell IDs run from uxNameFormat0 to uxNameFormat5 by slot position.
                FormatCell.ID = "uxNameFormat" + i;
                if (i < namingFormat.Count)
                { 
                    // Any token containing "TEXT" anywhere is treated as literal text. Other
                    // tokens are shown by name and tagged with their own text in the itemType
                    // attribute.
                    if (!namingFormat[i].ToString().Contains("TEXT"))
                    {
                        FormatCell.Width = Unit.Pixel(85);
                        FormatCell.Text = "<span style='padding-left:10px'>" + HttpUtility.HtmlEncode(namingFormat[i].ToString()) + "</span>";
                        FormatCell.Attributes.Add("itemType", namingFormat[i].ToString());
                        // Only these four tokens enable a control. Nothing here disables one, so a
                        // control stays enabled only if this call or the markup enabled it.
                        switch (namingFormat[i].ToString())
                        {
                            case "YEAR":
                                uxYearFormatDropDownList.Enabled = true;
                                break;
                            case "MONTH":
                                uxMonthFormatDropDownList.Enabled = true;
                                break;
                            case "DAY":
                                uxDayFormatDropDownList.Enabled = true;
                                break;
                            case "COUNTER":
                                uxCounterTable.Enabled = true;
                                break;
                        }
                    }
                    else
                    {
                        // A text token has the form "TEXT=value", and only a split into exactly
                        // two parts yields a value. So "TEXT" or "TEXT=a=b" shows an empty box.
                        string[] textValue = namingFormat[i].ToString().Split('=');
                        string txtValue = "";
                        if (textValue.Length == 2)
                        {
                            txtValue = textValue[1];
                        }
                        FormatCell.Width = Unit.Pixel(85);
                        // The value is HTML-encoded, and single quotes become &#39;, because it
                        // sits inside a single-quoted value attribute.
                        FormatCell.Text = "<INPUT type='text' style='width:70px! important' value='"+ HttpUtility.HtmlEncode(txtValue).Replace("'", "&#39;")+"' onchange='onTextElementChange()'/>";
                        FormatCell.Attributes.Add("itemType", "text");
                    }
                }
                else
                {
                    // Slots beyond the token count show "Not Set" and are tagged "empty".
                    FormatCell.Text = "<I style='padding-left:10px'>Not Set</I>";
                    FormatCell.Width = Unit.Pixel(85);
                    FormatCell.Attributes.Add("itemType", "empty");
                }
                FormatCell.Style.Add(HtmlTextWriterStyle.VerticalAlign, "middle");
                FormatRow.Cells.Add(FormatCell);
                FormatCell = new TableCell();
                FormatCell.Width = Unit.Pixel(16);
                // Every slot gets the same arrow cell, whose click passes the anchor to
                // showFormatmenu. All six anchors carry the same id value.
                FormatCell.Text = @"<div class=""ms-HoverCellInActive"" 
                        onmouseover=""this.className='ms-HoverCellActive'"" 
                        onmouseout=""this.className='ms-HoverCellInActive'""> 
                        <a id=""MSO_MyMenuLink"" style=""CURSOR: hand"" 
                        onclick=""showFormatmenu(this);"" tabindex=""0"">       
                        <img alt=""Select"" src=""/_layouts/ScanningConfiguration/Images/arrow.png"" 
                        align=""absBottom""> </a> 
                        </div>";
                FormatRow.Cells.Add(FormatCell);
            }
        }
        /// <summary>
        /// Returns "Yes" when scanning is allowed and "No" otherwise, and sets uxScanDiv.Disabled
        /// to match. With no key under HKLM, it creates the key and defers to CheckTrial. With a
        /// SERIAL value, a serial accepted by ValidateCode enables scanning, and any other serial
        /// falls back to CheckTrial. Writing under HKLM needs the worker account to have write
        /// access there.
        /// </summary>
        public String CheckLicense()
        {
            RegistryKey RKey = Registry.LocalMachine;

            // OpenSubKey without a writable flag returns a read-only handle, or null when the key
            // does not exist.
            RegistryKey Key1 = RKey.OpenSubKey(@"SOFTWARE\LandetorScanner");
            string Result = "No";
            if (Key1 == null)
            {
                //create registry keys for product
                RegistryKey LandetorKey = RKey.CreateSubKey(@"SOFTWARE\LandetorScanner");
                //deny scanning functionality
                uxScanDiv.Disabled = true;
                //check trial information
                Result = CheckTrial();
                return Result;
            }
            else
            {
                //check registry for serial number and install information
                try
                {
                    //check serial key value from registry
                    string Serial = "";
                    // The registry value is cast to string. A SERIAL stored as a non-string
                    // registry type throws here and ends in the catch below, which always returns
                    // "No".
                    if ((string)Key1.GetValue("SERIAL") != null)
                    {
                        Serial = (string)Key1.GetValue("SERIAL");
                        //enable scan functionality if serial number is matching with the serial number pattern
                        bool Validated = false;
                        //using keygenerator
                        LandetorCodeGenerator LandetorCode = new LandetorCodeGenerator();
                        // A serial that fails validation still permits scanning while the trial is
                        // current.
                        Validated = LandetorCode.ValidateCode(Serial);
                        if (Validated)
                        {
                            uxScanDiv.Disabled = false;
                            Result = "Yes";
                        }
                        else
                        {
                            //check trial information for license purpose
                            Result = CheckTrial();
                        }
                        return Result;
                    }
                    else
                    {
                        Result = CheckTrial();
                        return Result;
                    }

                }
                catch
                {
                    //deny scanning functionality
                    uxScanDiv.Disabled = true;
                    //create table row cell with license link
                    TableRow tRow = new TableRow();
                    // The catch draws the same not-licensed banner that CheckTrial builds. The
                    // licenseRow ID check keeps it to one banner per request, and no trial row is
                    // added on this path.
                    TableCell tCell = new TableCell();
                    Table tOutTable = new Table();
                    TableRow tInRowLink = new TableRow();
                    Table tInTableLink = new Table();
                    //check that table row is already added
                    if (uxButtonsTable.FindControl("licenseRow") == null)
                    {
                        tRow.ID = "licenseRow";
                        tCell.ColumnSpan = 4;
                        tOutTable.Width = Unit.Pixel(620);
                        tOutTable.Height = Unit.Pixel(70);
                        tOutTable.BackColor = System.Drawing.Color.FromArgb(254, 213, 213);
                        tOutTable.BorderColor = System.Drawing.Color.FromArgb(247, 21, 21);
                        tOutTable.BorderStyle = BorderStyle.Solid;
                        tOutTable.BorderWidth = Unit.Pixel(1);
                        TableCell IconLinkCell = new TableCell();
                        IconLinkCell.Width = Unit.Pixel(100);
                        IconLinkCell.HorizontalAlign = HorizontalAlign.Center;
                        Image imgKey = new Image();
                        imgKey.ImageUrl = @"~/_layouts/ScanningConfiguration/Images/keys.png";
                        IconLinkCell.Controls.Add(imgKey);
                        tInRowLink.Cells.Add(IconLinkCell);
                        TableCell textLinkCell = new TableCell();
                        TableRow tInRowMsg = new TableRow();
                        TableCell textMsgCell = new TableCell();
                        Label labelMessage = new Label();
                        labelMessage.Text = "Your product is not licensed!";
                        labelMessage.ForeColor = System.Drawing.Color.FromArgb(63, 63, 63);
                        labelMessage.Font.Size = FontUnit.Point(10);
                        labelMessage.Font.Bold = true;
                        textMsgCell.Controls.Add(labelMessage);
                        tInRowMsg.Cells.Add(textMsgCell);
                        tInTableLink.Rows.Add(tInRowMsg);
                        textLinkCell.Controls.Add(tInTableLink);
                        tInRowLink.Cells.Add(textLinkCell);
                        TableCell buyNowCell = new TableCell();
                        HyperLink buyNowLink = new HyperLink();
                        buyNowLink.NavigateUrl = @"http://www.scanvendor.example/links.aspx?linkid=4&srcid=5";
                        Image imgBuyNow = new Image();
                        imgBuyNow.ImageUrl = @"~/_layouts/ScanningConfiguration/Images/BuyNow_btn.png";
                        buyNowLink.Controls.Add(imgBuyNow);
                        buyNowCell.Controls.Add(buyNowLink);
                        tInRowLink.Cells.Add(buyNowCell);
                        tOutTable.Rows.Add(tInRowLink);
                        tCell.Controls.Add(tOutTable);
                        tRow.Cells.Add(tCell);
                        uxButtonsTable.Rows.Add(tRow);
                    }
                    //return default value 'No'
                    return Result;

                }
            }
        }
        /// <summary>
        /// Returns false, after disabling scanning, once any VALID value exists under the key.
        /// CheckTrial writes that value when today's date is earlier than the last recorded date,
        /// and nothing in this class removes it, so every later trial check fails. The key must
        /// already exist; on each path through CheckLicense that reaches CheckTrial, it does.
        /// </summary>
        private Boolean CheckValid()
        {
            RegistryKey RKey = Registry.LocalMachine;

            RegistryKey Key = RKey.OpenSubKey(@"SOFTWARE\LandetorScanner");
            if ((string)Key.GetValue("VALID") != null)
            {
                uxScanDiv.Disabled = true;
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Builds the banner parts, then uses registry dates to decide whether the 30-day trial
        /// still runs. On the first run it stores today's short date as INSTALLDATE and LASTLOGG,
        /// and each later allowed run rewrites LASTLOGG. A clock reading earlier than LASTLOGG sets
        /// VALID and blocks scanning. The banner is attached only if no licenseRow exists yet;
        /// while the trial runs it shows a days-remaining line under the same not-licensed message.
        /// </summary>
        private String CheckTrial()
        {
            string Result = "No";
            //create table row cell with license link
            TableRow tRow = new TableRow();
            TableCell tCell = new TableCell();
            Table tOutTable = new Table();
            TableRow tInRowLink = new TableRow();
            Table tInTableLink = new Table();
            //check that table row is already added
            if (uxButtonsTable.FindControl("licenseRow") == null)
            {
                tRow.ID = "licenseRow";
                tCell.ColumnSpan = 4;
                tOutTable.Width = Unit.Pixel(620);
                tOutTable.Height = Unit.Pixel(70);
                tOutTable.BackColor = System.Drawing.Color.FromArgb(254, 213, 213);
                tOutTable.BorderColor = System.Drawing.Color.FromArgb(247, 21, 21);
                tOutTable.BorderStyle = BorderStyle.Solid;
                tOutTable.BorderWidth = Unit.Pixel(1);
                TableCell IconLinkCell = new TableCell();
                IconLinkCell.Width = Unit.Pixel(100);
                IconLinkCell.HorizontalAlign = HorizontalAlign.Center;
                Image imgKey = new Image();
                imgKey.ImageUrl = @"~/_layouts/ScanningConfiguration/Images/keys.png";
                IconLinkCell.Controls.Add(imgKey);
                tInRowLink.Cells.Add(IconLinkCell);
                TableCell textLinkCell = new TableCell();
                TableRow tInRowMsg = new TableRow();
                TableCell textMsgCell = new TableCell();
                Label labelMessage = new Label();
                labelMessage.Text = "Your product is not licensed!";
                labelMessage.ForeColor = System.Drawing.Color.FromArgb(63, 63, 63);
                labelMessage.Font.Size = FontUnit.Point(10);
                labelMessage.Font.Bold = true;
                textMsgCell.Controls.Add(labelMessage);
                tInRowMsg.Cells.Add(textMsgCell);
                tInTableLink.Rows.Add(tInRowMsg);
                textLinkCell.Controls.Add(tInTableLink);
                tInRowLink.Cells.Add(textLinkCell);
                TableCell buyNowCell = new TableCell();
                HyperLink buyNowLink = new HyperLink();
                buyNowLink.NavigateUrl = @"http://www.scanvendor.example/links.aspx?linkid=4&srcid=5";
                Image imgBuyNow = new Image();
                imgBuyNow.ImageUrl = @"~/_layouts/ScanningConfiguration/Images/BuyNow_btn.png";
                buyNowLink.Controls.Add(imgBuyNow);
                buyNowCell.Controls.Add(buyNowLink);
                tInRowLink.Cells.Add(buyNowCell);
            }
            //check valid variable (if failed before)
            if (CheckValid())
            {
                //read trial information from registry
                RegistryKey RKey = Registry.LocalMachine;

                // Reads go through the read-only handle. Writes use the CreateSubKey handle, which
                // opens the existing key with write access.
                RegistryKey Key1 = RKey.OpenSubKey(@"SOFTWARE\LandetorScanner");
                RegistryKey LandetorKey = RKey.CreateSubKey(@"SOFTWARE\LandetorScanner");
                if (Key1 == null)
                {
                    uxScanDiv.Disabled = true;
                }
                else
                {
                    //read install information from registry
                    try
                    {

                        DateTime InstallDate = Convert.ToDateTime(DateTime.Now.Date);
                        DateTime LastLog = InstallDate;
                        string sInstallDate = "";
                        string sLastLog = "";

                        if ((string)Key1.GetValue("INSTALLDATE") != null)
                        {
                            sInstallDate = (string)Key1.GetValue("INSTALLDATE");
                        }
                        else
                        {
                            // Dates are stored as short date strings in the current culture and
                            // parsed back with Convert.ToDateTime. The stored text must therefore
                            // parse under the culture in force at the next check; a parse failure
                            // ends in the catch, which disables scanning.
                            LandetorKey.SetValue("INSTALLDATE", DateTime.Today.ToShortDateString());
                            sInstallDate = DateTime.Today.ToShortDateString();
                        }
                        if ((string)Key1.GetValue("LASTLOGG") != null)
                        {
                            sLastLog = (string)Key1.GetValue("LASTLOGG");
                        }
                        else
                        {
                            LandetorKey.SetValue("LASTLOGG", DateTime.Today.ToShortDateString());
                            sLastLog = DateTime.Today.ToShortDateString();
                        }
                        #region Trial Check
                        // Both parsed dates and Today have no time part, so the span below is a
                        // whole number of days.
                        InstallDate = Convert.ToDateTime(sInstallDate);
                        LastLog = Convert.ToDateTime(sLastLog);
                        System.DateTime Today = DateTime.Today;

                        //validating local date according to previous operation
                        if (Today.Date < LastLog.Date)
                        {
                            LandetorKey.SetValue("VALID", "No");
                            uxScanDiv.Disabled = true;
                            Result = "No";
                        }
                        else
                        {
                            //update current datetime
                            LandetorKey.SetValue("LASTLOGG", DateTime.Today.ToShortDateString());
                            // calculate trial period (30 days)
                            TimeSpan tsDuration = Today.Subtract(InstallDate);
                            // Example: a trial installed on the 1st is still allowed on the 31st,
                            // a 30-day span with 0 days remaining. On the 32nd the span is 31,
                            // which exceeds 30, so scanning is blocked.
                            if (tsDuration.TotalDays > 30)
                            {
                                uxScanDiv.Disabled = true;
                                Result = "No";
                            }
                            else
                            {
                                // Example: 10 days after installation, the label reads 30 − 10 =
                                // 20 days remaining.
                                int remainingDays = 30 - Convert.ToInt32(tsDuration.TotalDays);
                                uxScanDiv.Disabled = false;
                                Result = "Yes";
                                //check if table row was already added
                                if (uxButtonsTable.FindControl("licenseRow") == null)
                                {
                                    TableRow tTrialRow = new TableRow();
                                    TableCell tTrialCell = new TableCell();
                                    Label labelTrail = new Label();
                                    labelTrail.Text = "<b>" + remainingDays + "</b><b> days</b> remaining for your trial period";
                                    labelTrail.ForeColor = System.Drawing.Color.FromArgb(63, 63, 63);
                                    tTrialCell.Controls.Add(labelTrail);
                                    tTrialRow.Cells.Add(tTrialCell);
                                    tInTableLink.Rows.Add(tTrialRow);
                                }
                            }
                        }
                        #endregion
                    }
                    catch
                    {
                        // Any registry or date-parsing failure disables scanning.
                        uxScanDiv.Disabled = true;
                    }
                }
            }
            else
            {
                //invalid
                Result = "No";
            }
            // The banner is attached here, after the trial row may have been added to it, so the
            // trial text appears inside the banner under the not-licensed message.
            if (uxButtonsTable.FindControl("licenseRow") == null)
            {
                tOutTable.Rows.Add(tInRowLink);
                tCell.Controls.Add(tOutTable);
                tRow.Cells.Add(tCell);
                uxButtonsTable.Rows.Add(tRow);
            }
            return Result;
        }

        #endregion

        #region LandetorScan Buttons Operations
        /// <summary>
        /// Writes the current control values into the library's config list. Each of eleven known
        /// titles is overwritten if present and added if missing. If the list does not exist, it is
        /// first created with values copied from the site-wide list, which this handler never
        /// changes. Afterwards the naming table is rebuilt from the posted format and the counter
        /// box is disabled, even when saving failed.
        /// </summary>
        protected void uxSaveSettingsButton_Click(object sender, EventArgs e)
        {
            try
            {
                SPListItem item;
                SPList newConfigColl;
                bool AutoNamingB = false;
                bool FormatB = false;
                bool MultiPageB = false;
                bool OverwriteB = false;
                bool ColorB = false;
                bool CurScannerB = false;
                bool NamingFormatB = false;
                bool CounterB = false;
                bool YearB = false;
                bool MonthB = false;
                bool DayB = false;
                // The site-wide list is needed both as the copy source and as a precondition. If
                // the title is missing, the indexer throws into the outer catch and nothing is
                // saved.
                SPList configColl = SPContext.Current.Site.RootWeb.Lists[sConfigName];
                try
                {
                    // A missing library list makes the indexer throw, and that is the cue to
                    // create it. GetDocumentLibrary needs a "source" query value containing
                    // "Forms".
                    newConfigColl = SPContext.Current.Site.RootWeb.Lists[GetDocumentLibrary() + " Scan Config"];
                }
                catch
                {
                    newConfigColl = CreateDocumentLibraryList(configColl);
                }
                // Every item with a matching title is overwritten, so duplicates stay in step. The
                // flags record which titles were found.
                foreach (SPListItem ConfItem in newConfigColl.Items)
                {
                    if (ConfItem.Title == "AUTONAMING")
                    {
                        if (uxAutoNamingRadio.Checked)
                        {
                            ConfItem["Value"] = "TRUE";
                        }
                        else
                        {
                            ConfItem["Value"] = "FALSE";
                        }
                        ConfItem.Update();
                        AutoNamingB = true;
                    }
                    else if (ConfItem.Title == "FORMAT")
                    {
                        ConfItem["Value"] = uxFormat.SelectedValue;
                        ConfItem.Update();
                        FormatB = true;
                    }
                    else if (ConfItem.Title == "MULTIPAGE")
                    {
                        if (uxMultiRadio.Checked)
                        {
                            ConfItem["Value"] = "TRUE";
                        }
                        else
                        {
                            ConfItem["Value"] = "FALSE";
                        }
                        ConfItem.Update();
                        MultiPageB = true;
                    }
                    else if (ConfItem.Title == "OVERWRITE")
                    {
                        if (uxOverwrite.Checked)
                        {
                            ConfItem["Value"] = "TRUE";
                        }
                        else
                        {
                            ConfItem["Value"] = "FALSE";
                        }
                        ConfItem.Update();
                        OverwriteB = true;
                    }
                    else if (ConfItem.Title == "PAGECOLOR")
                    {
                        ConfItem["Value"] = uxColorModeDropDownList.SelectedValue;
                        ConfItem.Update();
                        ColorB = true;
                    }
                    else if (ConfItem.Title == "SCANNER")
                    {
                        ConfItem["Value"] = uxSelectedScanner.Value;
                        ConfItem.Update();
                        CurScannerB = true;
                    }
                    else if (ConfItem.Title == "NAMINGFORMAT")
                    {
                        ConfItem["Value"] = uxNamingFormat.Value;
                        ConfItem.Update();
                        NamingFormatB = true;
                    }
                    else if (ConfItem.Title == "NAMINGCOUNTER")
                    {
                        // The stored counter comes from the hidden uxCounterValue, not from the
                        // visible counter box.
                        ConfItem["Value"] = uxCounterValue.Value;
                        ConfItem.Update();
                        CounterB = true;
                    }
                    else if (ConfItem.Title == "YEARFORMAT")
                    {
                        ConfItem["Value"] = uxYearFormatDropDownList.SelectedValue;
                        ConfItem.Update();
                        YearB = true;
                    }
                    else if (ConfItem.Title == "MONTHFORMAT")
                    {
                        ConfItem["Value"] = uxMonthFormatDropDownList.SelectedValue;
                        ConfItem.Update();
                        MonthB = true;
                    }
                    else if (ConfItem.Title == "DAYFORMAT")
                    {
                        ConfItem["Value"] = uxDayFormatDropDownList.SelectedValue;
                        ConfItem.Update();
                        DayB = true;
                    }
                }
                // Titles not found are added with the same values. A list created by
                // CreateCounterValue holds only NAMINGCOUNTER, so it gains the other ten titles on
                // its first save.
                if (!AutoNamingB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "AUTONAMING";
                    if (uxAutoNamingRadio.Checked)
                    {
                        item["Value"] = "TRUE";
                    }
                    else
                    {
                        item["Value"] = "FALSE";
                    }
                    item.Update();
                }
                if (!FormatB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "FORMAT";
                    item["Value"] = uxFormat.SelectedValue;
                    item.Update();
                }
                if (!MultiPageB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "MULTIPAGE";
                    if (uxMultiRadio.Checked)
                    {
                        item["Value"] = "TRUE";
                    }
                    else
                    {
                        item["Value"] = "FALSE";
                    }
                    item.Update();
                }
                if (!OverwriteB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "OVERWRITE";
                    if (uxOverwrite.Checked)
                    {
                        item["Value"] = "TRUE";
                    }
                    else
                    {
                        item["Value"] = "FALSE";
                    }
                    item.Update();
                }
                if (!ColorB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "PAGECOLOR";
                    item["Value"] = uxColorModeDropDownList.SelectedValue;
                    item.Update();
                }
                if (!CurScannerB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "SCANNER";
                    item["Value"] = uxSelectedScanner.Value;
                    item.Update();
                }
                if (!NamingFormatB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "NAMINGFORMAT";
                    item["Value"] = uxNamingFormat.Value;
                    item.Update();
                }
                if (!CounterB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "NAMINGCOUNTER";
                    item["Value"] = uxCounterValue.Value;
                    item.Update();
                }
                if (!YearB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "YEARFORMAT";
                    item["Value"] = uxYearFormatDropDownList.SelectedValue;
                    item.Update();
                }
                if (!MonthB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "MONTHFORMAT";
                    item["Value"] = uxMonthFormatDropDownList.SelectedValue;
                    item.Update();
                }
                if (!DayB)
                {
                    item = newConfigColl.Items.Add();
                    item["Title"] = "DAYFORMAT";
                    item["Value"] = uxDayFormatDropDownList.SelectedValue;
                    item.Update();
                }
                // The panel's display style is re-applied to match the auto-naming radio after the
                // postback.
                if (uxAutoNamingRadio.Checked)
                {
                    uxNameFormatingPanel.Attributes["style"] = "display:block";
                }
                else
                {
                    uxNameFormatingPanel.Attributes["style"] = "display:none";
                }
            }
            catch (System.Exception ex)
            {
                ShowError(ex.Message);
            }
            
            // This sits outside the try, so the counter box is disabled even when saving failed.
            uxCounterTextBox.Disabled = true;
 
             // The format table is built in code and not restored on postback, so it is rebuilt
             // from the posted hidden format.
             fillNamingFormats(uxNamingFormat.Value);
        }
        /// <summary>
        /// Validates the naming setup, then saves the base64 data posted in uxData as one file. For
        /// a batch, it saves one file per postback. uxFiles holds "|"-separated names. With several
        /// names, uxFileNumber tracks the position, and uxAction tells the client either "UPLOAD",
        /// with the next name in uxFileName, or "REDIR", with the return URL in uxUrl after the
        /// last file. uxFileName is cleared whenever a save does not continue the batch.
        /// </summary>
        protected void LandetorSave_Click(object sender, EventArgs e)
        {
            #region Check Fields
            // An empty naming format blocks every save, including manually named ones.
            if (uxNamingFormat.Value == "")
            {
                uxError.Text = GetResource("NAME_NOT_DEFINED");
                uxFileName.Value = "";
            }
            else if (uxAutoNamingChecked.Value != "" && uxNamingFormat.Value.Split(',').Contains("COUNTER") && !int.TryParse(uxCounterTextBox.Value, out _))
            {
                // updateCounter could not advance such a counter, and the next document would take the same name.
                uxError.Text = GetResource("COUNTER_NOT_NUMBER");
                uxFileName.Value = "";
            }
            #endregion
            else
            {
                string sFileName = "";
                uxError.Text = "";
                string extension = "";
                // Only these six format values produce an extension. Any other value, or null,
                // leaves the file name without one.
                string format = uxFormat.SelectedValue;
                if (format != null)
                {
                    if (format == "TIFF")
                    {
                        extension = ".tif";
                    }
                    else if (format == "PDF")
                    {
                        extension = ".pdf";
                    }
                    else if (format == "BMP")
                    {
                        extension = ".bmp";
                    }
                    else if (format == "JPEG")
                    {
                        extension = ".jpg";
                    }
                    else if (format == "GIF")
                    {
                        extension = ".gif";
                    }
                    else if (format == "PNG")
                    {
                        extension = ".png";
                    }
                }
            
                // A name list with no "|", including an empty one, splits into a single element
                // and takes the single-file path. For example, "a.tif|b.tif" gives two elements
                // and takes the batch path.
                string[] files = uxFiles.Value.Split('|');
                if (files.Length == 1)
                {
                    if (uxAutoNamingChecked.Value != "")
                    {
                        // Auto-naming here can advance the stored counter even when the save below
                        // then fails.
                        sFileName = namingDocuments() + extension;
                    }
                    else
                    { 
                        sFileName = uxNameTextBox.Value + extension;
                    }
                    // SaveFile returns "" on success or the exception message. This path shows a
                    // generic resource text instead of the message.
                    if (SaveFile(sFileName) != "")
                    {
                        uxError.Text = GetResource("FILE_SAVE_ERROR");
                        uxFileName.Value = "";
                    }
                    else
                    {
                        tdStatus.Text = GetResource("UPLOAD_COMPLETED");
                        uxAction.Value = "REDIR";
                        uxUrl.Value = NavigationUrl(this.Page.Request.QueryString["source"]);
                    }
                }
                else
                {
                
                    // During a batch, cancel and the structure radios are disabled and the scan
                    // button is removed, so the batch keeps its settings until it ends.
                    uxCancelDiv.Disabled = true;
                    uxScanDiv.Visible = false;
                    uxMultiRadio.Disabled = true;
                    uxSingleDocRadio.Disabled = true;
                    // Example with three names: first postback, the field is empty, so current is
                    // 0 and the field becomes "2"; after saving, 0 < 2 gives UPLOAD with files[1].
                    // Second postback, "2" gives current 1 and "3", then UPLOAD with files[2].
                    // Third postback, "3" gives current 2 and "4"; 2 < 2 fails, so REDIR.
                    int current = 0;
                    if (uxFileNumber.Value == "")
                    {
                        uxFileNumber.Value = "2";
                    }
                    else
                    {
                        current = int.Parse(uxFileNumber.Value) - 1;
                        uxFileNumber.Value = Convert.ToString(current + 2);
                    }
                    string res = "";
                    if (uxAutoNamingChecked.Value != "")
                    {
                        res = SaveFile(namingDocuments() + extension);
                    }
                    else
                    { 
                        res = SaveFile(uxNameTextBox.Value + extension);
                    }
                    // The posted data is cleared before the result check, and SaveFile clears it
                    // as well.
                    uxData.Value = "";
                    if (res != "")
                    {
                        uxError.Text = res;
                        uxAction.Value = "";
                    }
                    else
                    {
                        // More files remain while the index just saved is below the last index.
                        if (current < (files.Length - 1))
                        {
                            uxAction.Value = "UPLOAD";
                            uxFileName.Value = files[current + 1];
                        }
                        else
                        {
                            uxAction.Value = "REDIR";
                            uxUrl.Value = NavigationUrl(this.Page.Request.QueryString["source"]);
                            uxFileName.Value = "";
                        }
                    }
                }
            }
            // Rebuilding the dynamic format table is tied to the hidden auto-naming flag, not to
            // the radio.
            if (uxAutoNamingChecked.Value != "")
            {
                fillNamingFormats(uxNamingFormat.Value);
            }
            // A non-empty manual name re-checks the single-document radio after the postback.
            if (uxNameTextBox.Value != "")
            { 
                uxSingleDocRadio.Checked = true;
            }
        }
        /// <summary>
        /// Adds one to the visible counter box and stores the result as NAMINGCOUNTER in the
        /// library list, stopping at the first matching item. For example, a box holding "7" stores
        /// "8" and shows "8". Any failure, including a missing list or a non-numeric box, is
        /// swallowed and leaves the stored counter unchanged.
        /// </summary>
        private void updateCounter()
        {
            try
            {
                SPList newConfigColl = SPContext.Current.Site.RootWeb.Lists[GetDocumentLibrary() + " Scan Config"];
                foreach (SPListItem ConfItem in newConfigColl.Items)
                {
                    if (ConfItem.Title == "NAMINGCOUNTER")
                    {
                        // Each call reads the box it updated last. A format with two COUNTER
                        // tokens therefore advances the stored counter by two, while both tokens
                        // print the unchanged uxCounterValue.
                        int CounterV = Convert.ToInt32(uxCounterTextBox.Value) + 1;
                        uxCounterTextBox.Value = CounterV.ToString();
                        ConfItem["Value"] = CounterV.ToString();
                        ConfItem.Update();
                        break;
                    }
                }
            }
            catch
            { 
            
            }
        }
        /// <summary>
        /// Builds the auto-name from the first six non-blank tokens of the posted format. Date and
        /// counter parts are each prefixed with a space, and TEXT parts are appended as they are,
        /// so a name can start with a space. Example: "YEAR,TEXT=-,COUNTER" with a four-digit year
        /// and counter 7 gives " &lt;year&gt;- 7". Tokens outside the four known kinds add nothing.
        /// </summary>
        private string namingDocuments()
        {
            string autonaming = "";
            ArrayList namingFormat = new ArrayList();
            string[] splitedformat = uxNamingFormat.Value.Split(',');

            for (int i = 0; i <= splitedformat.Length - 1; i++)
            {
                if (splitedformat[i].Trim() != "")
                { 
                    namingFormat.Add(splitedformat[i]);
                }
            }
            // Stops at six tokens, matching the six slots drawn by fillNamingFormats.
            for (int i = 0; i < 6; i++)
            {
                if (i < namingFormat.Count)
                {
                    if (!namingFormat[i].ToString().Contains("TEXT"))
                    {
                        switch (namingFormat[i].ToString())
                        {
                            case "YEAR":
                                autonaming = autonaming + " " + yearFormat();
                                break;
                            case "MONTH":
                                autonaming = autonaming + " " + monthFormat();
                                break;
                            case "DAY":
                                autonaming = autonaming + " " + DayFormat();
                                break;
                            case "COUNTER":
                                // The printed counter is the hidden value posted from the page.
                                // Only the stored setting and the visible box are advanced by
                                // updateCounter.
                                autonaming = autonaming + " " + uxCounterValue.Value;
                                updateCounter();
                                break;
                        }
                    }
                    else
                    {
                        // The literal part is whatever follows the first "=" of the token.
                        autonaming = autonaming + namingFormat[i].ToString().Split('=')[1];
                    }
                }
                else
                { 
                    break;
                }
            }    
            return autonaming;
        }
        /// <summary>
        /// "" or "1" gives a four-digit year and "2" gives two digits, from the server clock at
        /// naming time. Any other value yields "".
        /// </summary>
        private string yearFormat()
        {
           string sDropDownValue = uxYearFormatDropDownList.SelectedValue;
           string sYear = "";
           switch (sDropDownValue)
           {
                case "":
                    sYear = System.DateTime.Now.ToString("yyyy");
                    break;
                case "1":
                    sYear = System.DateTime.Now.ToString("yyyy");
                    break;
                case "2":
                    sYear = System.DateTime.Now.ToString("yy");
                    break;
           }
           return sYear;
        }
        /// <summary>
        /// "" or "1" gives the full month name, "2" the abbreviated name, "3" two digits and "4" no
        /// leading zero, with names in the current culture. For March these are "March", "Mar",
        /// "03" and "3". Other values yield "".
        /// </summary>
        private string monthFormat()
        {
            string sDropDownValue = uxMonthFormatDropDownList.SelectedValue;
            string sMonth = "";
            switch (sDropDownValue)
            {
                case "":
                    sMonth = System.DateTime.Now.ToString("MMMM");
                    break;
                case "1":
                    sMonth = System.DateTime.Now.ToString("MMMM");
                    break;
                case "2":
                    sMonth = System.DateTime.Now.ToString("MMM");
                    break;
                case "3":
                    sMonth = System.DateTime.Now.ToString("MM");
                    break;
                case "4":
                    sMonth = System.DateTime.Now.Month.ToString();
                    break;

            }
            return sMonth;
        }
        /// <summary>
        /// "" or "1" gives the full weekday name and "2" the abbreviated weekday, while "3" and "4"
        /// give the day of the month with and without a leading zero. For Tuesday the 5th these are
        /// "Tuesday", "Tue", "05" and "5". Other values yield "".
        /// </summary>
        private string DayFormat()
        {
            string sDropDownValue = uxDayFormatDropDownList.SelectedValue;
            string sDay = "";
            switch (sDropDownValue)
            { 
                case "":
                    sDay = System.DateTime.Now.ToString("dddd");
                    break;
                case "1":
                    sDay = System.DateTime.Now.ToString("dddd");
                    break;
                case "2":
                    sDay = System.DateTime.Now.ToString("ddd");
                    break;
                case "3":
                    sDay = System.DateTime.Now.ToString("dd");
                    break;
                case "4":
                    sDay = System.DateTime.Now.Day.ToString();
                    break;
            }
            return sDay;
        }
        #endregion

        #region LandetorScan Private Functions
        /// <summary>
        /// Adds a default only when the key is absent, so an existing value is kept. It needs
        /// htSettings to be created first.
        /// </summary>
        private void CheckDefaults(string sKey, string sValue)
        {
            if (!htSettings.Contains(sKey))
            {
                htSettings.Add(sKey, sValue);
            }
        }
        /// <summary>
        /// Creates the site-wide settings list on the root web as a generic list kept off Quick
        /// Launch. It adds a text Value column to the default view and seeds nine items, including
        /// SETTING_LANG as "English", which FillResources reads right after GetValues. Adding the
        /// list throws if one with this title already exists.
        /// </summary>
        private SPList CreateList()
        {
            SPSite Site = SPContext.Current.Site;
            // Page_Load reaches this through GetValues during a GET request, where SharePoint
            // refuses writes unless AllowUnsafeUpdates is set on the site and web.
            Site.AllowUnsafeUpdates = true;
            SPWeb web = Site.RootWeb;
            web.AllowUnsafeUpdates = true;
            SPListCollection Collection = web.Lists;

            Guid configCollId = Collection.Add(sConfigName, "Landetor Scanner Plug-in Settings", SPListTemplateType.GenericList);

            SPList configColl = web.Lists[configCollId];
            configColl.OnQuickLaunch = false;
            configColl.Update();

            // Add custom field
            configColl.Fields.Add("Value", SPFieldType.Text, false);
            configColl.Update();

            // Now update the default view
            configColl = web.Lists[configCollId];
            SPView configurationView = configColl.DefaultView;
            configurationView.ViewFields.Add("Value");
            configurationView.Update();
            // RESOLUTION gets no Value. GetValues skips site-wide items with a null Value, so
            // SettingsValue("RESOLUTION") returns "" unless a library list defines it.
            SPListItem item = configColl.Items.Add();
            item["Title"] = "RESOLUTION";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "AUTONAMING";
            item["Value"] = "TRUE";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "MULTIPAGE";
            item["Value"] = "FALSE";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "OVERWRITE";
            item["Value"] = "TRUE";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "PAGECOLOR";
            item["Value"] = "1";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "FORMAT";
            item["Value"] = "PDF";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "SHOWSCANPAGE";
            item["Value"] = "TRUE";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "SCANSELECT";
            item["Value"] = "TRUE";
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "SETTING_LANG";
            item["Value"] = "English";
            item.Update();
            return configColl;
        }
        /// <summary>
        /// Creates "&lt;library&gt; Scan Config" with ten titles copied from the site-wide list
        /// through GetAdminValue; a title missing there is stored as "". SCANNER is not copied, and
        /// the settings click adds it. The save handler calls this only after looking up the list
        /// failed.
        /// </summary>
        private SPList CreateDocumentLibraryList(SPList adminList)
        {
            SPSite Site = SPContext.Current.Site;
            Site.AllowUnsafeUpdates = true;
            SPWeb web = Site.RootWeb;
            web.AllowUnsafeUpdates = true;
            SPListCollection Collection = web.Lists;
            string dLibName = GetDocumentLibrary();
            // The list title is built from the library's URL segment, so every library with the
            // same last segment shares one config list on the root web.
            Guid configCollId = Collection.Add(dLibName + " Scan Config", "Landetor Scanner Plug-in Settings", SPListTemplateType.GenericList);

            SPList configColl = web.Lists[configCollId];
            configColl.OnQuickLaunch = false;
            configColl.Update();

            // Add custom field
            configColl.Fields.Add("Value", SPFieldType.Text, false);
            configColl.Update();

            // Now update the default view
            configColl = web.Lists[configCollId];
            SPView configurationView = configColl.DefaultView;
            configurationView.ViewFields.Add("Value");

            configurationView.Update();
            SPListItem item = configColl.Items.Add();
            item["Title"] = "AUTONAMING";
            item["Value"] = GetAdminValue("AUTONAMING", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "MULTIPAGE";
            item["Value"] = GetAdminValue("MULTIPAGE", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "OVERWRITE";
            item["Value"] = GetAdminValue("OVERWRITE", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "PAGECOLOR";
            item["Value"] = GetAdminValue("PAGECOLOR", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "FORMAT";
            item["Value"] = GetAdminValue("FORMAT", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "NAMINGFORMAT";
            item["Value"] = GetAdminValue("NAMINGFORMAT", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "NAMINGCOUNTER";
            item["Value"] = GetAdminValue("NAMINGCOUNTER", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "YEARFORMAT";
            item["Value"] = GetAdminValue("YEARFORMAT", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "MONTHFORMAT";
            item["Value"] = GetAdminValue("MONTHFORMAT", adminList);
            item.Update();
            item = configColl.Items.Add();
            item["Title"] = "DAYFORMAT";
            item["Value"] = GetAdminValue("DAYFORMAT", adminList);
            item.Update();
        

            return configColl;
        }
        /// <summary>
        /// Creates the library's config list with only NAMINGCOUNTER, copied from the site-wide
        /// list. GetValues uses this when the list is missing, so the other settings keep falling
        /// back to site-wide values until the settings click adds them.
        /// </summary>
        private SPList CreateCounterValue(SPList adminList)
        {
            SPSite Site = SPContext.Current.Site;
            Site.AllowUnsafeUpdates = true;
            SPWeb web = Site.RootWeb;
            web.AllowUnsafeUpdates = true;
            SPListCollection Collection = web.Lists;
            string dLibName = GetDocumentLibrary();
            Guid configCollId = Collection.Add(dLibName + " Scan Config", "Landetor Scanner Plug-in Settings", SPListTemplateType.GenericList);

            SPList configColl = web.Lists[configCollId];
            configColl.OnQuickLaunch = false;
            configColl.Update();

            // Add custom field
            configColl.Fields.Add("Value", SPFieldType.Text, false);
            configColl.Update();

            // Now update the default view
            configColl = web.Lists[configCollId];
            SPView configurationView = configColl.DefaultView;
            configurationView.ViewFields.Add("Value");

            configurationView.Update();
            SPListItem item = configColl.Items.Add();
            item["Title"] = "NAMINGCOUNTER";
            item["Value"] = GetAdminValue("NAMINGCOUNTER", adminList);
            item.Update();
            return configColl;
        }
        /// <summary>
        /// Returns the value of the first item with this title, or "" when the title is missing or
        /// its value is null. Each call scans the whole list, so copying ten titles scans it ten
        /// times.
        /// </summary>
        private string GetAdminValue(string title, SPList adminList)
        {
            string Val = "";
            foreach (SPListItem item in adminList.Items)
            {
                if (item.Title == title)
                {
                    if (item["Value"] != null)
                    {
                        Val = item["Value"].ToString();
                    }
                    break;
                }
            }
            return Val;
        }
        /// <summary>
        /// Takes the last path segment before "/Forms" in the "source" query value. Example:
        /// "/sites/a/Shared Documents/Forms/AllItems.aspx" is cut to "/sites/a/Shared Documents",
        /// giving "Shared Documents". A missing source, or one without "Forms", throws, and each
        /// caller handles that in its own catch.
        /// </summary>
        private string GetDocumentLibrary()
        {
            string LibUrl;
            string DocLib;
            LibUrl = this.Page.Request.QueryString["source"];
            int IndexOfForms;
            IndexOfForms = LibUrl.IndexOf("Forms");
            // The cut stops one character before "Forms", which drops the slash in front of it.
            DocLib = LibUrl.Substring(0, IndexOfForms - 1);

            string[] LibPath = DocLib.Split('/');
            int LibLevel = LibPath.Length;
            DocLib = LibPath[LibLevel - 1];
            return DocLib;
        }
        /// <summary>
        /// Resolves the resource folder, fills htSettings through GetValues, then loads 1033.xml
        /// when SETTING_LANG is "English" and 1035.xml for any other value. It returns false, after
        /// showing the error, only when GetValues reports one. The XML needs a SETTINGS root whose
        /// children each hold CODE and VALUE, and a repeated code makes StringDictionary.Add throw.
        /// </summary>
        private bool FillResources()
        {

            XmlDocument ResDoc = new XmlDocument();
            string path = "";
            try
            {
                 // If MapPath fails, path stays empty and the file names below are loaded without
                 // a folder.
                 path = this.Page.Server.MapPath("/_layouts/Landetor_scan/");

            }
            catch
            {
            }

            // Access settings
            htSettings = new Hashtable();
            // htSettings is replaced on each call, so settings never carry over between requests.
            string sErr = GetValues();
            if (sErr != "")
            {
                ShowError(sErr);
                return false;
            }
            // Load Resources
            if (htSettings["SETTING_LANG"].ToString() == "English")
                ResDoc.Load(path + "1033.xml");
            else
                ResDoc.Load(path + "1035.xml");

            // Codes are upper-cased on load, matching the upper-cased lookups in GetResource.
            langResources = new StringDictionary();
            XmlNode RootNode = ResDoc.SelectSingleNode("SETTINGS");
            foreach (XmlNode XN in RootNode.ChildNodes)
            {
                langResources.Add(XN.SelectSingleNode("CODE").InnerText.ToUpper(), XN.SelectSingleNode("VALUE").InnerText);
            }
            return true;

        }
        /// <summary>
        /// Finds or creates the site-wide list (CreateList) and the library list
        /// (CreateCounterValue), then merges them into htSettings. Library items come first with
        /// every title, a null value becoming "". Site-wide items follow only if their value is
        /// non-null and their title is not yet present. Example: a library NAMINGCOUNTER of "12"
        /// beats a site-wide "1", while a site-wide FORMAT of "PDF" applies when the library lacks
        /// FORMAT. Returns "" or the first error message.
        /// </summary>
        private string GetValues()
        {
            SPList NewConfigList = null;
            SPList configList = null;
            string errorMessage = "";
            try
            {
                SPWeb web = SPContext.Current.Site.RootWeb;
                try
                {
                    // The indexer throws for a missing title. The empty catch turns that into null
                    // so the list is created below, and the outer catch only sees failures
                    // reaching the root web.
                    configList = web.Lists[sConfigName];
                }
                catch
                { 
                
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            if (errorMessage == "")
            {
                // Creating the site-wide list is tried only when the root web was reached without
                // error.
                if (configList == null)
                {
                    try
                    {
                        configList = CreateList();
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
                }
                if (configList != null)
                {
                    try
                    {
                        SPWeb web = SPContext.Current.Site.RootWeb;

                        try
                        {
                            // A missing library list, or a source URL GetDocumentLibrary cannot
                            // parse, is swallowed here and leads to the creation attempt below.
                            NewConfigList = web.Lists[GetDocumentLibrary() + " Scan Config"];
                        }
                        catch
                        { 
                        
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
                    if (errorMessage == "")
                    {
                        if (NewConfigList == null)
                        {
                            try
                            {
                                // If this fails, the error is recorded, and the else branch below
                                // still loads the site-wide values before the error is returned.
                                NewConfigList = CreateCounterValue(configList);
                            }
                            catch (Exception ex)
                            {
                                errorMessage = ex.Message;
                            }
                        }
                        // Reached when the library list was found or just created.
                        if (NewConfigList != null)
                        {
                            foreach (SPListItem curItem in NewConfigList.Items)
                            {
                                string Val = "";
                                if (curItem["Value"] != null)
                                {
                                    Val = curItem["Value"].ToString();
                                }
                                // A blank library value is kept as "", so it hides the site-wide
                                // value of the same title.
                                htSettings.Add(curItem.Title, Val);
                            }
                            // The presence test uses the indexer, which returns null for a missing
                            // key, so only titles absent so far are added.
                            foreach (SPListItem item in configList.Items)
                            {
                                string Val = "";
                                if (item["Value"] != null)
                                {
                                    if (htSettings[item["Title"]] == null)
                                    {
                                        Val = item["Value"].ToString();
                                        htSettings.Add(item.Title, Val);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Runs only when creating the library list failed. The error is still
                            // returned, so FillResources shows it and stops before loading
                            // resources.
                            foreach (SPListItem curItem in configList.Items)
                            {
                                string Val = "";
                                if (curItem["Value"] != null)
                                {
                                    if (htSettings[curItem["Title"]] == null)
                                    {
                                        Val = curItem["Value"].ToString();
                                        htSettings.Add(curItem.Title, Val);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return errorMessage;
        }
        /// <summary>
        /// Looks up the upper-cased code and falls back to the code itself. For example, an absent
        /// "Save_Settings" is displayed as "Save_Settings".
        /// </summary>
        public string GetResource(string sName)
        {
            if (langResources.ContainsKey(sName.ToUpper()))
                return langResources[sName.ToUpper()];
            else
                return sName;
        }
        /// <summary>
        /// Adds the decoded uxData bytes as a file in the root folder of the list named by the
        /// "List" query value. That value is a GUID wrapped in one character on each side, which is
        /// stripped before parsing. An existing file is replaced only when overwrite is checked;
        /// otherwise the add fails and its message is returned. uxData is cleared whether the save
        /// succeeded or not.
        /// </summary>
        private string SaveFile(string sFileName)
        {
            string sErr = "";
            try
            {
                SPWeb thisweb = SPContext.Current.Web;
                thisweb.AllowUnsafeUpdates = true;

                // The target library comes from the "List" query value, while the config list name
                // comes from "source". Both must refer to the same library for the settings to
                // match.
                string DocLib = this.Page.Request.QueryString["List"];
                DocLib = DocLib.Remove(0, 1);
                DocLib = DocLib.Remove(DocLib.Length - 1, 1);
                Guid newguid = new Guid(DocLib);
                // uxData must be valid base64. A bad value throws FormatException, and its message
                // is returned like any other failure.
                SPContext.Current.Web.Lists[newguid].RootFolder.Files.Add(sFileName, Convert.FromBase64String(uxData.Value), uxOverwrite.Checked);

                thisweb.AllowUnsafeUpdates = false;
            }
            catch (System.Exception ex)
            {
                sErr = ex.Message;
            }
            // Clearing the posted data keeps the base64 payload out of the response sent back to
            // the browser.
            uxData.Value = "";
            return sErr;
        }
        /// <summary>
        /// Returns null or "" unchanged, returns relative URLs and absolute http/https URLs
        /// unchanged, and returns "" for anything else. Examples:
        /// "/sites/a/Lib/Forms/AllItems.aspx" is kept, "javascript:x" becomes "", " //host" becomes
        /// "" once blanks are dropped, and "\\host" becomes "" because it reads as "//host".
        /// </summary>
        private static string NavigationUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            // A browser drops blanks and reads '\' as '/': a leading "//" names another host.
            if (new string(url.Where(c => c > ' ').ToArray()).Replace('\\', '/').StartsWith("//"))
                return "";
            // A colon marks a scheme only if it comes before any '/', '?' or '#'. So
            // "page.aspx?t=1:2" counts as relative and is returned as it is.
            int colon = url.IndexOf(':');
            int end = url.IndexOfAny(new char[] { '/', '?', '#' });
            if (colon < 0 || (end >= 0 && end < colon))
                return url;
            Uri uri;
            // When a scheme is present, the URL must parse as absolute with http or https,
            // otherwise the result is "".
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return url;
            return "";
        }
        /// <summary>
        /// Returns "" for a missing key instead of throwing, which is what lets Page_Load compare
        /// values without null checks.
        /// </summary>
        private string SettingsValue(string sKey)
        {
            if (!htSettings.Contains(sKey))
                return "";
            else
                return htSettings[sKey].ToString();
        }
        /// <summary>
        /// Appends a red label after all other page controls; both FillResources and the settings
        /// click report errors through it.
        /// </summary>
        private void ShowError(string errMessage)
        {
            Label errorLabel = new Label();
            errorLabel.ForeColor = System.Drawing.Color.Red;
            this.Controls.Add(errorLabel);
            errorLabel.Text = errMessage;
        }
        #endregion


    }    
}
