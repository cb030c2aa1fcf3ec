<%@ Page Language="C#" AutoEventWireup="true" Inherits="ScanningConfiguration.Layouts.ScanningConfiguration.LandetorScanConfiguration" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Landetor Scan Settings</title>
    <link rel="stylesheet" href="/_layouts/ScanningConfiguration/Landetor.css" />
    <script type="text/javascript" src="/_layouts/ScanningConfiguration/Landetor.js"></script>
    <script type="text/javascript">
        function ValidateSerial() { landetorById('uxVlidateButton').click(); }
        function Saving() { landetorById('uxSavingButton').click(); }
        function LandetorNum_save() { landetorById('uxFormatName').value = getNamingFormat(); }
        function keepChecked(box, fieldId) { landetorById(fieldId).value = box.checked ? 'checked' : ''; }
        function LandetorShowsettingsclick(box) { keepChecked(box, 'uxShowScanPageChecked'); }
        function LandetorAutonameclick(box) {
            keepChecked(box, 'uxAutoNamingChecked');
            landetorById('uxNameFormatingPanel').style.display = box.checked ? '' : 'none';
        }
        window.onload = function () {
            LandetorAutonameclick(landetorById('uxAutoNamingCheckBox'));
            LandetorScan_formatchanged();
        };
    </script>
</head>
<body>
<form id="uxForm" runat="server">
    <input type="hidden" id="uxAutoNamingChecked" runat="server" />
    <input type="hidden" id="uxShowScanPageChecked" runat="server" />
    <input type="hidden" id="uxMultiPageCheckBoxChecked" runat="server" />
    <input type="hidden" id="uxOverWriteCheckBoxChecked" runat="server" />
    <input type="hidden" id="uxFormatName" runat="server" />
    <asp:Table ID="ScanConfigurationTable" runat="server" CellPadding="4">
        <asp:TableRow><asp:TableCell><h2>Landetor Scan Settings</h2></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell ID="uxError" CssClass="ms-formvalidation" /></asp:TableRow>
        <asp:TableRow><asp:TableCell>
            <asp:Table ID="GST" runat="server">
                <asp:TableRow><asp:TableCell>
                    <asp:Table ID="Table2" runat="server">
                        <asp:TableRow>
                            <asp:TableCell Width="160px">Language</asp:TableCell>
                            <asp:TableCell>
                                <asp:DropDownList ID="comboSelectLang" runat="server">
                                    <asp:ListItem Value="English">English</asp:ListItem>
                                    <asp:ListItem Value="Arabic">Arabic</asp:ListItem>
                                </asp:DropDownList>
                            </asp:TableCell>
                        </asp:TableRow>
                    </asp:Table>
                </asp:TableCell></asp:TableRow>
                <asp:TableRow><asp:TableCell>
                    <asp:Table ID="Table3" runat="server">
                        <asp:TableRow><asp:TableCell><input type="checkbox" id="uxShowScanPage" runat="server" /><label for="uxShowScanPage">Show the scan page before scanning</label></asp:TableCell></asp:TableRow>
                        <asp:TableRow><asp:TableCell><input type="checkbox" id="uxMultiPageCheckBox" runat="server" onclick="keepChecked(this, 'uxMultiPageCheckBoxChecked')" /><label for="uxMultiPageCheckBox">Multi-page documents</label></asp:TableCell></asp:TableRow>
                        <asp:TableRow><asp:TableCell><input type="checkbox" id="uxAutoNamingCheckBox" runat="server" /><label for="uxAutoNamingCheckBox">Auto naming</label></asp:TableCell></asp:TableRow>
                        <asp:TableRow><asp:TableCell><input type="checkbox" id="uxOverWriteCheckBox" runat="server" onclick="keepChecked(this, 'uxOverWriteCheckBoxChecked')" /><label for="uxOverWriteCheckBox">Overwrite existing files</label></asp:TableCell></asp:TableRow>
                    </asp:Table>
                </asp:TableCell></asp:TableRow>
                <asp:TableRow><asp:TableCell>
                    <asp:Table ID="Table6" runat="server">
                        <asp:TableRow>
                            <asp:TableCell Width="160px">File format</asp:TableCell>
                            <asp:TableCell>
                                <asp:DropDownList ID="uxFormatDropDown" runat="server">
                                    <asp:ListItem>PDF</asp:ListItem>
                                    <asp:ListItem>TIFF</asp:ListItem>
                                    <asp:ListItem>BMP</asp:ListItem>
                                    <asp:ListItem>JPEG</asp:ListItem>
                                    <asp:ListItem>GIF</asp:ListItem>
                                    <asp:ListItem>PNG</asp:ListItem>
                                </asp:DropDownList>
                            </asp:TableCell>
                        </asp:TableRow>
                        <asp:TableRow>
                            <asp:TableCell>Colour mode</asp:TableCell>
                            <asp:TableCell>
                                <asp:DropDownList ID="uxPageColor" runat="server">
                                    <asp:ListItem Value="1">Colour</asp:ListItem>
                                    <asp:ListItem Value="2">Greyscale</asp:ListItem>
                                    <asp:ListItem Value="3">Black and white</asp:ListItem>
                                </asp:DropDownList>
                            </asp:TableCell>
                        </asp:TableRow>
                    </asp:Table>
                </asp:TableCell></asp:TableRow>
                <asp:TableRow><asp:TableCell>
                    <asp:Table ID="Table7" runat="server">
                        <asp:TableRow>
                            <asp:TableCell Width="160px">Resolution (dpi)</asp:TableCell>
                            <asp:TableCell><input type="text" id="uxAutoResTextBox" runat="server" size="6" /></asp:TableCell>
                        </asp:TableRow>
                    </asp:Table>
                </asp:TableCell></asp:TableRow>
            </asp:Table>
            <asp:Panel ID="uxNameFormatingPanel" runat="server">
                <b>Naming pattern</b>
                <asp:Table ID="uxFormatTable" runat="server" EnableViewState="false" />
                <asp:Table ID="uxDayFormatTable" runat="server">
                    <asp:TableRow>
                        <asp:TableCell>Year</asp:TableCell>
                        <asp:TableCell>
                            <asp:DropDownList ID="uxYearFormatDropDownList" runat="server" Enabled="false">
                                <asp:ListItem Value="1">yyyy</asp:ListItem>
                                <asp:ListItem Value="2">yy</asp:ListItem>
                            </asp:DropDownList>
                        </asp:TableCell>
                        <asp:TableCell>Month</asp:TableCell>
                        <asp:TableCell>
                            <asp:DropDownList ID="uxMonthFormatDropDownList" runat="server" Enabled="false">
                                <asp:ListItem Value="1">MMMM</asp:ListItem>
                                <asp:ListItem Value="2">MMM</asp:ListItem>
                                <asp:ListItem Value="3">MM</asp:ListItem>
                                <asp:ListItem Value="4">M</asp:ListItem>
                            </asp:DropDownList>
                        </asp:TableCell>
                        <asp:TableCell>Day</asp:TableCell>
                        <asp:TableCell>
                            <asp:DropDownList ID="uxDayFormatDropDownList" runat="server" Enabled="false">
                                <asp:ListItem Value="1">dddd</asp:ListItem>
                                <asp:ListItem Value="2">ddd</asp:ListItem>
                                <asp:ListItem Value="3">dd</asp:ListItem>
                                <asp:ListItem Value="4">d</asp:ListItem>
                            </asp:DropDownList>
                        </asp:TableCell>
                    </asp:TableRow>
                </asp:Table>
                <asp:Table ID="uxCounterTable" runat="server" Enabled="false">
                    <asp:TableRow>
                        <asp:TableCell>Counter</asp:TableCell>
                        <asp:TableCell><input type="text" id="uxCounterTextBox" runat="server" size="6" /></asp:TableCell>
                    </asp:TableRow>
                </asp:Table>
            </asp:Panel>
            <asp:Table ID="Table1" runat="server">
                <asp:TableRow>
                    <asp:TableCell Width="160px">Serial number</asp:TableCell>
                    <asp:TableCell><input type="text" id="uxSerialTextBox" runat="server" size="30" /></asp:TableCell>
                    <asp:TableCell>
                        <div id="uxValidateDiv" runat="server" class="landetor-button"><asp:Label ID="uxValidatLabel" runat="server" Text="Validate" /></div>
                        <asp:Button ID="uxVlidateButton" runat="server" Text="Validate" OnClick="uxVlidateButton_Click" />
                    </asp:TableCell>
                    <asp:TableCell>
                        <asp:Image ID="uxCheckImage" runat="server" Visible="false" AlternateText="" />
                        <asp:Label ID="uxCheck" runat="server" />
                    </asp:TableCell>
                </asp:TableRow>
            </asp:Table>
            <asp:Table ID="uxButtonsTable" runat="server">
                <asp:TableRow>
                    <asp:TableCell>
                        <div id="uxSavingDiv" runat="server" class="landetor-button"><asp:Label ID="uxSavingLabel" runat="server" Text="Save" /></div>
                        <asp:Button ID="uxSavingButton" runat="server" Text="Save" OnClick="uxSaveButton_Click" />
                        <div id="uxCancelingDiv" runat="server" class="landetor-button"><asp:Label ID="uxCancelingLabel" runat="server" Text="Cancel" /></div>
                    </asp:TableCell>
                </asp:TableRow>
            </asp:Table>
        </asp:TableCell></asp:TableRow>
    </asp:Table>
</form>
</body>
</html>
