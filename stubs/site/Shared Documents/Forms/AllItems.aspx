<%@ Page Language="C#" %>
<%-- Stand-in for SharePoint's view of the library "Shared Documents" of the web it is requested in, where
     the scan page returns: the files that the SharePoint stand-in wrote for it. --%>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Shared Documents</title><link rel="stylesheet" href="/_layouts/ScanningConfiguration/Landetor.css" /></head>
<body>
    <h2>Shared Documents</h2>
    <ul>
    <% string web = Request.RawUrl.Substring(0, Request.RawUrl.IndexOf("/Shared"));
       string folder = System.IO.Path.Combine(Environment.GetEnvironmentVariable("SP_LIBRARY_ROOT") ?? "libraries", web.TrimStart('/'), "Shared Documents");
       foreach (string file in System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFiles(folder) : new string[0]) { %>
        <li><%= HttpUtility.HtmlEncode(System.IO.Path.GetFileName(file)) %></li>
    <% } %>
    </ul>
    <p><a href="<%= HttpUtility.HtmlAttributeEncode(web) %>/_layouts/ScanningConfiguration/LandetorScan.aspx?List=%7B5d3a9c1e-2b47-4f60-9a8e-1c6b0f2d4e73%7D&amp;source=<%= HttpUtility.UrlEncode(Request.Url.GetLeftPart(UriPartial.Authority) + web + "/Shared Documents/Forms/AllItems.aspx") %>">Scan</a></p>
</body>
</html>
