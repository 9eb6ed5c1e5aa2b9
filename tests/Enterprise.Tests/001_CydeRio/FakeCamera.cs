using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Enterprise.Tests.CydeRio
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that plays a camera or a VI server: it answers each path with the
    /// body (or status) the test gives and records the requests.
    /// </summary>
    internal sealed class FakeCamera : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<string, Tuple<int, string>> answer;
        public readonly List<string> Requests = new List<string>();
        public readonly int Port;

        public FakeCamera(Func<string, Tuple<int, string>> answer)
        {
            this.answer = answer;
            Port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Port 0 lets the OS pick a free port. The listener is stopped straight away, so the port
        /// is free to listen on, or to be refused on when no one listens.
        /// </summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Requests are served one at a time on a background thread, which doesn't keep the test
        /// process alive. GetContext throws once the listener is stopped, and that ends the loop.
        /// </summary>
        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                string url = ctx.Request.RawUrl;
                // The test thread reads Requests while this thread adds to it.
                lock (Requests) { Requests.Add(url); }
                Tuple<int, string> a = answer(url);
                byte[] body = Encoding.UTF8.GetBytes(a.Item2);
                // The status has to be set before the body is written, because the first write
                // sends the headers.
                ctx.Response.StatusCode = a.Item1;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Stop makes the blocked GetContext throw, which ends Serve.
        /// </summary>
        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
