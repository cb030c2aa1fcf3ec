/*
 * Starts the web site in its own child process for one test and gives the test its addresses and
 * files. The constructor gives the site a fresh temporary folder, optionally seeds the licence
 * values, launches start.sh on a free port and polls until a stylesheet is served. The URL
 * helpers, LibraryFile and LicenceValues all point into that one site and folder. Dispose stops
 * the process and deletes the folder, so each instance should be disposed once its test ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

namespace ScanningConfiguration.Tests
{
    /// <summary>
    /// The site started as the README's start command starts it, on a free port, as a fresh
    /// install: its own registry folder (MONO_REGISTRY_PATH) and its own library folder.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Sent escaped as the List query value by ScanPageUrl.
        /// </summary>
        public const string SharedDocumentsId = "{5d3a9c1e-2b47-4f60-9a8e-1c6b0f2d4e73}";

        public readonly string Url;
        /// <summary>
        /// Every site gets a new GUID-named folder, so sites created side by side never share
        /// registry, library or temp files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "scan-site-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;

        /// <param name="licenceValues">values written into the licence key before the site starts</param>
        public Site(params string[] licenceValues)
        {
            Directory.CreateDirectory(folder);
            // The values come in name, value pairs; an odd trailing name has no value and is
            // dropped by the integer division.
            if (licenceValues.Length > 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LicenceFile));
                // For example, ("Key", "abc") is saved as one value element named Key, of type
                // string, with text abc.
                new XElement("values", Enumerable.Range(0, licenceValues.Length / 2).Select(i =>
                    new XElement("value", new XAttribute("name", licenceValues[2 * i]), new XAttribute("type", "string"), licenceValues[2 * i + 1]))).Save(LicenceFile);
            }
            // FreePort also checks that the next port is free, since start.sh needs both.
            int port = FreePort();
            ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh " + port)
            {
                WorkingDirectory = RepositoryRoot(),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The registry and library folders sit under the same temp folder that LicenceFile and
            // LibraryFile read.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(folder, "registry");
            start.EnvironmentVariables["SP_LIBRARY_ROOT"] = Path.Combine(folder, "libraries");
            start.EnvironmentVariables["START_NO_BUILD"] = "1";
            // Mono compiles the pages under the temp folder; sites started side by side from one
            // site folder would otherwise compile into the same place and race.
            start.EnvironmentVariables["TMPDIR"] = folder;
            process = Process.Start(start);
            // Empty handlers with asynchronous reading keep draining both redirected pipes, so the
            // child never blocks on a full output buffer.
            process.OutputDataReceived += delegate { };
            process.ErrorDataReceived += delegate { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Url = "http://127.0.0.1:" + port;
            // The site counts as up once the stylesheet returns 200; at 500 ms a try, that allows
            // about a minute.
            for (int tries = 0; !Serves(Url + "/_layouts/ScanningConfiguration/Landetor.css"); tries++)
            {
                // A process that has already exited will never serve, so waiting stops early
                // instead of running out the tries.
                if (tries == 120 || process.HasExited)
                {
                    throw new InvalidOperationException("The site did not start on port " + port);
                }
                Thread.Sleep(500);
            }
        }

        private static bool Serves(string url)
        {
            try
            {
                // WebPage.Get blocks on a task, so a refused connection while the site is still
                // starting arrives wrapped in an AggregateException.
                return WebPage.Get(url).Status == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        private string LicenceFile
        {
            // This lies inside the folder given as MONO_REGISTRY_PATH, so the constructor writes
            // the same file that the site reads.
            get { return Path.Combine(folder, "registry", "LocalMachine", "software", "landetorscanner", "values.xml"); }
        }

        public string ScanPageUrl(string library = "Shared Documents")
        {
            // For the default library, source escapes the whole address ending in /Shared
            // Documents/Forms/AllItems.aspx, space included.
            return Url + "/_layouts/ScanningConfiguration/LandetorScan.aspx?List=" + Uri.EscapeDataString(SharedDocumentsId) +
                "&source=" + Uri.EscapeDataString(SourceUrl(library));
        }

        public string SourceUrl(string library = "Shared Documents")
        {
            // The library name goes in unescaped here; only ScanPageUrl escapes the result.
            return Url + "/" + library + "/Forms/AllItems.aspx";
        }

        public string SettingsPageUrl
        {
            get { return Url + "/_layouts/ScanningConfiguration/LandetorScanConfiguration.aspx"; }
        }

        /// <summary>The path of a file in a library of the SharePoint stand-in.</summary>
        public string LibraryFile(string name, string library = "Shared Documents")
        {
            return Path.Combine(folder, "libraries", library, name);
        }

        /// <summary>The licence key's values as Mono has written them; it writes them a few seconds late.</summary>
        public Dictionary<string, string> LicenceValues()
        {
            // The fixed wait lets Mono's delayed write land before the file is read.
            Thread.Sleep(6000);
            if (!File.Exists(LicenceFile))
            {
                return new Dictionary<string, string>();
            }
            // ToDictionary throws if two values share a name.
            return XElement.Load(LicenceFile).Elements("value").ToDictionary(v => (string)v.Attribute("name"), v => v.Value);
        }

        public void Dispose()
        {
            // kill sends SIGTERM to the bash process started above, then waits up to 20 seconds
            // for it to end before its folder is deleted.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(20000);
            Directory.Delete(folder, true);
        }

        private static int FreePort()
        {
            // The listener on port 0 makes the OS choose a free port; if port + 1 cannot be bound,
            // the loop asks for another.
            while (true)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                try
                {
                    // start.sh serves FastCGI on the port after it.
                    TcpListener next = new TcpListener(IPAddress.Loopback, port + 1);
                    next.Start();
                    next.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        private static string RepositoryRoot()
        {
            // Walks up from the test binaries' folder until it reaches the folder that holds
            // start.sh.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "start.sh")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }
}
