<%@ Page Language="C#" %>
<%-- Stand-in for SharePoint's site settings page, where the scan settings page returns. --%>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Site Settings</title><link rel="stylesheet" href="/_layouts/ScanningConfiguration/Landetor.css" /></head>
<body>
    <h2>Site Settings</h2>
    <p><a href="/_layouts/ScanningConfiguration/LandetorScanConfiguration.aspx">Landetor Scan settings</a></p>
    <p><a href="/Shared Documents/Forms/AllItems.aspx">Shared Documents</a></p>
</body>
</html>
