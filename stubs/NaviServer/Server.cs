// Stand-in for the map and account server that NaviLoader.ini's [WebUrl] names (Regist, Advice,
// Weather, MapData): an HttpListener on 127.0.0.1 that answers from its data folder. Sign-in is a
// plain stand-in: users.txt keeps plain passwords, and there are no sessions or tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace NaviServer
{
    public class Server
    {
        private static readonly object s_fileLock = new object();
        private static readonly Encoding s_gb2312 = Encoding.GetEncoding("gb2312");
        private static readonly string[] s_userFields = { "userid", "username", "pwd", "city", "email", "mobile" };
        private readonly string m_strData;
        private HttpListener m_listener;

        public Server(string dataFolder)
        {
            m_strData = Path.GetFullPath(dataFolder);
        }

        public int Start(int port)
        {
            for (int tries = 0; ; tries++)
            {
                int use = port != 0 ? port : FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + use + "/");
                try
                {
                    listener.Start();
                }
                catch (Exception) when (port == 0 && tries < 5)
                {
                    // Another program took the free port before the listener bound it.
                    listener.Close();
                    continue;
                }
                m_listener = listener;
                new Thread(Listen) { IsBackground = true }.Start(listener);
                return use;
            }
        }

        public void Stop()
        {
            HttpListener listener = m_listener;
            m_listener = null;
            if (listener != null) listener.Close();
        }

        public static int FreePort()
        {
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        private void Listen(object state)
        {
            HttpListener listener = (HttpListener)state;
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Handle(ctx)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse rsp = ctx.Response;
            string path = req.Url.AbsolutePath;
            Func<XmlDocument, string> op = null;
            int status = 200;
            if (req.HttpMethod == "POST")
            {
                if (path == "/regist") op = Regist;
                else if (path == "/advice") op = Advice;
                else if (path == "/weather") op = Weather;
                else if (path == "/mapdata") op = MapData;
            }
            try
            {
                if (op != null)
                {
                    XmlDocument doc = ReadBody(req);
                    if (doc == null)
                    {
                        status = 400;
                    }
                    else
                    {
                        byte[] data = s_gb2312.GetBytes("<?xml version=\"1.0\" encoding=\"GB2312\"?>" + op(doc));
                        rsp.ContentType = "text/xml; charset=gb2312";
                        rsp.ContentLength64 = data.Length;
                        rsp.OutputStream.Write(data, 0, data.Length);
                    }
                }
                else if (req.HttpMethod == "GET" && path.StartsWith("/data/"))
                {
                    status = SendFile(rsp, Uri.UnescapeDataString(path.Substring(6)));
                }
                else
                {
                    status = 404;
                }
            }
            catch (Exception exp)
            {
                status = 500;
                Console.WriteLine(exp);
            }
            Console.WriteLine("{0:HH:mm:ss} {1} {2} {3}", DateTime.Now, req.HttpMethod, req.RawUrl, status);
            try
            {
                if (status != 200) rsp.StatusCode = status;
                rsp.Close();
            }
            catch (Exception)
            {
            }
        }

        // The body comes in the client's code page whatever its declaration says: UTF-8 where valid, else GBK.
        private static XmlDocument ReadBody(HttpListenerRequest req)
        {
            MemoryStream ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            byte[] data = ms.ToArray();
            string text;
            try
            {
                text = new UTF8Encoding(false, true).GetString(data);
            }
            catch (DecoderFallbackException)
            {
                text = Encoding.GetEncoding(936).GetString(data);
            }
            text = Regex.Replace(text.TrimStart('\uFEFF'), @"^\s*<\?xml[^>]*\?>", "");
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(text);
            }
            catch (XmlException)
            {
                return null;
            }
            return doc;
        }

        private static string Field(XmlDocument doc, string name)
        {
            XmlNode node = doc.SelectSingleNode("/opg/svccont/info/" + name);
            return node == null ? "" : node.InnerText;
        }

        private static string Element(string name, string text)
        {
            return "<" + name + ">" + SecurityElement.Escape(text) + "</" + name + ">";
        }

        // One field of a tab-separated line: tabs become spaces, line breaks the two characters \n.
        private static string OneLine(string text)
        {
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n").Replace('\t', ' ');
        }

        private string Regist(XmlDocument doc)
        {
            XmlNode act = doc.SelectSingleNode("/opg/activitycode");
            string code = act == null ? "" : act.InnerText.Trim();
            string name = Field(doc, "username");
            string[] user = null;
            int rspcode;
            lock (s_fileLock)
            {
                string file = Path.Combine(m_strData, "users.txt");
                List<string[]> users = new List<string[]>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        if (line.Length == 0) continue;
                        string[] f = line.Split('\t');
                        Array.Resize(ref f, Math.Max(f.Length, s_userFields.Length));
                        users.Add(f);
                    }
                }
                string[] found = users.Find(u => u[1] == name);
                if (code == "0002")
                {
                    if (!Regex.IsMatch(name, @"^[\w_]{2,}\z"))
                    {
                        rspcode = 1021;
                    }
                    else if (found != null)
                    {
                        rspcode = 1009;
                    }
                    else
                    {
                        int id = 0;
                        foreach (string[] u in users)
                        {
                            if (int.TryParse(u[0], out int n) && n > id) id = n;
                        }
                        user = new string[] { (id + 1).ToString(), name, Field(doc, "pwd"), Field(doc, "city"), Field(doc, "email"), Field(doc, "mobile") };
                        user = Array.ConvertAll(user, OneLine);
                        File.AppendAllText(file, string.Join("\t", user) + "\n");
                        rspcode = 0;
                    }
                }
                else if (code == "0006")
                {
                    if (found == null || found[2] != Field(doc, "pwd"))
                    {
                        rspcode = 1026;
                    }
                    else
                    {
                        user = found;
                        rspcode = 0;
                    }
                }
                else
                {
                    rspcode = 1005;
                }
            }
            StringBuilder sb = new StringBuilder("<opg><response><rspcode>" + rspcode + "</rspcode></response><svccont><info>");
            for (int i = 0; i < s_userFields.Length; i++)
            {
                sb.Append(Element(s_userFields[i], user == null ? "" : user[i] ?? ""));
            }
            return sb.Append("</info></svccont></opg>").ToString();
        }

        private string Advice(XmlDocument doc)
        {
            string line = OneLine(Field(doc, "udid")) + "\t" + OneLine(Field(doc, "title")) + "\t" + OneLine(Field(doc, "problem"));
            lock (s_fileLock)
            {
                File.AppendAllText(Path.Combine(m_strData, "advice.txt"), line + "\n");
            }
            return "<opg><response><rspcode>0</rspcode></response></opg>";
        }

        private string Weather(XmlDocument doc)
        {
            string city = Field(doc, "city").Trim();
            string file = Path.Combine(m_strData, "weather.txt");
            StringBuilder sb = new StringBuilder();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    // areacode,cityname,date,winfo,high,low,wind
                    string[] f = line.Split(',');
                    if (f.Length < 7 || f[0] != city) continue;
                    sb.Append("<weather>").Append(Element("cityname", f[1])).Append(Element("date", f[2]))
                        .Append(Element("winfo", f[3])).Append(Element("htemperature", "高温 " + f[4] + "°C"))
                        .Append(Element("ltemperature", "低温 " + f[5] + "°C")).Append(Element("wind", f[6])).Append("</weather>");
                }
            }
            return "<opg><response><rspcode>" + (sb.Length > 0 ? 0 : 1005) + "</rspcode></response><svccont>" + sb + "</svccont></opg>";
        }

        private string MapData(XmlDocument doc)
        {
            string folder = Path.Combine(m_strData, "mapdata");
            string version = "";
            // A municipality has no city list; a province's list fills from the C lines after it.
            List<(string Head, StringBuilder Cities)> items = new List<(string, StringBuilder)>();
            StringBuilder cities = null;
            foreach (string raw in File.ReadAllLines(Path.Combine(folder, "catalog.txt"), Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split(' ');
                if (f[0] == "version" && f.Length >= 2)
                {
                    version = f[1];
                }
                else if (f[0] == "P" && f.Length >= 3)
                {
                    cities = new StringBuilder();
                    items.Add((string.Format("<item name=\"{0}\" code=\"{1}\">", SecurityElement.Escape(f[1]), SecurityElement.Escape(f[2])), cities));
                }
                else if (f[0] == "C" && f.Length >= 5 && cities != null)
                {
                    cities.Append(Entry("city", f, folder));
                }
                else if (f[0] == "M" && f.Length >= 5)
                {
                    items.Add((Entry("item", f, folder), null));
                }
            }
            StringBuilder sb = new StringBuilder("<opg><rspcode>0</rspcode><info>" + Element("version", version));
            foreach ((string head, StringBuilder list) in items)
            {
                if (list == null) sb.Append(head);
                else if (list.Length > 0) sb.Append(head).Append(list).Append("</item>");
            }
            return sb.Append("</info></opg>").ToString();
        }

        // f: kind, name, code, version, file. Empty when the file is missing.
        private static string Entry(string tag, string[] f, string folder)
        {
            string file = Path.Combine(folder, f[4]);
            if (!IsPlainName(f[4]) || !File.Exists(file)) return "";
            return string.Format("<{0} name=\"{1}\" code=\"{2}\" ver=\"{3}\" size=\"{4}\" url=\"{5}\"/>", tag,
                SecurityElement.Escape(f[1]), SecurityElement.Escape(f[2]), SecurityElement.Escape(f[3]),
                new FileInfo(file).Length, SecurityElement.Escape("/data/" + Uri.EscapeDataString(f[4])));
        }

        private static bool IsPlainName(string name)
        {
            return name.Length > 0 && name.IndexOfAny(new char[] { '/', '\\', ':', '\0' }) < 0 && !name.Contains("..");
        }

        private int SendFile(HttpListenerResponse rsp, string name)
        {
            string file = Path.Combine(m_strData, "mapdata", name);
            if (!IsPlainName(name) || !File.Exists(file)) return 404;
            using (FileStream fs = File.OpenRead(file))
            {
                rsp.ContentType = "application/octet-stream";
                rsp.ContentLength64 = fs.Length;
                byte[] buf = new byte[65536];
                int n;
                try
                {
                    while ((n = fs.Read(buf, 0, buf.Length)) > 0) rsp.OutputStream.Write(buf, 0, n);
                }
                catch (Exception exp) when (exp is IOException || exp is HttpListenerException)
                {
                    // The client closed the connection midway.
                }
            }
            return 200;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: mono NaviServer.exe <port> <data folder>");
                return 1;
            }
            int port = new Server(args[1]).Start(int.Parse(args[0]));
            Console.WriteLine("NaviServer listening on http://127.0.0.1:{0}/ (data: {1})", port, Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
