/*
 * Runs a small HTTP file server for tests. The constructor picks a free loopback port, starts an
 * HttpListener on it and answers requests on a background thread until Dispose closes the
 * listener. Each request path is unescaped and looked up under the given folder. An existing file
 * is sent whole with its length; any other path gets 404.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Serves the files of a folder on 127.0.0.1, the way the update server serves its folder.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalHttpServer(string folder)
        {
            // Port 0 lets the system choose a free port; the probe is stopped at once so
            // HttpListener can bind the same port number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.Url = "http://127.0.0.1:" + port + "/";
            this.listener.Prefixes.Add(this.Url);
            this.listener.Start();
            new Thread(() =>
            {
                while (this.listener.IsListening)
                {
                    HttpListenerContext context;
                    // Once Dispose closes the listener, GetContext throws, and returning here ends
                    // the thread.
                    try { context = this.listener.GetContext(); } catch { return; }
                    // The leading slash is trimmed so Path.Combine appends the path to the folder:
                    // "/2.0/a%20b.txt" becomes folder\2.0\a b.txt.
                    string path = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                    if (File.Exists(path))
                    {
                        byte[] bytes = File.ReadAllBytes(path);
                        context.Response.ContentLength64 = bytes.Length;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Close sends the response, which has no body when the status is 404.
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public void Dispose()
        {
            this.listener.Close();
        }
    }
}
