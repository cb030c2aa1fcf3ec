/*
 * Reads and writes the scanner plug-in's settings as Title/Value rows in a list on the site
 * collection's root web, and shows them in a settings form. On the first request, Page_Load calls
 * CreatePageControls, which loads every row into a Hashtable, creating and seeding the list if the
 * lookup fails. It then copies each known key into the form controls and builds the naming-format
 * row through fillNamingFormats. The save handler writes the form back into matching rows and adds
 * rows for keys it did not find. A licence serial can be checked on a separate postback and, once
 * accepted, is written to the machine registry during save.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;

namespace ScanningConfiguration.Layouts.ScanningConfiguration
{
    public partial class LandetorScanConfiguration : LayoutsPageBase
    {
        /// <summary>
        /// Only changed through the ControlMode setter; nothing in this class reads it apart from
        /// that property's getter.
        /// </summary>
        private SPControlMode controlMode;
        /// <summary>
        /// Assigned only in CreatePageControls; the save handler looks the list up again instead of
        /// using this field.
        /// </summary>
        private SPList configList = null;
        
        /// <summary>
        /// Runs on every request, including postbacks, so the client-side handlers and the footer
        /// row are attached each time. Dynamically added table rows are not rebuilt by ASP.NET
        /// across postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            uxAutoNamingCheckBox.Attributes.Add("onchange", "LandetorAutonameclick(this)");
            uxShowScanPage.Attributes.Add("onclick" ,"LandetorShowsettingsclick(this)");
            uxSavingButton.OnClientClick="LandetorNum_save();";
            // The server-side Validate and Save buttons are hidden. The visible divs get their own
            // client onclick handlers instead.
            uxVlidateButton.Style.Add(HtmlTextWriterStyle.Display, "none");
            uxValidateDiv.Attributes.Add("onclick", "ValidateSerial()");
            uxSavingButton.Style.Add(HtmlTextWriterStyle.Display, "none");
            uxSavingDiv.Attributes.Add("onclick", "Saving()");
            // Cancel is purely client-side: it navigates to the current web's settings page and
            // returns false, so no postback happens.
            uxCancelingDiv.Attributes.Add("onclick", "window.location='" + GetOperationsURL() + "';return false;");
            uxFormatDropDown.Attributes.Add("onchange", "return LandetorScan_formatchanged();");
            
            // The footer row is added to the buttons table on every load. Without this, it would
            // disappear after any postback.
            TableRow footerRow = new TableRow();
            TableCell footerCell = new TableCell();
            Label footerMessage = new Label();
            footerMessage.Text = "© 2011 <a href=\"http://www.landetor.example\" target=\"_blank\">Landetor</a> Corporation. All rights reserved";
            footerCell.Height = Unit.Pixel(20);
            footerCell.Controls.Add(footerMessage);
            footerRow.Cells.Add(footerCell);
            uxButtonsTable.Rows.Add(footerRow);
            
            // Settings are loaded only on the first GET. On a postback, the values the user just
            // posted must not be replaced by the stored ones.
            if (!Page.IsPostBack){
                CreatePageControls();
            }
            
            
            
        }
        
        
        /// <summary>
        /// Builds one row in uxFormatTable with six slots, each a label cell followed by a menu
        /// cell, from a comma-separated token list. Blank entries are dropped, but kept entries are
        /// not trimmed. Tokens beyond the sixth are ignored, and unused slots show "Not Set".
        /// Example: "YEAR,TEXT=ab,,COUNTER" gives slot 0 YEAR, slot 1 a text box holding ab, slot 2
        /// COUNTER, and slots 3 to 5 empty. That same input also enables the year drop-down and the
        /// counter table.
        /// </summary>
        private void fillNamingFormats(String format){
        
        ArrayList items = new ArrayList();
        String[] result = format.Split(',');

        for (int x = 0; x <= result.Length - 1; x++)
        {
            // An entry that is empty or only whitespace (for example the gap in "A,,B") is
            // skipped, so later tokens shift left into its slot.
            if (result[x].Trim() != "")
            {
                items.Add(result[x]);
            }
        }

        TableRow formatRow = new TableRow();
        uxFormatTable.Rows.Add(formatRow);
        // The slot count is fixed at six whatever the input length, so client script always finds
        // cells with IDs uxNameFormat0 to uxNameFormat5.
        for (int i = 0; i < 6; i++)
        {
            TableCell namingMethodTextCell = new TableCell();
            namingMethodTextCell.ID = "uxNameFormat" + i;
            
            if (i < items.Count) // there are items exists
            {
                // Any token containing TEXT counts as a literal-text slot, not only tokens that
                // start with it.
                if (!items[i].ToString().Contains("TEXT")) // not text item
                {
                    namingMethodTextCell.Width = Unit.Pixel(85);
                    namingMethodTextCell.Text = "<span style='padding-left:10px'>" + HttpUtility.HtmlEncode(items[i].ToString()) + "</span>";
                    // The itemType attribute records each slot's kind: the token itself, "text" or
                    // "empty". Client script can then read the slot's kind from the cell.
                    namingMethodTextCell.Attributes.Add("itemType", items[i].ToString());

                    // Each date or counter token enables the control that configures it. Controls
                    // for tokens that are absent keep whatever Enabled state they already had.
                    switch (items[i].ToString())
                    {
                        case "YEAR": uxYearFormatDropDownList.Enabled = true; break;
                        case "MONTH": uxMonthFormatDropDownList.Enabled = true; break;
                        case "DAY": uxDayFormatDropDownList.Enabled = true; break;
                        case "COUNTER": uxCounterTable.Enabled = true; break;
                    }
                }
                else // text item
                {
                    // Only a token with exactly one '=' yields a value. "TEXT" or "TEXT=a=b" both
                    // produce an empty text box.
                    String[] splitItem = items[i].ToString().Split('=');
                    String txt = "";
                    if (splitItem.Length == 2)
                    {
                        txt = splitItem[1];
                    }
                    namingMethodTextCell.Width = Unit.Pixel(85);
                    // The value is HTML-encoded and single quotes are turned into &#39;, because
                    // the attribute is delimited with single quotes.
                    namingMethodTextCell.Text = "<INPUT type='text' style='width:70px! important' value='" + HttpUtility.HtmlEncode(txt).Replace("'", "&#39;") + "' onchange='onTextElementChange()'/>";
                    namingMethodTextCell.Attributes.Add("itemType", "text");
                }
            }
            else
            {
                namingMethodTextCell.Text = "<I style='padding-left:10px'>Not Set</I>";
                namingMethodTextCell.Width = Unit.Pixel(85);
                namingMethodTextCell.Attributes.Add("itemType", "empty");
            }
            
            namingMethodTextCell.Style.Add(HtmlTextWriterStyle.VerticalAlign, "middle");
            formatRow.Cells.Add(namingMethodTextCell);
            TableCell namingMethodMenuCell = new TableCell();
            namingMethodMenuCell.Width = Unit.Pixel(16);
            // This menu cell is identical for every slot. The clicked element is passed to
            // showFormatmenu, which is how the client knows which slot is meant.
            namingMethodMenuCell.Text = @"<div class=""ms-HoverCellInActive"" 
                        onmouseover=""this.className='ms-HoverCellActive'"" 
                        onmouseout=""this.className='ms-HoverCellInActive'""> 
                        <a id=""MSO_MyMenuLink"" style=""CURSOR: hand"" 
                        onclick=""showFormatmenu(this);"" tabindex=""0"">       
                        <img alt=""Select"" src=""/_layouts/ScanningConfiguration/Images/arrow.png"" 
                        align=""absBottom""> </a> 
                        </div>";
            formatRow.Cells.Add(namingMethodMenuCell);
        }
        
        }
        
        /// <summary>
        /// Fills the form from the stored rows. Each row's Title is a key and its Value a string,
        /// with a null Value read as "". Keys that are absent leave the control at its markup
        /// default, except FORMAT, which falls back to PDF, and RESOLUTION, which is cleared.
        /// </summary>
        private void CreatePageControls()
        {
            Hashtable settings = new Hashtable();
            SPWeb _web = SPContext.Current.Site.RootWeb;
            // The list indexer throws when no list has that title. The catch treats any failure
            // here as "list missing" and creates a seeded list.
            try { configList = _web.Lists["Landetor Scan Config"]; }
            catch { configList = CreateList(); }

            foreach (SPListItem elem in configList.Items)
            {
                string value = "";
                if (elem["Value"] != null)
                { value = elem["Value"].ToString(); }

                // Hashtable.Add throws on a duplicate key. Two rows with the same Title would make
                // this method fail.
                settings.Add(elem.Title, value);
            }
            string namingFormat = "";
            if (settings.Contains("NAMINGFORMAT"))
            {
                namingFormat = settings["NAMINGFORMAT"].ToString();
            }

            // The raw format string is kept in a hidden field. The save handler stores it from
            // there, and the validate postback rebuilds the row from it.
            uxFormatName.Value = namingFormat;
            fillNamingFormats(namingFormat);

            if (settings.Contains("NAMINGCOUNTER"))
            {
                uxCounterTextBox.Value = settings["NAMINGCOUNTER"].ToString();
            }
            
            if (settings.Contains("YEARFORMAT"))
            {
                uxYearFormatDropDownList.SelectedValue = settings["YEARFORMAT"].ToString();
            }
            if (settings.Contains("MONTHFORMAT"))
            {
                uxMonthFormatDropDownList.SelectedValue = settings["MONTHFORMAT"].ToString();
            }
            if (settings.Contains("DAYFORMAT"))
            {
                uxDayFormatDropDownList.SelectedValue = settings["DAYFORMAT"].ToString();
            }
            
            if (settings.Contains("SETTING_LANG"))
            {
                // Only the exact value "Arabic" selects index 1. Any other stored value, including
                // "English", selects index 0.
                if (settings["SETTING_LANG"].ToString() == "Arabic")
                comboSelectLang.SelectedIndex = 1;
                else
                comboSelectLang.SelectedIndex = 0;
            }

            if (settings.Contains("AUTONAMING"))
            {
                // The comparison is case-insensitive through ToUpper, so "true" and "True" both
                // check the box.
                uxAutoNamingCheckBox.Checked = (settings["AUTONAMING"].ToString().ToUpper() == "TRUE");
                if (uxAutoNamingCheckBox.Checked)
                {
                    // The hidden field mirrors the checkbox for the client. The save handler reads
                    // this hidden field, not the checkbox, when it updates an existing AUTONAMING
                    // row.
                    uxAutoNamingChecked.Value = "checked";
                }
            }
            
            if (settings.Contains("FORMAT"))
            {
                uxFormatDropDown.SelectedValue = settings["FORMAT"].ToString();
            }
            else
            {
                uxFormatDropDown.SelectedValue = "PDF";
            }

            
            if (settings.Contains("MULTIPAGE"))
            {
                uxMultiPageCheckBox.Checked = (settings["MULTIPAGE"].ToString().ToUpper() == "TRUE");
                if (uxMultiPageCheckBox.Checked)
                {
                    uxMultiPageCheckBoxChecked.Value= "checked";
                }
            }
            
            if (settings.Contains("OVERWRITE"))
            {
                uxOverWriteCheckBox.Checked = (settings["OVERWRITE"].ToString().ToUpper() == "TRUE");
                if (uxOverWriteCheckBox.Checked)
                { 
                uxOverWriteCheckBoxChecked.Value = "checked";
                }
            }
            
            if (settings.Contains("PAGECOLOR"))
            {
                uxPageColor.SelectedValue = settings["PAGECOLOR"].ToString();
            }
            if (settings.Contains("RESOLUTION"))
            {
                uxAutoResTextBox.Value = settings["RESOLUTION"].ToString();
            }
            else
            {
                uxAutoResTextBox.Value = "";
            }
            
            if (settings.Contains("SHOWSCANPAGE"))
            {
                uxShowScanPage.Checked = (settings["SHOWSCANPAGE"].ToString().ToUpper() == "TRUE");
                if (uxShowScanPage.Checked)
                { 
                uxShowScanPageChecked.Value = "checked";
                }
            }
            
            
        }

        /// <summary>
        /// Writes the form back to the list in two passes. First, every existing row whose Title is
        /// a known key is updated, and that key's flag is set. Then a new row is added for each key
        /// whose flag is still false. If two rows share a title, both are updated. Rows with other
        /// titles, such as SCANSELECT, are left untouched. Any exception stops the remaining writes
        /// and is shown as a label on the page.
        /// </summary>
        protected void uxSaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                bool fResolution = false;
                bool fAutoNaming = false;
                bool fFormat = false;
                bool fMulti = false;
                bool fOverwrite = false;
                bool fPagecolor = false;
                bool fShowScanPage = false;
                bool fSetting_Lang = false;
                bool fNamingFormat = false;
                bool fNamingCounter = false;
                bool yearf = false;
                bool dayf = false;
                bool monthf = false;
                // The list is looked up by title again here. If it does not exist, the indexer
                // throws and the catch below shows the message.
                SPList _list = SPContext.Current.Site.RootWeb.Lists["Landetor Scan Config"];
                SPListItem li;
                foreach (SPListItem item in _list.Items)
                {

                    if (item.Title == "RESOLUTION")
                    {
                        item["Value"] = uxAutoResTextBox.Value;
                        item.Update();
                        fResolution = true;
                    }
                    else if (item.Title == "AUTONAMING")
                    {
                        // Existing boolean rows take their state from the hidden "checked" fields
                        // kept by client script.
                        if (uxAutoNamingChecked.Value == "checked")
                        {
                            item["Value"] = "TRUE";
                        }
                        else
                        {
                            item["Value"] = "FALSE";
                        }
                        item.Update();
                        fAutoNaming = true;
                    }
                    else if (item.Title == "FORMAT")
                    {
                        item["Value"] = uxFormatDropDown.SelectedValue;
                        item.Update();
                        fFormat = true;
                    }
                    else if (item.Title == "MULTIPAGE")
                    {
                        if (uxMultiPageCheckBoxChecked.Value == "checked")
                        {
                            item["Value"] = "TRUE";
                        }
                        else
                        {
                            item["Value"] = "FALSE";
                        }
                        item.Update();
                        fMulti = true;
                    }
                    else if (item.Title == "OVERWRITE")
                    {
                        if (uxOverWriteCheckBoxChecked.Value == "checked")
                        {
                            item["Value"] = "TRUE";
                        }
                        else
                        {
                            item["Value"] = "FALSE";
                        }
                        item.Update();
                        fOverwrite = true;
                    }
                    
                    else if (item.Title == "PAGECOLOR")
                    {
                        item["Value"] = uxPageColor.SelectedValue;
                        item.Update();
                        fPagecolor = true;
                    }
                    else if (item.Title == "SHOWSCANPAGE")
                    {
                        if (uxShowScanPageChecked.Value == "checked")
                        {
                            item["Value"] = "TRUE";
                        }
                        else
                        {
                            item["Value"] = "FALSE";
                        }
                        item.Update();
                        fShowScanPage = true;
                    }
                    else if (item.Title == "SETTING_LANG")
                    {
                        item["Value"] = comboSelectLang.SelectedValue;
                        item.Update();
                        fSetting_Lang = true;
                    }
                    else if (item.Title == "NAMINGFORMAT")
                    {
                        item["Value"] = uxFormatName.Value;
                        item.Update();
                        fNamingFormat = true;
                    }
                    else if (item.Title == "NAMINGCOUNTER")
                    {
                        item["Value"] = uxCounterTextBox.Value;
                        item.Update();
                        fNamingCounter = true;
                    }
                    else if (item.Title == "YEARFORMAT")
                    {
                        item["Value"] = uxYearFormatDropDownList.SelectedValue;
                        item.Update();
                        yearf = true;
                    }
                    else if (item.Title == "MONTHFORMAT")
                    {
                        item["Value"] = uxMonthFormatDropDownList.SelectedValue;
                        item.Update();
                        monthf = true;
                    }
                    else if (item.Title == "DAYFORMAT")
                    {
                        item["Value"] = uxDayFormatDropDownList.SelectedValue;
                        item.Update();
                        dayf = true;
                    }

                }


                // From here on, rows are added only for keys missing from the list. The list
                // created by CreateList seeds none of the naming keys (NAMINGFORMAT,
                // NAMINGCOUNTER, YEARFORMAT, MONTHFORMAT and DAYFORMAT), so the first save adds
                // those rows.
                if (!fResolution)
                {
                    li = _list.Items.Add();
                    li["Title"] = "RESOLUTION";
                    li["Value"] = uxAutoResTextBox.Value;
                    li.Update();
                }
                if (!fAutoNaming)
                {
                    li = _list.Items.Add();
                    li["Title"] = "AUTONAMING";
                    // New boolean rows, unlike updated ones, take their value from the checkbox's
                    // server-side Checked property.
                    if (uxAutoNamingCheckBox.Checked)
                    {
                        li["Value"] = "TRUE";
                    }
                    else
                    {
                        li["Value"] = "FALSE";
                    }
                    li.Update();
                }
                if (!fFormat)
                {
                    li = _list.Items.Add();
                    li["Title"] = "FORMAT";
                    li["Value"] = uxFormatDropDown.SelectedValue;
                    li.Update();
                }
                if (!fMulti)
                {
                    li = _list.Items.Add();
                    li["Title"] = "MULTIPAGE";
                    if (uxMultiPageCheckBox.Checked)
                    {
                        li["Value"] = "TRUE";
                    }
                    else
                    {
                        li["Value"] = "FALSE";
                    }
                    li.Update();
                }
                if (!fOverwrite)
                {
                    li = _list.Items.Add();
                    li["Title"] = "OVERWRITE";
                    if (uxOverWriteCheckBox.Checked)
                    {
                        li["Value"] = "TRUE";
                    }
                    else
                    {
                        li["Value"] = "FALSE";
                    }
                    li.Update();
                }
                
                if (!fPagecolor)
                {
                    li = _list.Items.Add();
                    li["Title"] = "PAGECOLOR";
                    li["Value"] = uxPageColor.SelectedValue;
                    li.Update();
                }
                if (!fShowScanPage)
                {
                    li = _list.Items.Add();
                    li["Title"] = "SHOWSCANPAGE";
                    if (uxShowScanPage.Checked)
                    {
                        li["Value"] = "TRUE";
                    }
                    else
                    {
                        li["Value"] = "FALSE";
                    }
                    li.Update();
                }
                if (!fSetting_Lang)
                {
                    li = _list.Items.Add();
                    li["Title"] = "SETTING_LANG";
                    // If the language drop-down has no selected item, the new row falls back to
                    // the value "English".
                    if (comboSelectLang.SelectedItem != null)
                    {
                        li["Value"] = comboSelectLang.SelectedValue;
                    }
                    else
                    {
                        li["Value"] = "English";
                    }
                    li.Update();
                }
                if (!fNamingFormat)
                {
                    li = _list.Items.Add();
                    li["Title"] = "NAMINGFORMAT";
                    li["Value"] = uxFormatName.Value;
                    li.Update();
                }
                if (!fNamingCounter)
                {
                    li = _list.Items.Add();
                    li["Title"] = "NAMINGCOUNTER";
                    li["Value"] = uxCounterTextBox.Value;
                    li.Update();
                }
                if (!yearf)
                {
                    li = _list.Items.Add();
                    li["Title"] = "YEARFORMAT";
                    li["Value"] = uxYearFormatDropDownList.SelectedValue;
                    li.Update();
                }
                if (!monthf)
                {
                    li = _list.Items.Add();
                    li["Title"] = "MONTHFORMAT";
                    li["Value"] = uxMonthFormatDropDownList.SelectedValue;
                    li.Update();
                }
                if (!dayf)
                {
                    li = _list.Items.Add();
                    li["Title"] = "DAYFORMAT";
                    li["Value"] = uxDayFormatDropDownList.SelectedValue;
                    li.Update();
                }
                // The serial is stored only after a validate postback has set uxCheck to "Right".
                // Label text is kept in view state, so that result survives until this save
                // postback.
                if ((uxSerialTextBox.Value.Trim() != "") && (uxCheck.Text == "Right"))
                {
                    insertLicense();
                }
                // Passing true ends the response by raising a ThreadAbortException. The catch
                // below receives it, but the runtime re-raises it at the end of the catch, so the
                // redirect still completes.
                Page.Response.Redirect(GetOperationsURL(), true);
            }
            catch (Exception ex)
            {
                // Errors are appended as a label at the end of the page's controls, and the user
                // stays on the form.
                Label _errMsg = new Label();
                _errMsg.Text = ex.Message;
                _errMsg.CssClass = "ms-formvalidation";
                this.Controls.Add(_errMsg);
            }


        }
        
        /// <summary>
        /// Creates the settings list on the root web as a generic list hidden from Quick Launch. It
        /// adds a text column named Value, which is not required, and includes it in the default
        /// view. It then seeds nine rows: RESOLUTION with no value, and the other eight with
        /// starting defaults. The naming keys are not seeded; CreatePageControls therefore leaves
        /// their controls at markup defaults until a save adds those rows.
        /// </summary>
        private SPList  CreateList()
        {
            SPSite currentSite = SPContext.Current.Site;
            currentSite.AllowUnsafeUpdates = true;
            SPWeb rootWeb = currentSite.RootWeb;
            rootWeb.AllowUnsafeUpdates = true;

            SPListCollection _Lists = rootWeb.Lists;

            Guid _id = _Lists.Add("Landetor Scan Config", "Landetor Scanner Plug-in Settings", SPListTemplateType.GenericList);
            SPList myList = rootWeb.Lists[_id];
            myList.OnQuickLaunch = false;
            myList.Update();

            myList.Fields.Add(@"Value", SPFieldType.Text, false);
            myList.Update();

            // The list is fetched again after the field was added, so the default view it returns
            // includes the new column.
            myList = rootWeb.Lists[_id];
            SPView _view = myList.DefaultView;
            _view.ViewFields.Add("Value");
            _view.Update();

            SPListItem _li = myList.Items.Add();
            _li["Title"] = "RESOLUTION";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "SETTING_LANG";
            _li["Value"] = "English";
            _li.Update();


            _li = myList.Items.Add();
            _li["Title"] = "AUTONAMING";
            _li["Value"] = "TRUE";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "MULTIPAGE";
            _li["Value"] = "FALSE";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "OVERWRITE";
            _li["Value"] = "TRUE";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "PAGECOLOR";
            // PAGECOLOR is stored as a drop-down value. CreatePageControls later assigns it to
            // uxPageColor.SelectedValue.
            _li["Value"] = "1";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "FORMAT";
            _li["Value"] = "PDF";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "SHOWSCANPAGE";
            _li["Value"] = "TRUE";
            _li.Update();

            _li = myList.Items.Add();
            _li["Title"] = "SCANSELECT";
            _li["Value"] = "TRUE";
            _li.Update();

            // The update flags on the site and web are switched back off once seeding is done. If
            // an earlier step throws, these lines are not reached.
            currentSite.AllowUnsafeUpdates = false;
            rootWeb.AllowUnsafeUpdates = false;
            return myList;
        }

        /// <summary>
        /// Builds the settings page address under the current web, which may be a subsite rather
        /// than the root web that holds the list. Example: a web URL ending in "sites/a" becomes
        /// "sites/a/_layouts/settings.aspx". A URL that already ends in "/" gets no second slash.
        /// </summary>
        private string GetOperationsURL()
        {
            string weburl = SPContext.Current.Web.Url;
            if (!weburl.EndsWith("/"))
            {
                weburl = weburl + "/";
            }
            return weburl + "_layouts/settings.aspx";
        }
        
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event, which is how Page_Load runs, so removing this
            // call would stop Page_Load.
            base.OnLoad(e);
        }

        /// <summary>
        /// The getter returns the enum member's name. The setter accepts only "EDIT", "NEW" and
        /// "Display", matched case-sensitively. A null or any other string leaves the current mode
        /// unchanged.
        /// </summary>
        public string ControlMode
        {
            get { return controlMode.ToString(); }
            set
            {
                if (value != null)
                {
                    if (value == "EDIT")
                    {
                        controlMode = SPControlMode.Edit;
                    }
                    else if (value == "NEW")
                    {
                        controlMode = SPControlMode.New;
                    }
                    else if (value == "Display")
                    {
                        controlMode = SPControlMode.Display;
                    }
                }
            }
        }

        #region register
        
        /// <summary>
        /// Returns "Right" or "Wrong" as a string, which the validate handler stores in uxCheck and
        /// the save handler compares against. A serial shorter than five characters is "Wrong"
        /// without calling the validator.
        /// </summary>
        private string CheckLicense()
        {
            string serial = uxSerialTextBox.Value;
            bool valid = false;


            LandetorKeyGenerator.LandetorCodeGenerator _keyGen;
            if (serial.Length >= 5)
            {
                _keyGen = new LandetorKeyGenerator.LandetorCodeGenerator();
                valid = _keyGen.ValidateCode(serial);
            }

            if (valid)
            {
                return "Right";
            }
            else
            {
                return "Wrong";
            }
        }


        /// <summary>
        /// Stores the serial under a subkey of HKEY_LOCAL_MACHINE, creating the subkey if needed.
        /// Any existing VALID value is removed, so that value has to be set again elsewhere. A
        /// failure, such as missing rights to that registry hive, is caught and shown as a page
        /// label; it does not stop the redirect in the save handler.
        /// </summary>
        private void insertLicense()
        {
            try
            {
                RegistryKey regLocalMachine = Registry.LocalMachine;
                RegistryKey _landetorKey = regLocalMachine.CreateSubKey(@"SOFTWARE\LandetorScanner");
                RegistryKey regScanner = regLocalMachine.OpenSubKey(@"SOFTWARE\LandetorScanner");
                _landetorKey.SetValue("SERIAL", uxSerialTextBox.Value);

                if (_landetorKey.GetValue("VALID") != null)
                {
                    _landetorKey.DeleteValue("VALID");
                }
            }
            catch (Exception e)
            {
                Label _errMsg = new Label();
                _errMsg.Text = e.Message;
                _errMsg.CssClass = "ms-formvalidation";
                this.Controls.Add(_errMsg);
            }
        }


        /// <summary>
        /// Runs the licence check on a postback and shows a valid or error image. Any exception
        /// during the check also shows the error image.
        /// </summary>
        protected void uxVlidateButton_Click(object sender, EventArgs e)
        {
            try
            {
                 string chk= CheckLicense();
                 // The result is kept in the label, and the save handler later requires it to
                 // equal "Right".
                 uxCheck.Text = chk;
                 if (chk == "Right")
                 {
                     uxCheckImage.ImageUrl = "/_layouts/ScanningConfiguration/Images/valid.png";
                     uxCheckImage.Visible = true;
                 }
                 else if (chk == "Wrong")
                 {
                     uxCheckImage.ImageUrl = "/_layouts/ScanningConfiguration/Images/error.png";
                     uxCheckImage.Visible = true;
                 }
            
            // The naming-format row is built in code and is not restored after a postback. It is
            // rebuilt here from the hidden field so the user still sees it after validating.
            fillNamingFormats(uxFormatName.Value);
            }
            catch
            {
                uxCheckImage.ImageUrl = "/_layouts/ScanningConfiguration/Images/error.png";
                uxCheckImage.Visible = true;
            }
        }
        #endregion

    }
}
