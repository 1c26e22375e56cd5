/*
 * Calls the program's rule functions directly, without the UI: version comparison, province sizes
 * and ticks in the entry array, counting the server list's nodes, weather texts, download URLs and
 * the log line. The functions take raw pointers. The entry tests therefore build tagGDDataVer
 * arrays in unmanaged memory and free them at the end. The string tests pass ANSI copies or pinned
 * UTF-16 buffers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Xunit;

/// <summary>
/// The rules the jobs rest on: version comparison, the entry list's selection and sizes, the
/// server's list, weather texts, download locations and the log.
/// </summary>
public unsafe class RuleTests
{
    // The program starts first, so its device timer finds the phone already there.
    public RuleTests()
    {
        App.Start();
    }

    static int Compare(string server, string phone)
    {
        // Both strings are copied to unmanaged ANSI memory, which is freed in finally even if
        // CompareVer throws.
        IntPtr a = Marshal.StringToHGlobalAnsi(server), b = Marshal.StringToHGlobalAnsi(phone);
        try
        {
            return Module1.CompareVer((sbyte*)a, (sbyte*)b);
        }
        finally
        {
            Marshal.FreeHGlobal(a);
            Marshal.FreeHGlobal(b);
        }
    }

    [Fact]
    public void CompareVerTellsNoneSameOlderAndNewerPartByPart()
    {
        // Asserted results: 0 for an empty phone version and 1 for equal versions, where 13.1
        // equals 13.1.0. A newer server version gives 2 and an older one 6. Parts compare as
        // numbers, so 13.10 is newer than 13.9.
        Assert.Equal(0, Compare("13.1.1012.0020", ""));
        Assert.Equal(1, Compare("13.1.1012.0020", "13.1.1012.0020"));
        Assert.Equal(1, Compare("13.1", "13.1.0"));
        Assert.Equal(2, Compare("13.1.1012.0020", "13.1.1012.0017"));
        Assert.Equal(2, Compare("13.10.1.1", "13.9.9999.9999"));
        Assert.Equal(6, Compare("13.1.1010.0017", "13.1.1012.0020"));
    }

    /// <summary>A province (type 1) with two cities (type 2), then a municipality.</summary>
    static tagGDDataVer* Entries()
    {
        tagGDDataVer* p = (tagGDDataVer*)Marshal.AllocHGlobal(4 * sizeof(tagGDDataVer));
        // memset zeroes the whole block, so every field not set below starts at 0.
        Module1.memset(p, 0, (uint)(4 * sizeof(tagGDDataVer)));
        p[0].nType = 1;
        p[1].nType = 2;
        p[2].nType = 2;
        p[3].nType = 1;
        p[1].nSize = 100;
        p[2].nSize = 200;
        p[3].nSize = 50;
        return p;
    }

    [Fact]
    public void AProvinceTakesItsCitiesSizeAndLosesItsTickWithItsLastCity()
    {
        tagGDDataVer* p = Entries();
        // Each province takes the sum of the cities after it: 100 + 200 = 300. The municipality
        // has no cities and keeps its own 50.
        Module1.CalcDataVerSize(p, 4);
        Assert.Equal(300, p[0].nSize);
        Assert.Equal(50, p[3].nSize);

        int id;
        p[0].nSelSt[0] = 2;
        p[1].nSelSt[0] = 1;
        p[2].nSelSt[0] = 1;
        p[0].nDataState = 1;
        p[1].nDataState = 1;
        p[2].nDataState = 2;
        // GetOperateID returns 1 and index 2, the ticked city whose nDataState is 2. After the
        // ChangeCheck calls, the province's tick drops to 1 and then 0, and no entry is found (0,
        // id -1).
        Assert.Equal(1, Module1.GetOperateID(p, 4, 0, &id));
        Assert.Equal(2, id);
        Module1.ChangeCheck(p, 4, 0, 2);
        Assert.Equal(1, p[0].nSelSt[0]);
        Assert.Equal(0, Module1.GetOperateID(p, 4, 0, &id));
        Assert.Equal(-1, id);
        Module1.ChangeCheck(p, 4, 0, 1);
        Assert.Equal(0, p[0].nSelSt[0]);
        Marshal.FreeHGlobal((IntPtr)p);
    }

    [Fact]
    public void TheServersListCountsItemsAndTheirCitiesOnly()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<info><version>1</version><item name='a'><city name='b'/><city name='c'/><note/></item><item name='d'/></info>");
        // Counts the two items and the two cities of the first item. The version and note nodes
        // are left out, which gives 4.
        Assert.Equal(4, CWebGlobal.GetCityCnt(doc.DocumentElement.ChildNodes));
    }

    [Fact]
    public void WeatherTextsGiveTheRangeAndOneIconPerState()
    {
        // The degrees are taken from the low and high texts and joined as low-high. A text without
        // a number gives null.
        Assert.Equal("-2℃-8℃", CWebGlobal.GetTemperat("低温 -2°C", "高温 8°C"));
        Assert.Null(CWebGlobal.GetTemperat("低温°C", "高温 8°C"));

        // Points the icon lookup at the weather folder copied next to the tests. The text splits
        // at 转 into two states, and in 小雨到中雨 the later state gives the icon. A state without an
        // icon makes the whole result null.
        CWebGlobal.SetWinfo(AppDomain.CurrentDomain.BaseDirectory + "\\weather");
        string[] pngs = CWebGlobal.GetWinfoPng("小雨到中雨转晴");
        Assert.EndsWith("zhongyu.png", pngs[0]);
        Assert.EndsWith("qing.png", pngs[1]);
        Assert.Null(CWebGlobal.GetWinfoPng("晴转冰雹"));
    }

    [Fact]
    public void AnEntrysUrlIsResolvedAgainstTheMapDataServer()
    {
        // The struct is allocated uninitialised and freed in finally, where the global MapData URL
        // is also restored.
        CGDLoad* load = (CGDLoad*)Marshal.AllocHGlobal(sizeof(CGDLoad));
        string old = CWebGlobal.g_stWebUrl.MapData;
        try
        {
            CWebGlobal.g_stWebUrl.MapData = "http://127.0.0.1:8090/api/mapdata";
            char* loc = stackalloc char[520];
            fixed (char* url = "/data/guangzhou.dat", relative = "guangzhou.dat", empty = "")
            {
                // A path starting with / keeps only the server's scheme and host. A bare name
                // replaces the last segment, so /api/mapdata plus guangzhou.dat gives
                // /api/guangzhou.dat. An empty name returns 0. 520 is the buffer length in chars.
                Assert.Equal(1, Module1.CGDLoadGetWebLocation(load, url, loc, 520));
                Assert.Equal("http://127.0.0.1:8090/data/guangzhou.dat", new string(loc));
                Assert.Equal(1, Module1.CGDLoadGetWebLocation(load, relative, loc, 520));
                Assert.Equal("http://127.0.0.1:8090/api/guangzhou.dat", new string(loc));
                Assert.Equal(0, Module1.CGDLoadGetWebLocation(load, empty, loc, 520));
            }
        }
        finally
        {
            CWebGlobal.g_stWebUrl.MapData = old;
            Marshal.FreeHGlobal((IntPtr)load);
        }
    }

    [Fact]
    public void TheLogGetsATimedLine()
    {
        CLogEx.LogString("日志测试 42");
        string[] lines = File.ReadAllLines(App.AppPath + "/NaviLoader.log");
        string last = lines[lines.Length - 1];
        // Only the last line is checked: the time as yyyy-MM-dd HH:mm:ss, one space, then the
        // text.
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d 日志测试 42$", last);
    }
}
