// Stand-in for the SharePoint object model, the host that this solution runs in and that can't
// be had here. It holds only the members that src/ calls: one site, whose lists live in memory
// for the life of the server process, shared by all requests. The site has a root web and, as
// requested, subsites: an address /sub/_layouts/... is the web /sub, opened on first request.
// Files added to a document library are written into a folder named after the web and the
// library, under the folder that SP_LIBRARY_ROOT names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// Keeps one site whose webs, lists and items live only in the server process's memory, and
    /// writes library files to local folders, unlike SharePoint, which keeps lists and files in its
    /// content database; a restart leaves each web with only its starting library.
    /// </summary>
    public enum SPControlMode { Invalid, Display, Edit, New }

    public enum SPListTemplateType { GenericList = 100, DocumentLibrary = 101 }

    public enum SPFieldType { Text = 2 }

    public class SPContext
    {
        private static readonly SPSite site = new SPSite();

        public static SPContext Current
        {
            get { return new SPContext(); }
        }

        public SPSite Site
        {
            get { return site; }
        }

        public SPWeb Web
        {
            get { return site.OpenWeb(); }
        }
    }

    public class SPSite
    {
        private readonly Dictionary<string, SPWeb> webs = new Dictionary<string, SPWeb>();

        public bool AllowUnsafeUpdates { get; set; }

        public SPWeb RootWeb
        {
            get { return Web(""); }
        }

        /// <summary>The web of the requested address: its path before /_layouts/.</summary>
        public SPWeb OpenWeb()
        {
            string path = HttpContext.Current.Request.RawUrl;
            int layouts = path.IndexOf("/_layouts/", StringComparison.OrdinalIgnoreCase);
            return Web(layouts > 0 ? path.Substring(0, layouts) : "");
        }

        private SPWeb Web(string path)
        {
            lock (webs)
            {
                SPWeb web;
                if (!webs.TryGetValue(path, out web))
                {
                    web = new SPWeb(path);
                    webs.Add(path, web);
                }
                return web;
            }
        }
    }

    public class SPWeb
    {
        /// <summary>The id of the document library that each web starts with.</summary>
        public static readonly Guid SharedDocumentsId = new Guid("5d3a9c1e-2b47-4f60-9a8e-1c6b0f2d4e73");

        private readonly string path;
        private readonly SPListCollection lists;

        internal SPWeb(string path)
        {
            this.path = path;
            lists = new SPListCollection(path);
            lists.Add(new SPList(SharedDocumentsId, "Shared Documents", path));
        }

        public bool AllowUnsafeUpdates { get; set; }

        public SPListCollection Lists
        {
            get { return lists; }
        }

        /// <summary>The web's own address as requested: scheme, host, port and the web's path.</summary>
        public string Url
        {
            get { return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + path; }
        }
    }

    public class SPListCollection
    {
        private readonly List<SPList> lists = new List<SPList>();
        private readonly string webPath;

        internal SPListCollection(string webPath)
        {
            this.webPath = webPath;
        }

        public SPList this[string title]
        {
            get
            {
                SPList list = lists.Find(l => l.Title == title);
                if (list == null)
                {
                    throw new ArgumentException("List '" + title + "' does not exist at site with URL.");
                }
                return list;
            }
        }

        public SPList this[Guid id]
        {
            get
            {
                SPList list = lists.Find(l => l.ID == id);
                if (list == null)
                {
                    throw new ArgumentException("List does not exist.");
                }
                return list;
            }
        }

        /// <summary>
        /// The description and the template type are ignored, so a document library and a generic
        /// list come out alike, unlike SharePoint, where the template decides the kind of list.
        /// </summary>
        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            if (lists.Exists(l => l.Title == title))
            {
                throw new ArgumentException("A list with the title '" + title + "' already exists.");
            }
            SPList list = new SPList(Guid.NewGuid(), title, webPath);
            Add(list);
            return list.ID;
        }

        internal void Add(SPList list)
        {
            lists.Add(list);
        }
    }

    public class SPList
    {
        private readonly SPListItemCollection items;
        private readonly SPFieldCollection fields = new SPFieldCollection();
        private readonly SPView defaultView = new SPView();
        private readonly SPFolder rootFolder;

        internal SPList(Guid id, string title, string webPath)
        {
            ID = id;
            Title = title;
            Folder = Path.Combine(webPath.TrimStart('/'), title);
            items = new SPListItemCollection(this);
            rootFolder = new SPFolder(this);
        }

        public Guid ID { get; private set; }

        public string Title { get; private set; }

        /// <summary>Where the library's files are kept, under SP_LIBRARY_ROOT.</summary>
        internal string Folder { get; private set; }

        public bool OnQuickLaunch { get; set; }

        public SPListItemCollection Items
        {
            get { return items; }
        }

        public SPFieldCollection Fields
        {
            get { return fields; }
        }

        public SPView DefaultView
        {
            get { return defaultView; }
        }

        public SPFolder RootFolder
        {
            get { return rootFolder; }
        }

        /// <summary>
        /// Does nothing, unlike SharePoint, where Update writes the list's changes to the database;
        /// here every change is already in memory.
        /// </summary>
        public void Update()
        {
        }
    }

    public class SPFieldCollection
    {
        private readonly List<string> names = new List<string>();

        /// <summary>
        /// The field type and the required flag are ignored, and the display name is returned,
        /// where SharePoint returns the field's internal name, which can differ from it.
        /// </summary>
        public string Add(string strDisplayName, SPFieldType type, bool bRequired)
        {
            names.Add(strDisplayName);
            return strDisplayName;
        }
    }

    public class SPView
    {
        private readonly SPViewFieldCollection viewFields = new SPViewFieldCollection();

        public SPViewFieldCollection ViewFields
        {
            get { return viewFields; }
        }

        public void Update()
        {
        }
    }

    public class SPViewFieldCollection
    {
        private readonly List<string> names = new List<string>();

        public void Add(string strField)
        {
            names.Add(strField);
        }
    }

    public class SPListItemCollection : IEnumerable
    {
        private readonly SPList list;
        private readonly List<SPListItem> items = new List<SPListItem>();

        internal SPListItemCollection(SPList list)
        {
            this.list = list;
        }

        /// <summary>A new item of this list; it is stored when its Update() is called.</summary>
        public SPListItem Add()
        {
            return new SPListItem(this);
        }

        internal void Store(SPListItem item)
        {
            if (!items.Contains(item))
            {
                items.Add(item);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }
    }

    public class SPListItem
    {
        private readonly SPListItemCollection owner;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal SPListItem(SPListItemCollection owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// A name that no field has gives null here, unlike SharePoint, which throws an
        /// ArgumentException for it.
        /// </summary>
        public object this[string fieldName]
        {
            get
            {
                object value;
                values.TryGetValue(fieldName, out value);
                return value;
            }
            set { values[fieldName] = value; }
        }

        public string Title
        {
            get { return this["Title"] as string; }
        }

        public void Update()
        {
            owner.Store(this);
        }
    }

    public class SPFolder
    {
        private readonly SPFileCollection files;

        internal SPFolder(SPList list)
        {
            files = new SPFileCollection(list);
        }

        public SPFileCollection Files
        {
            get { return files; }
        }
    }

    public class SPFileCollection
    {
        private readonly SPList list;

        internal SPFileCollection(SPList list)
        {
            this.list = list;
        }

        public SPFile Add(string urlOfFile, byte[] file, bool overwrite)
        {
            if (urlOfFile.Trim() == "" || Path.GetFileName(urlOfFile) != urlOfFile)
            {
                throw new ArgumentException("The file name '" + urlOfFile + "' is not valid.");
            }
            string folder = Path.Combine(Environment.GetEnvironmentVariable("SP_LIBRARY_ROOT") ?? "libraries", list.Folder);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, urlOfFile);
            if (!overwrite && File.Exists(path))
            {
                throw new IOException("A file with the name " + list.Title + "/" + urlOfFile + " already exists.");
            }
            File.WriteAllBytes(path, file);
            return new SPFile();
        }
    }

    public class SPFile
    {
    }
}

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>The base of SharePoint's application pages; here a plain ASP.NET page.</summary>
    public class LayoutsPageBase : System.Web.UI.Page
    {
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static class SPHttpUtility
    {
        /// <summary>Escapes text so that it can stand inside a quoted JavaScript string literal.</summary>
        public static string EcmaScriptStringLiteralEncode(string scriptLiteralToEncode)
        {
            StringBuilder encoded = new StringBuilder();
            foreach (char c in scriptLiteralToEncode)
            {
                if (c < 0x20 || "\\'\"<>&".IndexOf(c) >= 0 || c == '\u2028' || c == '\u2029')
                {
                    encoded.AppendFormat("\\u{0:x4}", (int)c);
                }
                else
                {
                    encoded.Append(c);
                }
            }
            return encoded.ToString();
        }
    }
}
