<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="ScanningConfiguration.Layouts.ScanningConfiguration.LandetorScan" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Landetor Scan</title>
    <link rel="stylesheet" href="/_layouts/ScanningConfiguration/Landetor.css" />
    <script type="text/javascript" src="/_layouts/ScanningConfiguration/Landetor.js"></script>
    <script type="text/javascript" src="/_layouts/ScanningConfiguration/LandetorScannerPlugin.js"></script>
    <script type="text/javascript" src="/_layouts/ScanningConfiguration/LandetorScan.js"></script>
</head>
<body>
<form id="uxForm" runat="server">
    <asp:Table ID="uxStatus" runat="server">
        <asp:TableRow><asp:TableCell ID="uxError" CssClass="ms-formvalidation" /></asp:TableRow>
    </asp:Table>
    <asp:Table ID="uxStatusTable" runat="server">
        <asp:TableRow ID="uxProcessRow">
            <asp:TableCell><asp:Image ID="uxLoaderImage" runat="server" ImageUrl="/_layouts/ScanningConfiguration/Images/loader.png" AlternateText="" /></asp:TableCell>
            <asp:TableCell ID="tdStatus" />
        </asp:TableRow>
    </asp:Table>
    <input type="hidden" id="uxAction" runat="server" />
    <input type="hidden" id="uxData" runat="server" />
    <input type="hidden" id="uxFileName" runat="server" />
    <input type="hidden" id="uxFileNameError" runat="server" />
    <input type="hidden" id="uxFileNumber" runat="server" />
    <input type="hidden" id="uxFiles" runat="server" />
    <input type="hidden" id="uxResolution" runat="server" />
    <input type="hidden" id="uxSelectScanner" runat="server" />
    <input type="hidden" id="uxSettings" runat="server" />
    <input type="hidden" id="uxUrl" runat="server" />
    <input type="text" id="uxSelectedScanner" runat="server" style="display:none" />
    <input type="text" id="uxNamingFormat" runat="server" style="display:none" />
    <input type="hidden" id="uxCounterValue" runat="server" />
    <input type="hidden" id="uxSpecifyNameCounter" runat="server" />
    <input type="hidden" id="uxAutoNamingChecked" runat="server" />
    <asp:Table ID="uxMain" runat="server" CellPadding="4" style="display:none">
        <asp:TableRow><asp:TableCell ColumnSpan="3"><h2><asp:Label ID="uxScanningSettingsLabel" runat="server" /></h2></asp:TableCell></asp:TableRow>
        <asp:TableRow>
            <asp:TableCell Width="160px"><asp:Label ID="uxScannerLabel" runat="server" /></asp:TableCell>
            <asp:TableCell ColumnSpan="2"><asp:DropDownList ID="uxScannersDropDownList" runat="server" /></asp:TableCell>
        </asp:TableRow>
        <asp:TableRow>
            <asp:TableCell><asp:Label ID="uxStructureLabel" runat="server" /></asp:TableCell>
            <asp:TableCell ColumnSpan="2">
                <input type="radio" id="uxMultiRadio" name="uxStructure" runat="server" /><asp:Label ID="uxMutiLabel" runat="server" AssociatedControlID="uxMultiRadio" />
                <input type="radio" id="uxSingleDocRadio" name="uxStructure" runat="server" /><asp:Label ID="uxSingleLabel" runat="server" AssociatedControlID="uxSingleDocRadio" />
            </asp:TableCell>
        </asp:TableRow>
        <asp:TableRow>
            <asp:TableCell><asp:Label ID="uxFormatNameLabel" runat="server" /></asp:TableCell>
            <asp:TableCell ColumnSpan="2">
                <asp:DropDownList ID="uxFormat" runat="server">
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
            <asp:TableCell><asp:Label ID="uxColor" runat="server" /></asp:TableCell>
            <asp:TableCell ColumnSpan="2">
                <asp:DropDownList ID="uxColorModeDropDownList" runat="server">
                    <asp:ListItem Value="1">Colour</asp:ListItem>
                    <asp:ListItem Value="2">Greyscale</asp:ListItem>
                    <asp:ListItem Value="3">Black and white</asp:ListItem>
                </asp:DropDownList>
            </asp:TableCell>
        </asp:TableRow>
        <asp:TableRow>
            <asp:TableCell><asp:Label ID="lbCaptionName" runat="server" /></asp:TableCell>
            <asp:TableCell><input type="radio" id="uxNameRadio" name="uxNaming" runat="server" onclick="NamingChanged()" /><asp:Label ID="uxNameLabel" runat="server" AssociatedControlID="uxNameRadio" /></asp:TableCell>
            <asp:TableCell ID="uxNameCell"><input type="text" id="uxNameTextBox" runat="server" /></asp:TableCell>
        </asp:TableRow>
        <asp:TableRow>
            <asp:TableCell />
            <asp:TableCell ColumnSpan="2"><input type="radio" id="uxAutoNamingRadio" name="uxNaming" runat="server" onclick="NamingChanged()" /><asp:Label ID="uxAutoNameLabel" runat="server" AssociatedControlID="uxAutoNamingRadio" /></asp:TableCell>
        </asp:TableRow>
        <asp:TableRow>
            <asp:TableCell ColumnSpan="3">
                <asp:Panel ID="uxNameFormatingPanel" runat="server">
                    <b><asp:Label ID="uxDINSettingLabel" runat="server" /></b>
                    <asp:Table ID="uxFormatTable" runat="server" EnableViewState="false" />
                    <asp:Label ID="uxDateFormatLabel" runat="server" />
                    <asp:Table ID="uxDayFormatTable" runat="server">
                        <asp:TableRow>
                            <asp:TableCell><asp:Label ID="uxDayFormatLabel" runat="server" /></asp:TableCell>
                            <asp:TableCell>
                                <asp:DropDownList ID="uxDayFormatDropDownList" runat="server" Enabled="false">
                                    <asp:ListItem Value="1">dddd</asp:ListItem>
                                    <asp:ListItem Value="2">ddd</asp:ListItem>
                                    <asp:ListItem Value="3">dd</asp:ListItem>
                                    <asp:ListItem Value="4">d</asp:ListItem>
                                </asp:DropDownList>
                            </asp:TableCell>
                            <asp:TableCell><asp:Label ID="uxMonthFormatLabel" runat="server" /></asp:TableCell>
                            <asp:TableCell>
                                <asp:DropDownList ID="uxMonthFormatDropDownList" runat="server" Enabled="false">
                                    <asp:ListItem Value="1">MMMM</asp:ListItem>
                                    <asp:ListItem Value="2">MMM</asp:ListItem>
                                    <asp:ListItem Value="3">MM</asp:ListItem>
                                    <asp:ListItem Value="4">M</asp:ListItem>
                                </asp:DropDownList>
                            </asp:TableCell>
                            <asp:TableCell><asp:Label ID="uxYearFormatLabel" runat="server" /></asp:TableCell>
                            <asp:TableCell>
                                <asp:DropDownList ID="uxYearFormatDropDownList" runat="server" Enabled="false">
                                    <asp:ListItem Value="1">yyyy</asp:ListItem>
                                    <asp:ListItem Value="2">yy</asp:ListItem>
                                </asp:DropDownList>
                            </asp:TableCell>
                        </asp:TableRow>
                    </asp:Table>
                    <asp:Table ID="uxCounterTable" runat="server" Enabled="false">
                        <asp:TableRow>
                            <asp:TableCell><asp:Label ID="uxCounterTitleLabel" runat="server" /></asp:TableCell>
                            <asp:TableCell><input type="text" id="uxCounterTextBox" runat="server" size="6" /></asp:TableCell>
                            <asp:TableCell><div id="uxResetCounterDiv" runat="server" class="landetor-button" onclick="ResetCounter()"><asp:Label ID="uxResetCounterLabel" runat="server" /></div></asp:TableCell>
                            <asp:TableCell><div id="uxSetCounterDiv" runat="server" class="landetor-button" onclick="SetCounter()"><asp:Label ID="uxSetCounterLabel" runat="server" /></div></asp:TableCell>
                        </asp:TableRow>
                    </asp:Table>
                </asp:Panel>
            </asp:TableCell>
        </asp:TableRow>
        <asp:TableRow>
            <asp:TableCell ColumnSpan="3"><input type="checkbox" id="uxOverwrite" runat="server" /><asp:Label ID="uxOverwriteLabel" runat="server" AssociatedControlID="uxOverwrite" /></asp:TableCell>
        </asp:TableRow>
    </asp:Table>
    <asp:Table ID="Table9" runat="server">
        <asp:TableRow><asp:TableCell>
            <asp:Table ID="uxButtonsTable" runat="server">
                <asp:TableRow>
                    <asp:TableCell>
                        <div id="uxSaveSettingsDiv" runat="server" class="landetor-button"><asp:Label ID="uxSaveSettingsLabel" runat="server" /></div>
                        <asp:Button ID="uxSavingSettingsButton" runat="server" Text="Save settings" OnClick="uxSaveSettingsButton_Click" />
                    </asp:TableCell>
                    <asp:TableCell>
                        <div id="uxScanDiv" runat="server" class="landetor-button"><asp:Label ID="uxScanText" runat="server" /></div>
                        <asp:Button ID="uxLandetorScan_Save" runat="server" OnClick="LandetorSave_Click" />
                    </asp:TableCell>
                    <asp:TableCell>
                        <div id="uxCancelDiv" runat="server" class="landetor-button"><asp:Label ID="uxCancelLabel" runat="server" /></div>
                    </asp:TableCell>
                </asp:TableRow>
            </asp:Table>
        </asp:TableCell></asp:TableRow>
    </asp:Table>
</form>
</body>
</html>
