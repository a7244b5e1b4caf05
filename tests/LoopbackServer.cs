/*
 * Serves registered byte arrays over HTTP on a free loopback port from one background thread,
 * counting every request by path. Tests register bodies with Url, may hold a reply through Delays
 * or send half a body through Cut, and read HitsOf to tell cache hits from fresh requests.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;

/// <summary>Serves files from memory on 127.0.0.1 (any query is ignored) and counts the requests per path.</summary>
sealed class LoopbackServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
    public readonly ConcurrentDictionary<string, int> Hits = new ConcurrentDictionary<string, int>();
    /// <summary>Paths answered only after this many milliseconds, and paths whose body is cut off halfway.</summary>
    public readonly ConcurrentDictionary<string, int> Delays = new ConcurrentDictionary<string, int>();
    public readonly ConcurrentDictionary<string, bool> Cut = new ConcurrentDictionary<string, bool>();
    public readonly string Root;

    public LoopbackServer()
    {
        // Starts at a random port from 18000 to 19999 and moves up one each time Start throws, as
        // when the port is taken.
        for (int port = 18000 + new Random().Next(2000); ; port++)
        {
            try
            {
                // Clearing drops the prefix of the port that just failed.
                listener.Prefixes.Clear();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Root = "http://127.0.0.1:" + port;
                break;
            }
            catch (HttpListenerException) { }
        }
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public string Url(string path, byte[] data) { Files[path] = data; return Root + path; }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            // GetContext throws once Dispose closes the listener, which ends the thread.
            try { c = listener.GetContext(); } catch (Exception) { return; }
            string path = c.Request.Url.AbsolutePath;
            // Counted before any delay, and for 404 answers too.
            Hits.AddOrUpdate(path, 1, (k, n) => n + 1);
            byte[] data;
            int delay;
            if (Delays.TryGetValue(path, out delay)) Thread.Sleep(delay);
            if (Files.TryGetValue(path, out data) && Cut.ContainsKey(path))
            {
                // The full length is announced but only half is written before the abort, so the
                // client sees a truncated body.
                c.Response.ContentLength64 = data.Length;
                c.Response.OutputStream.Write(data, 0, data.Length / 2);
                c.Response.Abort();
                continue;
            }
            if (data != null) c.Response.OutputStream.Write(data, 0, data.Length);
            else c.Response.StatusCode = 404;
            c.Response.Close();
        }
    }

    public int HitsOf(string path) { int n; return Hits.TryGetValue(path, out n) ? n : 0; }
    public void Dispose() { listener.Close(); }
}
