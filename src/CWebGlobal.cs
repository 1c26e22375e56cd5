/*
 * Builds XML request documents, posts them over HTTP to the endpoints held in g_stWebUrl, and
 * reads fields out of the XML replies. It also does local lookups that turn text into image file
 * paths and reformat temperature strings. Every network call goes through the string overload of
 * GetResponse, which copies the text to unmanaged ANSI memory and hands it to the pointer overload
 * for the POST and the GB2312 decoding. SubmitRegist sets the shared g_stRegist after a login or
 * profile change, and GetMapDataInfo and SubmitAdvice read its userid afterwards. SetWinfo must
 * run before GetWinfoPng, which returns null until the lookup list exists.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Collections.Generic;

class CWebGlobal
{
    /// <summary>
    /// Endpoint addresses read by the request methods. A null or empty MapData, Regist or Advice
    /// entry makes the matching method return a configuration message before any request is sent.
    /// </summary>
    public static readonly WebUrl g_stWebUrl = new WebUrl();
    /// <summary>
    /// User returned by the last successful login or profile change, and null until then. Its
    /// userid goes into the udid element of later requests.
    /// </summary>
    public static Regist g_stRegist=null;
    public static Weather[] g_stWeather;
    /// <summary>
    /// Pairs of text key and image file name loaded by SetWinfo, and null until it runs.
    /// </summary>
    private static List<Winfo> g_stWinfo=null;
    /// <summary>
    /// Folder passed to SetWinfo and put in front of each file name that GetWinfoPng returns.
    /// </summary>
    private static String g_strPngPath = null;
    
    /// <summary>
    /// Posts size bytes read from buf as the request body and parses the reply, decoded as GB2312,
    /// into an XmlDocument. It returns null for an empty url or a status other than OK. Network and
    /// XML parse errors propagate to the caller.
    /// </summary>
    public static unsafe XmlDocument GetResponse(String url, sbyte* buf, int size)
    {
        if (url == null || url == "") return null;

        HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);
        if (webReq == null) return null;
        webReq.Method = "POST";
        // ContentLength must be set before GetRequestStream, and the bytes written must match it
        // exactly.
        webReq.ContentLength = size;

        byte[] data = new byte[size];
        if(data == null) return null;
        // The unmanaged bytes are copied into a managed array because Stream.Write takes a byte
        // array.
        Marshal.Copy((IntPtr)buf, data, 0, size);
        Stream  newStream = webReq.GetRequestStream();
        if (newStream == null) return null;
        newStream.Write(data, 0, size);
        newStream.Close();
        newStream = null;

        // Disposing the response closes its stream and reader and frees its connection for the
        // next request to the same server, whatever the reply.
        using (HttpWebResponse httpWebResponse =(HttpWebResponse)webReq.GetResponse())
        {
            if (httpWebResponse==null ||httpWebResponse.StatusCode!=HttpStatusCode.OK)
            {//error
                return null;
            }

            newStream = httpWebResponse.GetResponseStream();
            if (newStream == null) return null;
            StreamReader strReader = new StreamReader(newStream, System.Text.Encoding.GetEncoding("gb2312"));
            if (strReader == null) return null;

            XmlDocument xmlDocument = new XmlDocument();
            if (xmlDocument == null) return null;
            // The whole reply is read into one string and parsed, so a malformed reply throws from
            // LoadXml.
            xmlDocument.LoadXml(strReader.ReadToEnd());

            return xmlDocument;
        }
    }

    /// <summary>
    /// Converts str to zero-terminated ANSI bytes in unmanaged memory, using the system code page,
    /// and sends them through the pointer overload. The body length is the count that
    /// Module1.strlen returns for that buffer.
    /// </summary>
    public static unsafe XmlDocument GetResponse(String url, String str)
    {
        XmlDocument xmlDocument = null;

        IntPtr ip = Marshal.StringToHGlobalAnsi(str);
        sbyte *p = (sbyte*)ip.ToPointer();
        int datasize = (int)Module1.strlen(p);
        
        try
        {
            xmlDocument = GetResponse(url, p, datasize);
        }
        finally
        {
            IntPtr ptr = new System.IntPtr((void*)p);
            // The unmanaged copy is freed after the request, also when it throws.
            Marshal.FreeHGlobal(ptr);
        }

        return xmlDocument;
    }

    /// <summary>
    /// Counts the item elements in nodes plus the city children of each item, and ignores other
    /// nodes. Example: two item nodes, the first with three city children and the second with none,
    /// give 2 + 3 = 5. A null list gives 0.
    /// </summary>
    public static int GetCityCnt(XmlNodeList nodes)
    {
        int cnt = 0;
        if (nodes==null) return 0;
        int cntcnt = nodes.Count;

        XmlNode node;
        XmlNodeList cNodes=null;
        int j;
        int m;
        for (j = 0; j < cntcnt; j++)
        {
            node = nodes[j];
            if (node.Name != "item") continue;
            cnt++;
            cNodes = node.ChildNodes;

            if (cNodes == null) continue;
            m = cNodes.Count;
            for (int i = 0; i < m; i++)
            {
                node = cNodes[i];
                if (node.Name == "city")
                {
                    cnt++;
                }
            }
            
        }
        
        return cnt;
    }

    /// <summary>
    /// Posts a request carrying the user id (or anonymous) and the escaped engineVer to
    /// g_stWebUrl.MapData, and returns the children of the reply's info element. On any failure it
    /// returns null and appends the message to builder, when builder is given.
    /// </summary>
    public static XmlNodeList GetMapDataInfo(string engineVer, StringBuilder builder)
    {
        String userid = null;
        int i;
        String error = null;
        string mapData = null;
        error = null;
        XmlDocument xmlDocument = null;
        XmlNodeList cNodes=null;
        XmlNode node = null;

        if (g_stRegist == null || g_stRegist.userid == null || g_stRegist.userid == "")
            userid = "anonymous";
        else
            userid = g_stRegist.userid;

        DateTime today = DateTime.Now;
        mapData = String.Format("<?xml version=\"1.0\" encoding=\"GBK\" ?><opg>" +
        "\t<activitycode>0001</activitycode>" +
        "\t<processtime>{0}</processtime>" +
        "\t<actioncode>0</actioncode>" +
        "\t<svccont>" +
        "\t\t<info>" +
        "\t\t\t<udid>{1}</udid>" +
        "\t\t\t<syscode>3502</syscode>" +
        "\t\t\t<engine_version>{2}</engine_version>" +
        "\t\t</info>" +
        "\t</svccont></opg>", today.ToString("yyyyMMddHHmmss"), userid, SecurityElement.Escape(engineVer));
        try
        {
            if (g_stWebUrl.MapData == null || g_stWebUrl.MapData == "")
            {
                error = "没有下载地图数据接口，无法获取地图数据信息！";
                return null;
            }

            xmlDocument = GetResponse(g_stWebUrl.MapData, mapData);
            if (xmlDocument == null)
            {
                error = "获取地图数据信息失败！";
                return null;
            }

            // ChildNodes[1] is the second top-level node, which is the root element when an XML
            // declaration comes first; the code depends on that layout.
            cNodes=xmlDocument.ChildNodes[1].ChildNodes;
            int cnt = cNodes.Count;
            for (i = 0; i < cnt; i++)
            {
                node = cNodes[i];
                // Children are scanned in order. An rspcode of 0 lets the scan go on, any other
                // code ends it with an error, and the first info element is returned, so an info
                // that comes before rspcode is returned without a code check.
                if (node.Name == "rspcode")
                {
                    int rspCode = Convert.ToInt32(node.InnerXml);
                    switch (rspCode)
                    {
                    case 0:
                        break;
                    case 1001:
                        error = "交易超时！";
                        return null;
                    default:
                        error = "错误代码：" + node.InnerXml;
                        return null;
                    }
                }
                else if (node.Name == "info")
                {
                    return node.ChildNodes;
                }
            }

            error = "获取地图数据信息失败！";
            return null;
        }
        catch (System.Exception exp)
        {
            CLogEx.LogException(exp);
            error = exp.Message;
        }
        finally
        {
            // The finally block also runs on the returns inside try, so every failure path that
            // set error, including exceptions, reports through builder.
            if (error != null && builder != null)
            {
                builder.Append(error);
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a request for eRegist 1, 2 or 3, whose branch texts name registration, login and
    /// user-info change, and posts it to g_stWebUrl.Regist. It returns null on success and a
    /// message otherwise. Any other eRegist returns a message without sending a request.
    /// </summary>
    public static String SubmitRegist(Int32 eRegist, Regist regist,String oldName,String oldPwd)
    {
        String msg;
        StringBuilder xmlSend = new StringBuilder(1024);
        String type;
        XmlDocument xmlDocument = null;

        xmlSend.Append("<?xml version=\"1.0\" encoding=\"GBK\" ?><opg><activitycode>");
        switch (eRegist)
        {
        case 1:
            xmlSend.Append("0002");
            type = "注册";
            break;
        case 2:
            xmlSend.Append("0006");
            type = "登录";
            break;
        case 3:
            xmlSend.Append("0003");
            type = "修改用户信息";
            break;
        default:
            msg = "你到底要干什么？";
            return msg;
        }
        xmlSend.Append("</activitycode><processtime>");
        xmlSend.Append(System.DateTime.Now.ToString("yyyyMMddHHmmss"));
        xmlSend.Append("</processtime><actioncode>0</actioncode><svccont><info><syscode>3502</syscode>");
        
        // Only the change request carries the old name and password. The login request (2) leaves
        // out city, email and mobile, and empty optional fields are omitted.
        if (eRegist == (Int32)3)
        {
            xmlSend.Append("<oldusername>" + SecurityElement.Escape(oldName)+"</oldusername>");
            xmlSend.Append("<oldpwd>" + SecurityElement.Escape(oldPwd) + "</oldpwd>");
        }

        xmlSend.Append("<username>"+SecurityElement.Escape(regist.username)+"</username>");
        xmlSend.Append("<pwd>" 	+SecurityElement.Escape(regist.pwd)+"</pwd>");
        if (eRegist != (Int32)2)
        {
            if (regist.city != null && regist.city != "") xmlSend.Append("<city>" + SecurityElement.Escape(regist.city) + "</city>");
            if (regist.email != null && regist.email != "") xmlSend.Append("<email>" + SecurityElement.Escape(regist.email) + "</email>");
            if (regist.mobile != null && regist.mobile != "") xmlSend.Append("<mobile>" + SecurityElement.Escape(regist.mobile) + "</mobile>");
        }
        xmlSend.Append("</info></svccont></opg>");

        try
        {
            if (g_stWebUrl.Regist == null || g_stWebUrl.Regist == "")
            {
                return String.Format("配置不完整，无法进行{0}！", type);
            }
            xmlDocument = GetResponse(g_stWebUrl.Regist, xmlSend.ToString());

            if (xmlDocument == null)
            {
                return type + "失败！";
            }

            // The response and svccont children of the root are collected wherever they appear; a
            // repeated element keeps its last occurrence.
            XmlNodeList nodes = xmlDocument.ChildNodes[1].ChildNodes;
            XmlNodeList rspNodes=null;
            XmlNodeList svccont=null;
            XmlNode node;
            int cnt = nodes.Count;
            for (int i = 0; i < cnt; i++)
            {
                node = nodes[i];
                if (node.Name == "response")
                {
                    rspNodes = node.ChildNodes;
                }
                else if (node.Name == "svccont")
                {
                    svccont = node.ChildNodes;
                }
            }
            if (rspNodes == null)
            {
                return type + "时回复的XML格式错误！";
            }

            cnt = rspNodes.Count;
            int j;
            for (j = 0; j < cnt; j++)
            {
                node = rspNodes[j];
                // Code 0 breaks out with j below cnt, and every other code returns its message.
                // Reaching the check below with j equal to cnt therefore means no rspcode was
                // found.
                if (node.Name == "rspcode")
                {
                    Int32 nRspcode = Convert.ToInt32(node.InnerXml);
                    switch (nRspcode)
                    {
                    case 0:
                        break;
                    case 1001:
                        return type + "时交易超时！";
                    case 1005:
                        return type + "失败！";
                    case 1009:
                        return type + "时，用户名已经存在！";
                    case 1014:
                        return type + "时，修改用户名密码失败！";
                    case 1015:
                        return type + "时，Email格式错误！";

                    case 1017:
                        return type + "时，Email有重复！";

                    case 1021://! 用户名不合法
                        return type + "时，用户名不合法！";

                    case 1022://! 用户名已修改
                        return type + "时，用户名已经被修改过一次，不能再被修改！";

                    case 1026://! 用户名密码不匹配
                        return type + "时，用户名或密码错误！";

                    default:
                        return type + "时错误代码：" + node.InnerXml;
                    }
                    break;
                }
            }


            if (j >= cnt)
            {
                return type + "时回复的XML格式错误！";
            }

            if (svccont == null)
            {
                return type + "时回复的XML格式错误！";
            }

            // A successful registration ends here, while login and change go on to read the user
            // data.
            if (eRegist == (Int32)1)
            {//注册不返回数据
                return null;
            }

            // User fields are read from the first child of svccont. g_stRegist is replaced before
            // reading, so fields missing from the reply stay at their defaults in the new object.
            svccont = svccont[0].ChildNodes;
            cnt = svccont.Count;
            g_stRegist = new Regist();
            for (int i = 0; i < cnt; i++)
            {
                node = svccont[i];
                msg = node.Name;
                if (msg == "userid")
                {
                    g_stRegist.userid = node.InnerXml;
                }
                else if (msg == "username")
                {
                    g_stRegist.username = node.InnerXml;
                }
                else if (msg == "pwd")
                {
                    g_stRegist.pwd = node.InnerXml;
                }
                else if (msg == "city")
                {
                    g_stRegist.city = node.InnerXml;
                }
                else if (msg == "email")
                {
                    g_stRegist.email = node.InnerXml;
                }
                else if (msg == "mobile")
                {
                    g_stRegist.mobile = node.InnerXml;
                }
            }
            return null;
        }
        catch (System.Exception exp)
        {
            CLogEx.LogException(exp);
            // type is always set here, because the unknown-eRegist case returned before the try.
            msg = type + exp.Message;
        }
        return msg;
    }

    /// <summary>
    /// Posts content as feedback for the logged-in user to g_stWebUrl.Advice. It returns null only
    /// when the reply's response element holds rspcode 0. Otherwise it returns the text to show,
    /// which also covers no login, missing configuration and exceptions.
    /// </summary>
    public static String SubmitAdvice(string content)
    {
        int i;
        XmlNode node;
        XmlNodeList nodes;
        int cnt;
        System.Exception exp;
        XmlDocument xmlDocument = null;
        nodes = null;
        node = null;
        String error = null;


        if (g_stRegist == null || g_stRegist.userid == null || g_stRegist.userid == "")
        {
            error = "请先登录，再反馈。";
            return error;
        }

        string boby = String.Format("<?xml version=\"1.0\" encoding=\"GBK\" ?><opg>" +
        "\t<activitycode>0001</activitycode>" +
        "\t<processtime>{0}</processtime>" +
        "\t<actioncode>0</actioncode>" +
        "\t<svccont>" +
        "\t\t<info>" +
        "\t\t\t<syscode>3502</syscode>" +
        "\t\t\t<udid>{1}</udid>" +
        "\t\t\t<title>软件相关问题</title>" +
        "\t\t\t<problem>{2}</problem>" +
        "\t\t</info>" +
        "\t</svccont></opg>", System.DateTime.Now.ToString("yyyyMMddHHmmss"), g_stRegist.userid, SecurityElement.Escape(content));
        try
        {
            if (g_stWebUrl.Advice == null || g_stWebUrl.Advice == "")
            {
                error = "配置不完整，无法提交意见反馈！";
                return error;
            }
            xmlDocument = GetResponse(g_stWebUrl.Advice, boby);

            if (xmlDocument == null)
            {
                error = "提交意见反馈失败！";
                return error;
            }

            nodes = xmlDocument.ChildNodes[1].ChildNodes;
            cnt = nodes.Count;
            for (i = 0; i < cnt; i++)
            {
                node = nodes[i];
                if (node.Name == "response")
                {
                    // nodes is reused: after the break it holds the response children, and i below
                    // cnt shows that the element was found.
                    nodes = node.ChildNodes;
                    break;
                }
            }
            if (i >= cnt)
            {
                error = "提交意见反馈失败！";
                return error;
            }
            cnt = nodes.Count;
            for (i = 0; i < cnt; i++)
            {
                node = nodes[i];
                if (node.Name == "rspcode")
                {
                    int rspCode = Convert.ToInt32(node.InnerXml);
                    switch (rspCode)
                    {
                        case 0:
                            error = null;
                            return error;

                        case 1001:
                            error = "交易超时！";
                            return error;

                        default:
                            error = "提交意见反馈失败！";
                            return error;
                    }
                }
            }

            error = "提交意见反馈失败！";
        }
        catch (System.Exception exp1)
        {
            exp = exp1;
            CLogEx.LogException(exp);
            error = exp.Message;
        }
        return error;
    }

    /// <summary>
    /// Loads g_stWinfo from winfo.txt in the given folder, read as GB2312. Each line is split on
    /// commas into a key (first field) and an image file name (second field), and extra fields are
    /// ignored. Lines with fewer than two fields are skipped, and reading stops at the first empty
    /// line.
    /// </summary>
    public static void SetWinfo(String strPngPath)
    {
        string str;
        string[] tmp;
        StreamReader sr = null;

        str = null;
        tmp = null;
        Winfo info=null;

        // The folder is stored before the file is opened, so it is kept even when opening throws.
        g_strPngPath = strPngPath;

        sr = new StreamReader(strPngPath + @"\winfo.txt", Encoding.GetEncoding("gb2312"));

        if (sr == null) return;


        // Each call replaces the previous list rather than adding to it.
        g_stWinfo = new List<Winfo>();
        while (true)
        {
            str = sr.ReadLine();
            if (str == null || str == "") break;

            tmp = str.Split(',');
            if (tmp.Length < 2) continue;

            info = new Winfo();
            g_stWinfo.Add(info);
            info.winfo = tmp[0];
            info.png = tmp[1];
        }
        sr.Close();
    }

    /// <summary>
    /// Splits winfo on '转', keeps the text after the last '到' in each part, and looks each part up
    /// in g_stWinfo. Example: '小雨转中雨到大雨' gives the keys '小雨' and '大雨'. It returns the full image
    /// paths only if every part matches, and null otherwise.
    /// </summary>
    public static string[] GetWinfoPng(string winfo)
    {
        string[] pngs=null;
        int i;
        int j;
        int idx;
        if (g_stWinfo == null) return null;
        if (winfo == null || winfo == "") return null;

        pngs = winfo.Split('转');
        int cnt = pngs.Length;
        idx = 0;
        int cntcnt=g_stWinfo.Count;
        for (j = 0; j < cnt; j++)
        {
            winfo = pngs[j];
            if (winfo.Contains("到"))
            {
                winfo = winfo.Substring(winfo.LastIndexOf('到') + 1);
            }
            for (i = 0; i < cntcnt; i++)
            {
                if (g_stWinfo[i].winfo == winfo)
                {
                    // Matches overwrite the split array from the front. idx never passes j, so no
                    // part is overwritten before it has been read.
                    pngs[idx] = g_strPngPath+"\\"+g_stWinfo[i].png;
                    idx++;
                    break;
                }
            }
        }
        if (idx == cnt)
        {
            return pngs;
        }
        
        return null;
    }

    /// <summary>
    /// Takes the text from index 3 up to the first '°' of each input and joins the two as a ℃
    /// range. Example: low '低温 5°C' has '°' at index 4 and gives '5', high '高温 12°C' has it at
    /// index 5 and gives '12', and the result is '5℃-12℃'. Inputs shorter than five characters give
    /// null, as do inputs whose '°' is missing or at index 3 or below.
    /// </summary>
    public static string GetTemperat(string low,string high)
    {
        if (low == null || low.Length < 5) return null;
        if (high == null || high.Length < 5) return null;

        int idx = low.IndexOf('°');
        int idx2 = high.IndexOf('°');

        if (idx <= 3 || idx2 <= 3) return null;

        return low.Substring(3,idx - 3)+"℃-"+high.Substring(3,idx2-3)+"℃";
    }
}
