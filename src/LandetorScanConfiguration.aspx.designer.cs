namespace ScanningConfiguration.Layouts.ScanningConfiguration
{
    public partial class LandetorScanConfiguration
    {
        protected global::System.Web.UI.WebControls.Table ScanConfigurationTable;
        protected global::System.Web.UI.WebControls.TableCell uxError;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden uxAutoNamingChecked;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden uxShowScanPageChecked;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden uxMultiPageCheckBoxChecked;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden uxOverWriteCheckBoxChecked;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden uxFormatName;
        protected global::System.Web.UI.WebControls.Table GST;
        protected global::System.Web.UI.WebControls.Table Table2;
        protected global::System.Web.UI.WebControls.DropDownList comboSelectLang;
        protected global::System.Web.UI.WebControls.Table Table3;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox uxShowScanPage;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox uxMultiPageCheckBox;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox uxAutoNamingCheckBox;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox uxOverWriteCheckBox;
        protected global::System.Web.UI.WebControls.Table Table6;
        protected global::System.Web.UI.WebControls.DropDownList uxFormatDropDown;
        protected global::System.Web.UI.WebControls.DropDownList uxPageColor;
        protected global::System.Web.UI.WebControls.Table Table7;
        protected global::System.Web.UI.HtmlControls.HtmlInputText uxAutoResTextBox;
        protected global::System.Web.UI.WebControls.Panel uxNameFormatingPanel;
        protected global::System.Web.UI.WebControls.Table uxFormatTable;
        protected global::System.Web.UI.WebControls.Table uxDayFormatTable;
        protected global::System.Web.UI.WebControls.DropDownList uxDayFormatDropDownList;
        protected global::System.Web.UI.WebControls.DropDownList uxMonthFormatDropDownList;
        protected global::System.Web.UI.WebControls.DropDownList uxYearFormatDropDownList;
        protected global::System.Web.UI.WebControls.Table uxCounterTable;
        protected global::System.Web.UI.HtmlControls.HtmlInputText uxCounterTextBox;
        protected global::System.Web.UI.HtmlControls.HtmlInputText uxSerialTextBox;
        protected global::System.Web.UI.WebControls.Label uxCheck;
        protected global::System.Web.UI.WebControls.Button uxVlidateButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl uxValidateDiv;
        protected global::System.Web.UI.WebControls.Label uxValidatLabel;
        protected global::System.Web.UI.WebControls.Image uxCheckImage;
        protected global::System.Web.UI.WebControls.Table Table1;
        protected global::System.Web.UI.WebControls.Table uxButtonsTable;
        protected global::System.Web.UI.WebControls.Button uxSavingButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl uxSavingDiv;
        protected global::System.Web.UI.WebControls.Label uxSavingLabel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl uxCancelingDiv;
        protected global::System.Web.UI.WebControls.Label uxCancelingLabel;
    }
}
