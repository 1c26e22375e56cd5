// Stand-in for the WinINet functions InternetOpenW, InternetConnectW, HttpOpenRequestW,
// HttpSendRequestW, HttpQueryInfoW, InternetReadFile and InternetCloseHandle, over HttpWebRequest.
// Closing a request handle aborts it, so a read blocked on another thread fails.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Each WinINet handle is an InternetHandle. Open sets the proxy choice and agent, connect adds
    /// host and port, and open request adds verb and path. Send turns these into an HttpWebRequest,
    /// with the lock on the handle guarding Request, Response and Closed against a close from
    /// another thread.
    /// </summary>
    private sealed class InternetHandle
    {
        public bool Direct;
        public string Agent;
        public string Host;
        public int Port;
        public string Verb;
        public string Path;
        public HttpWebRequest Request;
        public HttpWebResponse Response;
        public Stream Body;
        public int Status;
        public long Length;
        public bool Ended;
        public bool Closed;

        public void Close()
        {
            HttpWebRequest request;
            HttpWebResponse response;
            lock (this)
            {
                Closed = true;
                request = Request;
                response = Response;
            }
            request?.Abort();
            response?.Close();
        }
    }

    public static unsafe partial void* InternetOpenW(char* agent, uint accessType, char* proxy, char* proxyBypass, uint flags)
    {
        // Only access type 1 (direct) is honoured. The proxy name, bypass list and flags are
        // ignored, so a named proxy falls back to HttpWebRequest's default proxy.
        return AddHandle(new InternetHandle { Direct = accessType == 1, Agent = agent == null ? null : new string(agent) });
    }

    public static unsafe partial void* InternetConnectW(void* internet, char* serverName, ushort serverPort, char* userName, char* password, uint service, uint flags, uint context)
    {
        if (!(GetHandle(internet) is InternetHandle session) || serverName == null)
        {
            winLastError = 6;
            return null;
        }
        // User name, password, service and flags are ignored.
        return AddHandle(new InternetHandle { Direct = session.Direct, Agent = session.Agent, Host = new string(serverName), Port = serverPort == 0 ? 80 : serverPort });
    }

    public static unsafe partial void* HttpOpenRequestW(void* connect, char* verb, char* objectName, char* version, char* referrer, char** acceptTypes, uint flags, uint context)
    {
        if (!(GetHandle(connect) is InternetHandle connection) || connection.Host == null)
        {
            winLastError = 6;
            return null;
        }
        string path = objectName == null ? "/" : new string(objectName);
        // Flags, version, referrer and accept types are ignored. INTERNET_FLAG_SECURE therefore
        // gives no HTTPS, because the URL is always built as http.
        return AddHandle(new InternetHandle
        {
            Direct = connection.Direct,
            Agent = connection.Agent,
            Host = connection.Host,
            Port = connection.Port,
            Verb = verb == null ? "GET" : new string(verb),
            Path = path.StartsWith("/") ? path : "/" + path,
        });
    }

    public static unsafe partial int HttpSendRequestW(void* request, char* headers, uint headersLength, void* optional, uint optionalLength)
    {
        if (!(GetHandle(request) is InternetHandle h) || h.Path == null)
        {
            winLastError = 6;
            return 0;
        }
        try
        {
            HttpWebRequest web = (HttpWebRequest)WebRequest.Create("http://" + h.Host + ":" + h.Port + h.Path);
            web.Method = h.Verb;
            web.UserAgent = h.Agent;
            if (h.Direct)
            {
                web.Proxy = null;
            }
            string extra = headers == null ? "" : headersLength == uint.MaxValue ? new string(headers) : new string(headers, 0, (int)headersLength);
            foreach (string line in extra.Split('\n'))
            {
                int colon = line.IndexOf(':');
                string name = colon > 0 ? line.Substring(0, colon).Trim() : "";
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    web.ContentType = line.Substring(colon + 1).Trim();
                }
                else if (name.Length > 0 && !WebHeaderCollection.IsRestricted(name))
                {
                    web.Headers[name] = line.Substring(colon + 1).Trim();
                }
            }
            lock (h)
            {
                if (h.Closed)
                {
                    throw new WebException("closed");
                }
                h.Request = web;
            }
            if (optional != null && optionalLength > 0)
            {
                byte[] body = new byte[optionalLength];
                Marshal.Copy((IntPtr)optional, body, 0, body.Length);
                web.ContentLength = body.Length;
                using (Stream stream = web.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            else if (h.Verb != "GET" && h.Verb != "HEAD")
            {
                web.ContentLength = 0;
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                // An error status is still a response, as WinINet sees it.
                response = (HttpWebResponse)e.Response;
            }
            lock (h)
            {
                if (h.Closed)
                {
                    response.Close();
                    throw new WebException("closed");
                }
                h.Response?.Close();
                h.Response = response;
                h.Status = (int)response.StatusCode;
                h.Length = response.ContentLength;
                h.Body = response.GetResponseStream();
                h.Ended = false;
            }
            return 1;
        }
        catch (Exception)
        {
            // Every failure other than a close gives 12029, whereas WinINet would also report
            // cases such as an unresolved name or a timeout with their own codes.
            winLastError = h.Closed ? 12017u : 12029u;
            return 0;
        }
    }

    public static unsafe partial int HttpQueryInfoW(void* request, uint infoLevel, void* buffer, uint* bufferLength, uint* index)
    {
        if (!(GetHandle(request) is InternetHandle h) || h.Status == 0)
        {
            winLastError = 12019;
            return 0;
        }
        uint level = infoLevel & 0xFFFF;
        // Only the status code (19) and content length (5) are supported. Any other level fails as
        // header not found (12150), and index is ignored.
        long number = level == 19 ? h.Status : level == 5 ? h.Length : -1;
        if (number < 0)
        {
            winLastError = 12150;
            return 0;
        }
        if ((infoLevel & 0x20000000) != 0)
        {
            if (buffer == null || *bufferLength < 4)
            {
                *bufferLength = 4;
                winLastError = 122;
                return 0;
            }
            *(uint*)buffer = (uint)number;
            *bufferLength = 4;
            return 1;
        }
        string text = number.ToString();
        uint need = (uint)(text.Length + 1) * 2;
        if (buffer == null || *bufferLength < need)
        {
            *bufferLength = need;
            winLastError = 122;
            return 0;
        }
        CopyOut(text, (char*)buffer, (uint)text.Length + 1);
        *bufferLength = (uint)text.Length * 2;
        return 1;
    }

    public static unsafe partial int InternetReadFile(void* file, void* buffer, uint bytesToRead, uint* bytesRead)
    {
        *bytesRead = 0;
        if (!(GetHandle(file) is InternetHandle h) || h.Body == null)
        {
            winLastError = 6;
            return 0;
        }
        try
        {
            byte[] chunk = new byte[Math.Min(bytesToRead, 65536u)];
            uint total = 0;
            while (total < bytesToRead && !h.Ended)
            {
                int count = h.Body.Read(chunk, 0, (int)Math.Min((uint)chunk.Length, bytesToRead - total));
                if (count <= 0)
                {
                    // The whole body is read: give the connection back even if the handle stays open.
                    h.Ended = true;
                    h.Response.Close();
                    break;
                }
                Marshal.Copy(chunk, 0, (IntPtr)((byte*)buffer + total), count);
                total += (uint)count;
            }
            if (h.Closed)
            {
                winLastError = 12017;
                return 0;
            }
            *bytesRead = total;
            return 1;
        }
        catch (Exception)
        {
            winLastError = h.Closed ? 12017u : 12030u;
            return 0;
        }
    }

    public static unsafe partial int InternetCloseHandle(void* internet)
    {
        return CloseHandle(internet);
    }
}
