/*
 * Starts headless Chromium on a fresh temporary profile and reads the DevTools port from the file
 * the browser writes there. It then connects a WebSocket to the first page target. Every command
 * goes through Send, which numbers it and blocks until the reply with that number arrives, so only
 * one command is in flight at a time. Open, Run, WaitFor and ChooseFiles are built on Send, and
 * WaitFor polls Run. Dispose kills the browser and deletes the profile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace ScanningConfiguration.Tests
{
    /// <summary>Debian's headless Chromium, driven over the DevTools protocol: one tab.</summary>
    public sealed class Browser : IDisposable
    {
        /// <summary>
        /// The serializer's default length limit would make Deserialize throw on a long reply, such
        /// as a large evaluated value.
        /// </summary>
        private static readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        private readonly string profile = Path.Combine(Path.GetTempPath(), "scan-browser-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        private readonly ClientWebSocket socket = new ClientWebSocket();
        /// <summary>
        /// This is the id of the last command sent; ids count up from 1, and Send matches each
        /// reply by this id.
        /// </summary>
        private int lastId;

        public Browser()
        {
            // Port 0 lets the browser pick a free port and write it, with the browser's socket
            // path, to DevToolsActivePort in the profile; that file is what the loop below waits
            // for.
            process = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --no-first-run --disable-background-networking " +
                "--disable-component-update --disable-sync --remote-debugging-port=0 --user-data-dir=" + profile + " about:blank")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            });
            // Standard error is read in the background and dropped, so that a full pipe never
            // stalls the browser.
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            string portFile = Path.Combine(profile, "DevToolsActivePort");
            // The file may exist before both of its lines are written, so the loop waits for two
            // lines. It gives up after 100 tries of 200 ms, about 20 seconds.
            for (int tries = 0; !File.Exists(portFile) || File.ReadAllLines(portFile).Length < 2; tries++)
            {
                if (tries == 100)
                {
                    throw new InvalidOperationException("Chromium did not start");
                }
                Thread.Sleep(200);
            }
            string port = File.ReadAllLines(portFile)[0];
            string targets = new System.Net.WebClient().DownloadString("http://127.0.0.1:" + port + "/json/list");
            // The page target is the about:blank tab opened at start; First throws if the browser
            // lists no page.
            Dictionary<string, object> tab = json.Deserialize<object[]>(targets).Cast<Dictionary<string, object>>().First(t => (string)t["type"] == "page");
            socket.ConnectAsync(new Uri((string)tab["webSocketDebuggerUrl"]), CancellationToken.None).Wait();
        }

        public void Open(string url)
        {
            Send("Page.navigate", new Dictionary<string, object> { { "url", url } });
            // Right after navigate, the old about:blank document may still report complete, so the
            // address test waits for the new document.
            WaitFor("document.readyState == 'complete' && location.href != 'about:blank'");
        }

        /// <summary>Runs a script in the page and returns its value.</summary>
        public object Run(string script)
        {
            Dictionary<string, object> result = Send("Runtime.evaluate", new Dictionary<string, object> { { "expression", script }, { "returnByValue", true } });
            if (result.ContainsKey("exceptionDetails"))
            {
                // Runtime.evaluate reports a script's exception in its result rather than as a
                // protocol error. The message adds the page's address and title, taken by a second
                // Run.
                throw new InvalidOperationException(json.Serialize(result["exceptionDetails"]) + " at " + Run("location.href + ' ' + document.title"));
            }
            // returnByValue puts the script's value under value; a result without one, such as
            // undefined, gives null.
            return ((Dictionary<string, object>)result["result"]).TryGetValue("value", out object value) ? value : null;
        }

        /// <summary>Waits until a script is true, as after a click that posts back or goes elsewhere.</summary>
        public void WaitFor(string condition)
        {
            // The try makes a throwing condition, such as one that reads an element that isn't
            // there yet, count as false. Only a boolean true ends the wait, and the wait gives up
            // after 150 tries of 200 ms, about 30 seconds.
            for (int tries = 0; !(Run("(function () { try { return " + condition + "; } catch (e) { return false; } })()") is true); tries++)
            {
                if (tries == 150)
                {
                    throw new TimeoutException(condition + " at " + Run("location.href"));
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>Chooses files in a file input, as a person does in the file dialog.</summary>
        public void ChooseFiles(string selector, params string[] files)
        {
            // Without returnByValue, the element comes back as a remote reference whose objectId
            // setFileInputFiles takes. The selector sits inside single quotes, so it must not
            // contain one, and a selector that matches nothing leaves no objectId to read.
            Dictionary<string, object> input = Send("Runtime.evaluate", new Dictionary<string, object> { { "expression", "document.querySelector('" + selector + "')" } });
            Send("DOM.setFileInputFiles", new Dictionary<string, object> { { "files", files }, { "objectId", ((Dictionary<string, object>)input["result"])["objectId"] } });
        }

        private Dictionary<string, object> Send(string method, Dictionary<string, object> parameters)
        {
            int id = ++lastId;
            byte[] message = Encoding.UTF8.GetBytes(json.Serialize(new Dictionary<string, object> { { "id", id }, { "method", method }, { "params", parameters } }));
            socket.SendAsync(new ArraySegment<byte>(message), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            // Replies to other ids and any other messages are read and dropped until this
            // command's reply comes.
            while (true)
            {
                MemoryStream received = new MemoryStream();
                WebSocketReceiveResult part;
                // A message can arrive in several frames; they are joined in received until
                // EndOfMessage.
                do
                {
                    byte[] buffer = new byte[65536];
                    part = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    received.Write(buffer, 0, part.Count);
                }
                while (!part.EndOfMessage);
                Dictionary<string, object> reply = json.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(received.ToArray()));
                if (reply.ContainsKey("id") && (int)reply["id"] == id)
                {
                    if (reply.ContainsKey("error"))
                    {
                        throw new InvalidOperationException(json.Serialize(reply["error"]));
                    }
                    return (Dictionary<string, object>)reply["result"];
                }
            }
        }

        public void Dispose()
        {
            // Waiting for the exit lets the browser release the profile's files before the folder
            // is deleted.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(profile, true);
        }
    }
}
