/*
 * Fetches a page over HTTP and reads its HTML the way a browser would for a form post. The
 * constructor parses the response and works out the value each enabled input and select would
 * send. Click copies those values, applies the caller's overrides, adds the button and posts to
 * the first form's action, which returns a new WebPage. The other accessors look up elements by id
 * in the parsed document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using HtmlAgilityPack;

namespace ScanningConfiguration.Tests
{
    /// <summary>A page as a browser gets it, and its server form, posted back as a browser posts it.</summary>
    public sealed class WebPage
    {
        /// <summary>
        /// One client is shared by all pages; with redirects off, a 302 stays visible through
        /// Status and Location.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public readonly HttpStatusCode Status;
        public readonly string Location;
        public readonly HtmlDocument Document = new HtmlDocument();
        /// <summary>What the form posts: its enabled fields, checked boxes and selected options.</summary>
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        private readonly Uri address;

        private WebPage(Uri address, HttpResponseMessage response)
        {
            this.address = address;
            Status = response.StatusCode;
            Location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
            // Blocks until the whole body has been read.
            Document.LoadHtml(response.Content.ReadAsStringAsync().Result);
            foreach (HtmlNode field in Document.DocumentNode.Descendants().Where(n => (n.Name == "input" || n.Name == "select") && n.Attributes["disabled"] == null))
            {
                string type = field.GetAttributeValue("type", "text");
                if (field.Name == "select")
                {
                    // As in a browser, a select with no selected option sends its first option.
                    HtmlNode option = field.Descendants("option").FirstOrDefault(o => o.Attributes["selected"] != null) ?? field.Descendants("option").FirstOrDefault();
                    if (option != null)
                    {
                        // An option with no value attribute sends its text instead.
                        Fields[field.GetAttributeValue("name", "")] = option.GetAttributeValue("value", option.InnerText);
                    }
                }
                else if (type != "submit" && ((type != "checkbox" && type != "radio") || field.Attributes["checked"] != null))
                {
                    // A checked box without a value sends "on". Duplicate names keep the last
                    // field found.
                    Fields[field.GetAttributeValue("name", "")] = WebUtility.HtmlDecode(field.GetAttributeValue("value", type == "checkbox" ? "on" : ""));
                }
            }
        }

        public static WebPage Get(string url)
        {
            return new WebPage(new Uri(url), client.GetAsync(url).Result);
        }

        /// <summary>Posts the form with the named button, after setting the given fields (a null value leaves a field out).</summary>
        public WebPage Click(string button, params string[] namesAndValues)
        {
            // Posting works on a copy, so this page's Fields stay as loaded.
            Dictionary<string, string> posted = new Dictionary<string, string>(Fields);
            // The button's id is used as its posted name, and its value is added as a browser adds
            // the clicked submit.
            posted[button] = ById(button).GetAttributeValue("value", "");
            // Arguments are name, value pairs; ("Title", "x", "Flag", null) sets Title to x and
            // leaves Flag out.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                posted.Remove(namesAndValues[i]);
                if (namesAndValues[i + 1] != null)
                {
                    posted[namesAndValues[i]] = namesAndValues[i + 1];
                }
            }
            // A relative or empty action resolves against this page's address, so the form posts
            // back to the page itself.
            Uri action = new Uri(address, WebUtility.HtmlDecode(Document.DocumentNode.Descendants("form").First().GetAttributeValue("action", "")));
            return new WebPage(action, client.PostAsync(action, new FormUrlEncodedContent(posted)).Result);
        }

        public HtmlNode ById(string id)
        {
            return Document.GetElementbyId(id);
        }

        public string Text(string id)
        {
            return WebUtility.HtmlDecode(ById(id).InnerText).Trim();
        }

        /// <summary>A field's value as the browser shows it: an input's value, or a list's selected value.</summary>
        public string Value(string id)
        {
            // Looks up by the element's name; a disabled or unchecked field has no entry, and the
            // lookup throws.
            return Fields[ById(id).GetAttributeValue("name", "")];
        }

        public bool IsChecked(string id)
        {
            // Reads the checked attribute in the markup as served, not the Fields that Click would
            // post.
            return ById(id).Attributes["checked"] != null;
        }

        public bool HasAttribute(string id, string attribute)
        {
            return ById(id).Attributes[attribute] != null;
        }
    }
}
