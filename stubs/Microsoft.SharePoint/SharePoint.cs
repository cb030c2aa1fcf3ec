// Stand-in for the SharePoint object model, the host that this solution runs in and that can't
// be had here. It holds only the members that src/ calls: one site, whose lists live in memory
// for the life of the server process, shared by all requests. Files added to a document library
// are written into a folder named after the library, under the folder that SP_LIBRARY_ROOT names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace Microsoft.SharePoint
{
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
            get { return site.RootWeb; }
        }
    }

    public class SPSite
    {
        private readonly SPWeb rootWeb = new SPWeb();

        public bool AllowUnsafeUpdates { get; set; }

        public SPWeb RootWeb
        {
            get { return rootWeb; }
        }

        public SPWeb OpenWeb()
        {
            return rootWeb;
        }
    }

    public class SPWeb
    {
        /// <summary>The id of the document library that the root web starts with.</summary>
        public static readonly Guid SharedDocumentsId = new Guid("5d3a9c1e-2b47-4f60-9a8e-1c6b0f2d4e73");

        private readonly SPListCollection lists = new SPListCollection();

        public SPWeb()
        {
            lists.Add(new SPList(SharedDocumentsId, "Shared Documents"));
        }

        public bool AllowUnsafeUpdates { get; set; }

        public SPListCollection Lists
        {
            get { return lists; }
        }

        /// <summary>The site's own address as requested: scheme, host and port.</summary>
        public string Url
        {
            get { return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority); }
        }
    }

    public class SPListCollection
    {
        private readonly List<SPList> lists = new List<SPList>();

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

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            if (lists.Exists(l => l.Title == title))
            {
                throw new ArgumentException("A list with the title '" + title + "' already exists.");
            }
            SPList list = new SPList(Guid.NewGuid(), title);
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

        internal SPList(Guid id, string title)
        {
            ID = id;
            Title = title;
            items = new SPListItemCollection(this);
            rootFolder = new SPFolder(this);
        }

        public Guid ID { get; private set; }

        public string Title { get; private set; }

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

        public void Update()
        {
        }
    }

    public class SPFieldCollection
    {
        private readonly List<string> names = new List<string>();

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
            string folder = Path.Combine(Environment.GetEnvironmentVariable("SP_LIBRARY_ROOT") ?? "libraries", list.Title);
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
