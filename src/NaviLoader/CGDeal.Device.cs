/*
 * Tracks the current phone and loads the server's map data list for it. DeviceChange reacts to
 * volumes arriving and leaving, and SetDevice makes a phone current and moves to the data page,
 * which calls StartCityList when there is no list. StartCityList sets g_bCheckData and runs
 * GetCityList on a worker thread. GetCityList builds the entry array with NewDataVer and
 * SetDataVer, checks it against the PC and phone folders, publishes it in Module1.g_pstDataInfo
 * and hands over to EndCityList on the UI thread. GetWeather fetches forecast days into
 * CWebGlobal.g_stWeather and asks the weather box to redraw.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace NaviLoader
{
    partial class CGDeal
    {
        /// <summary>
        /// Phone currently worked on, or null when there is none. DeviceChange clears it when that
        /// phone's drive leaves, and the data pages read it from worker threads.
        /// </summary>
        static public unsafe CDevice* g_pDevice;
        /// <summary>
        /// A 260-byte buffer, which holds 130 chars. It is allocated on the first arrival and
        /// reused for every later volume label.
        /// </summary>
        static unsafe char* s_szVolumeName;

        /// <summary>
        /// Makes pDevice the current phone: without a model the model page opens, with one the left
        /// panel shows it and the map update page (or the notice first) follows.
        /// </summary>
        unsafe static public void SetDevice(CDevice* pDevice)
        {
            // The old version list is freed only while g_bCheckData is 0, that is, when
            // StartCityList hasn't marked a list read as started.
            if (g_bCheckData == 0)
            {
                Module1.FreeDataVer();
            }
            g_pDevice = pDevice;
            g_frmMainWnd.OnFunc_UnLockMain();
            // An empty model name means the phone's model isn't known yet, so the model choice
            // page opens instead of the data page.
            if (pDevice->szDevice[0] == '\0')
            {
                g_frmMainWnd.OnFunc_SelcDevice();
                return;
            }
            g_frmMainWnd.OnFunc_SetDevice(new String(pDevice->szDevice), new String(pDevice->szPixel), new String(pDevice->szSystem));
            // Page 1 is map update. OnFunc_ClickDataManage shows the notice first if it hasn't
            // been read, and starts the list read when there is no list.
            g_frmMainWnd.OnFunc_ClickDataManage(1);
        }

        /// <summary>
        /// WM_DEVICECHANGE: lParam is a DEV_BROADCAST_VOLUME (device type 2 at +4, unit mask at +12).
        /// An arriving volume opens the drive page with its label as the device name; removing the
        /// current phone forgets it.
        /// </summary>
        unsafe static public void DeviceChange(int nEvent, IntPtr lParam)
        {
            char* szRoot = stackalloc char[4];
            // Handles only DBT_DEVICEARRIVAL (0x8000) and DBT_DEVICEREMOVECOMPLETE (0x8004) for
            // volumes (DBT_DEVTYP_VOLUME, 2). Other events and a null lParam return at once.
            if ((nEvent != 0x8000 && nEvent != 0x8004) || lParam == IntPtr.Zero || *(int*)((nint)lParam + 4) != 2)
            {
                return;
            }
            uint uMask = *(uint*)((nint)lParam + 12);
            char cDisk = Module1.GetUDiskChar(uMask);
            if (nEvent == 0x8000)
            {
                if (s_szVolumeName == null)
                {
                    s_szVolumeName = (char*)Module1.@new(260u);
                }
                // Builds a root such as "E:\" with its terminating zero for GetVolumeInformationW.
                szRoot[0] = cDisk;
                szRoot[1] = ':';
                szRoot[2] = '\\';
                szRoot[3] = '\0';
                // Cleared first, so a failed label read hands over an empty name rather than the
                // previous volume's label.
                s_szVolumeName[0] = '\0';
                // 130 is the buffer's size in characters, which matches the 260 bytes allocated.
                Module1.GetVolumeInformationW(szRoot, s_szVolumeName, 130u, null, null, null, null, 0u);
                g_frmMainWnd.OnFunc_GetDeviceRoot(s_szVolumeName);
                return;
            }
            // A removal forgets the current phone only when its root drive letter is the one that
            // left. MoveUDisk still runs for every removal that reaches this point.
            if (g_pDevice != null && g_pDevice->szRoot[0] == cDisk)
            {
                g_pDevice = null;
                Module1.FreeDataVer();
                g_frmMainWnd.OnFunc_SetDevice(null, null, null);
            }
            Module1.MoveUDisk(uMask);
        }

        /// <summary>
        /// Starts reading the server's map data list for the current phone (g_tCityList).
        /// </summary>
        static public void StartCityList()
        {
            // Set before the thread starts, so ShowData shows the wait text and
            // OnFunc_ClickDataManage doesn't start a second read.
            g_bCheckData = 1;
            // Errors from the previous read are cleared here. GetMapDataInfo and the catch below
            // append to this builder.
            g_strErrCityList.Length = 0;
            g_tCityList = new Thread(GetCityList);
            g_tCityList.Start();
        }

        /// <summary>
        /// Worker thread body. EndCityList is called on the UI thread after both success and
        /// failure, and Invoke waits until it has run.
        /// </summary>
        unsafe static void GetCityList()
        {
            tagGDDataVer* pRoot = null;
            try
            {
                // The phone's engine name selects the list. A null result leaves pRoot null, so
                // nothing is published.
                XmlNodeList nodes = CWebGlobal.GetMapDataInfo(new String(g_pDevice->szEngine), g_strErrCityList);
                if (nodes != null)
                {
                    pRoot = NewDataVer(nodes);
                    fixed (char* szPcPath = g_stAppStr.strMapData)
                    {
                        // The entries are checked against the PC MapData folder and the phone's
                        // data folder before the list is published.
                        Module1.CheckDataVer(g_pDevice, szPcPath, g_pDevice->szPath, pRoot->pstSub, pRoot->nSubCnt);
                    }
                }
            }
            catch (Exception exp)
            {
                CLogEx.LogException(exp);
                g_strErrCityList.Append("获取地图数据信息失败！");
            }
            // Assigned only after the checks, so the UI doesn't get the array before CheckDataVer
            // has run over it.
            Module1.g_pstDataInfo = pRoot;
            g_frmMainWnd.Invoke(new MethodInvoker(EndCityList));
        }

        /// <summary>
        /// The root entry for the server's list: each item, then the cities under it.
        /// </summary>
        unsafe static tagGDDataVer* NewDataVer(XmlNodeList nodes)
        {
            // The layout is flat, with each item followed by its cities. E.g. items A (cities a1,
            // a2) and B (city b1) fill slots 0 to 4 as A, a1, a2, B, b1 with types 1, 2, 2, 1, 2.
            // ShowData and CountCheck rebuild the tree from this order.
            int nCnt = CWebGlobal.GetCityCnt(nodes), i = 0;
            // Root and array are zero-filled, so unset strings are empty and every selection state
            // starts at 0.
            tagGDDataVer* pRoot = (tagGDDataVer*)Module1.memset(Module1.@new((uint)sizeof(tagGDDataVer)), 0, (uint)sizeof(tagGDDataVer));
            pRoot->pstSub = (tagGDDataVer*)Module1.memset(Module1.@new((uint)(nCnt * sizeof(tagGDDataVer))), 0, (uint)(nCnt * sizeof(tagGDDataVer)));
            pRoot->nSubCnt = nCnt;
            foreach (XmlNode node in nodes)
            {
                // The version element isn't an entry. It sets the root's version, which ShowData
                // shows as the newest version.
                if (node.Name == "version")
                {
                    CStrDeal.StringToChar(node.InnerText, pRoot->szVer, 20);
                }
                if (node.Name != "item")
                {
                    continue;
                }
                SetDataVer(pRoot->pstSub + i++, node, 1);
                foreach (XmlNode city in node.ChildNodes)
                {
                    if (city.Name == "city")
                    {
                        SetDataVer(pRoot->pstSub + i++, city, 2);
                    }
                }
            }
            Module1.CalcDataVerSize(pRoot->pstSub, nCnt);
            return pRoot;
        }

        /// <summary>
        /// Copies one XML element into an entry, with nType 1 for an item and 2 for a city. Missing
        /// attributes become empty strings through GetAttr.
        /// </summary>
        unsafe static void SetDataVer(tagGDDataVer* pDataVer, XmlNode node, int nType)
        {
            string strUrl = GetAttr(node, "url");
            pDataVer->nType = nType;
            CStrDeal.StringToWchar(GetAttr(node, "name"), pDataVer->chName, 130);
            CStrDeal.StringToWchar(strUrl, pDataVer->szUrl, 260);
            // The file name is the last part of the URL, with backslashes turned into slashes
            // first. E.g. "maps\bj.dat" and "maps/bj.dat" both give "bj.dat", which DataFile uses
            // for the PC and phone paths.
            CStrDeal.StringToWchar(Path.GetFileName(strUrl.Replace('\\', '/')), pDataVer->szFile, 130);
            CStrDeal.StringToChar(GetAttr(node, "ver"), pDataVer->szVer, 20);
            // A missing or non-numeric size leaves nSize 0, since TryParse writes 0 on failure.
            long.TryParse(GetAttr(node, "size"), out pDataVer->nSize);
        }

        static string GetAttr(XmlNode node, string strName)
        {
            XmlAttribute attr = node.Attributes[strName];
            return attr != null ? attr.Value : "";
        }

        /// <summary>
        /// Asks the weather server for the signed-in user's city, or NaviLoader.ini [Weather] City
        /// before sign-in, and hands the days to the weather box.
        /// </summary>
        static void GetWeather()
        {
            // Stays null if the request fails, so the weather box then gets no days.
            Weather[] stWeather = null;
            string strCity = GetIni("Weather", "City");
            // A signed-in user's city wins over the ini city.
            if (CWebGlobal.g_stRegist != null && !String.IsNullOrEmpty(CWebGlobal.g_stRegist.city))
            {
                strCity = CWebGlobal.g_stRegist.city;
            }
            // Builds a GBK request naming the city. processtime is local time as 14 digits, from
            // year to second. Escape keeps characters such as & or < in the city from breaking the
            // XML.
            string strBody = String.Format("<?xml version=\"1.0\" encoding=\"GBK\" ?><opg>" +
                "<activitycode>0001</activitycode><processtime>{0}</processtime><actioncode>0</actioncode>" +
                "<svccont><info><syscode>3502</syscode><city>{1}</city></info></svccont></opg>",
                DateTime.Now.ToString("yyyyMMddHHmmss"), System.Security.SecurityElement.Escape(strCity));
            try
            {
                XmlDocument xmlDocument = CWebGlobal.GetResponse(CWebGlobal.g_stWebUrl.Weather, strBody);
                // ChildNodes[1] is the node after the XML declaration, which is expected to be the
                // opg root.
                XmlNode opg = xmlDocument != null ? xmlDocument.ChildNodes[1] : null;
                XmlNode rspcode = opg != null ? opg.SelectSingleNode("response/rspcode") : null;
                // A rspcode of "0" is success. Anything else, or no reply, is only logged.
                if (rspcode == null || rspcode.InnerText != "0")
                {
                    CLogEx.LogString("获取天气失败：" + (rspcode != null ? rspcode.InnerText : "没有回复"));
                }
                else
                {
                    XmlNodeList days = opg.SelectNodes("svccont/weather");
                    stWeather = new Weather[days.Count];
                    for (int i = 0; i < days.Count; i++)
                    {
                        stWeather[i] = new Weather();
                        // A missing element throws here. The exception is logged, and g_stWeather
                        // gets the array only as far as it was filled.
                        stWeather[i].cityname = days[i]["cityname"].InnerText;
                        stWeather[i].date = days[i]["date"].InnerText;
                        stWeather[i].winfo = days[i]["winfo"].InnerText;
                        stWeather[i].htemperature = days[i]["htemperature"].InnerText;
                        stWeather[i].ltemperature = days[i]["ltemperature"].InnerText;
                        stWeather[i].wind = days[i]["wind"].InnerText;
                    }
                }
            }
            catch (Exception exp)
            {
                CLogEx.LogException(exp);
            }
            CWebGlobal.g_stWeather = stWeather;
            // BeginInvoke doesn't wait. The call is skipped when the window's handle isn't created
            // yet or has been destroyed.
            if (g_frmMainWnd != null && g_frmMainWnd.IsHandleCreated)
            {
                g_frmMainWnd.BeginInvoke(new MethodInvoker(g_frmMainWnd.m_ucWeather.ShowWeather));
            }
        }
    }
}
