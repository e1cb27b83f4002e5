// Stand-in for the game's server (the score server and the tweet feed): a tiny HTTP/1.1 server on
// 127.0.0.1 that serves files of a folder by the last path segment of the request (also when it is
// sent as an HTTP proxy, with an absolute URI) and keeps each POSTed score in folder/scores.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class StubServer
{
    public List<string> Scores = new List<string>();
    private readonly int port;
    private readonly string folder;
    private TcpListener listener;

    public StubServer(int port, string folder)
    {
        this.port = port;
        this.folder = folder;
    }

    public string Url { get { return "http://127.0.0.1:" + port + "/"; } }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
    }

    private void Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            new Thread(() => Handle(client)) { IsBackground = true }.Start();
        }
    }

    private static string ReadLine(Stream s)
    {
        StringBuilder sb = new StringBuilder();
        int b;
        while ((b = s.ReadByte()) >= 0 && b != '\n') if (b != '\r') sb.Append((char)b);
        return sb.ToString();
    }

    // A client that goes away mid-request ends only its own connection.
    private void Handle(TcpClient client)
    {
        try { Answer(client); }
        catch (IOException) { }
    }

    private void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream s = client.GetStream())
        {
            string[] request = ReadLine(s).Split(' ');
            int length = 0;
            string header;
            while ((header = ReadLine(s)).Length > 0)
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(header.Substring(15).Trim());
            byte[] body = new byte[length];
            for (int read = 0; read < length; )
            {
                int n = s.Read(body, read, length - read);
                if (n <= 0) break;
                read += n;
            }

            string method = request[0];
            string path = request.Length > 1 ? request[1] : "/";
            int status = 200;
            string answer;
            if (method == "POST")
            {
                string score = Encoding.UTF8.GetString(body).Replace("\r", "").Replace("\n", " ");
                lock (Scores)
                {
                    File.AppendAllText(Path.Combine(folder, "scores.txt"), score + "\n");
                    Scores.Add(score);
                }
                Console.WriteLine("score: " + score);
                answer = "ok";
            }
            else
            {
                // Absolute URI (proxy request) or plain path: only the last segment names the file.
                int q = path.IndexOf('?');
                if (q >= 0) path = path.Substring(0, q);
                string file = Path.Combine(folder, path.Substring(path.LastIndexOf('/') + 1));
                if (path.EndsWith("/") || !File.Exists(file)) { status = 404; answer = "not found"; }
                else answer = File.ReadAllText(file);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") +
                "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(head, 0, head.Length);
            s.Write(bytes, 0, bytes.Length);
        }
    }

    static void Main(string[] args)
    {
        StubServer server = new StubServer(int.Parse(args[0]), args[1]);
        server.Start();
        Console.WriteLine(server.Url);
        // Runs until stdin closes (or the process is killed).
        while (Console.In.ReadLine() != null) { }
        server.Stop();
    }
}
