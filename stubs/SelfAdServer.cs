// Stands in for the remote self-ad server: serves a folder over HTTP on 127.0.0.1, also as an http_proxy.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class SelfAdServer
{
    // Returns the port. "GET /a/b?q HTTP/1.1" and "GET http://host/a/b?q HTTP/1.1" both serve folder/a/b.
    public static int Start(string folder)
    {
        string root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Serve(client, root); }
                    catch (IOException) { }
                });
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Serve(TcpClient client, string root)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }

            byte[] body = null;
            if (request.Length == 3 && request[0] == "GET")
            {
                string target = request[1];
                int scheme = target.IndexOf("://");
                if (scheme >= 0)
                {
                    int slash = target.IndexOf('/', scheme + 3);
                    target = slash >= 0 ? target.Substring(slash) : "/";
                }
                int query = target.IndexOfAny(new char[] { '?', '#' });
                if (query >= 0) target = target.Substring(0, query);
                string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(target).TrimStart('/')));
                if (path.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(path)) body = File.ReadAllBytes(path);
            }
            string status = body != null ? "200 OK" : "404 Not Found";
            if (body == null) body = Encoding.ASCII.GetBytes(status);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
