/*
 * Exercises the map data page against the phone that Phone.Use sets up. It covers the tree's
 * colours and labels per entry state, ticking rows and the total, the refusal when nothing is
 * chosen, download, restore, delete, cancel, and the server going down. Rows are found by walking
 * provinces and their cities on the UI thread. A row is ticked by a mouse click just left of its
 * bounds, where its check picture sits. Between steps the tests wait for Page.IsOperate() to
 * return 0, so no action meets a job still running. The file sizes App.Start writes (100 K times
 * the position, and 300 MB for Shanghai) give the expected totals.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NaviLoader;
using WinControls.ListView;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Newest is the version the server lists and lbl_DataVer shows. Older compares below it, so a
    /// phone entry carrying it is marked as having newer data on the server.
    /// </summary>
    const string Newest = "13.1.1012.0020", Older = "13.1.1010.0017";

    public DataTests()
    {
        App.Start();
    }

    static ucOprtData Page => App.Main.m_ucOprtData;
    /// <summary>
    /// Read through App.Ctl, so the field is fetched on the UI thread.
    /// </summary>
    static TreeListView Tree => App.Ctl<TreeListView>(Page, "tree_DataVer");

    static TreeListNode Node(string name)
    {
        // Expands each province as the search passes it, so its cities are shown. Matching is by
        // prefix because labels carry a state suffix; for example, 广州(服务器有新数据) still matches 广州.
        return App.Get(() =>
        {
            foreach (TreeListNode province in Tree.Nodes)
            {
                province.Expand();
                if (province.Text.StartsWith(name)) return province;
                foreach (TreeListNode city in province.Nodes)
                {
                    if (city.Text.StartsWith(name)) return city;
                }
            }
            return null;
        });
    }

    /// <summary>Ticks a row's box: a click on its picture, left of the item.</summary>
    static void Tick(string name)
    {
        TreeListNode node = Node(name);
        Rectangle rect = App.Get(() => node.Bounds);
        // Clicks 10 pixels left of the node's text, halfway down. For example, bounds (40, 20, 60,
        // 16) give a click at (30, 28).
        App.Click(Tree, rect.X - 10, rect.Y + rect.Height / 2);
        // This empty Invoke is queued after the posted click, so the tick has been handled when
        // Tick returns.
        App.Get(() => 0);
    }

    static void Button(string name)
    {
        App.Click(App.Ctl<Label>(Page, name));
    }

    static void WaitForTheOperation()
    {
        // WaitFor runs the condition on the UI thread, so IsOperate can be called on the page
        // directly.
        App.WaitFor(() => Page.IsOperate() == 0, "the operation to end");
    }

    [Fact]
    public void TheListShowsEachEntrysStateAgainstThePhoneInItsColour()
    {
        // Sets the phone so Guangzhou is older, Hangzhou and Ningbo are newest, and Shenzhen and
        // Beijing are absent, giving each state its colour below.
        Phone.Use("guangzhou.dat", Older, "hangzhou.dat", Newest, "ningbo.dat", Newest);
        Assert.Equal("最新版本号：V" + Newest, App.Text(Page, "lbl_DataVer"));
        Assert.Equal(Color.Red, App.Get(() => Node("广州(服务器有新数据)").ForeColor));
        Assert.Equal(Color.Green, App.Get(() => Node("深圳(手机没有数据)").ForeColor));
        Assert.Equal(Color.Black, App.Get(() => Node("杭州").ForeColor));
        Assert.Equal("杭州", App.Get(() => Node("杭州").Text));
        Assert.Equal(Color.Gray, App.Get(() => Node("宁波").ForeColor));
        Assert.Equal(Color.Green, App.Get(() => Node("北京(手机没有数据)").ForeColor));
        // SubItems[0] is the size. guangzhou.dat was written as 100 × 1024 bytes, which is shown
        // as 100.0 K.
        Assert.Equal("100.0 K", App.Get(() => Node("广州").SubItems[0]));
        // On the first page only Load shows. The data manage page opened below shows Delete and
        // Update instead, and the colours are kept.
        Assert.True(App.Get(() => App.Ctl<Label>(Page, "btn_Load").Visible && !App.Ctl<Label>(Page, "btn_Del").Visible));

        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblDataManage"));
        App.WaitFor(() => App.Ctl<Label>(Page, "btn_Del").Visible && App.Ctl<Label>(Page, "btn_Update").Visible, "the data manage page");
        Assert.Equal(Color.Red, App.Get(() => Node("广州(服务器有新数据)").ForeColor));
        Assert.False(App.Get(() => App.Ctl<Label>(Page, "btn_Load").Visible));
    }

    [Fact]
    public void TickingCitiesProvincesAllAndInvertShowsTheBoxesAndTheTotal()
    {
        Phone.Use("hangzhou.dat", Newest);
        CheckBox all = App.Ctl<CheckBox>(Page, "chk_All");
        Tick("广州");
        // ImageIndex 0 is unticked, 1 ticked and 2 partly ticked. One ticked city makes its
        // province 2 and chk_All indeterminate.
        Assert.Equal(1, App.Get(() => Node("广州").ImageIndex));
        Assert.Equal(2, App.Get(() => Node("广东").ImageIndex));
        Assert.Equal(CheckState.Indeterminate, App.Get(() => all.CheckState));
        Assert.Equal("总计下载大小：100.0 K", App.Text(Page, "lbl_TotalSize"));

        // Ticking a province ticks both of its cities, giving 100 K + 200 K = 300.0 K. Ticking it
        // again clears them, giving 0.0 K.
        Tick("广东");
        Assert.Equal(1, App.Get(() => Node("深圳").ImageIndex));
        Assert.Equal("总计下载大小：300.0 K", App.Text(Page, "lbl_TotalSize"));
        Tick("广东");
        Assert.Equal(0, App.Get(() => Node("广州").ImageIndex));
        Assert.Equal("总计下载大小：0.0 K", App.Text(Page, "lbl_TotalSize"));

        Tick("宁波");
        // After Invert, Ningbo goes to 0 and Hangzhou to 1, leaving Zhejiang half ticked at 2.
        App.Click(App.Ctl<Label>(Page, "chk_Invert"));
        App.Get(() => 0);
        Assert.Equal(0, App.Get(() => Node("宁波").ImageIndex));
        Assert.Equal(1, App.Get(() => Node("杭州").ImageIndex));
        Assert.Equal(2, App.Get(() => Node("浙江").ImageIndex));

        // From indeterminate, a click on chk_All makes it Checked and Zhejiang fully ticked. A
        // second click clears everything, Beijing included.
        App.Click(all);
        App.Get(() => 0);
        Assert.Equal(CheckState.Checked, App.Get(() => all.CheckState));
        Assert.Equal(1, App.Get(() => Node("浙江").ImageIndex));
        App.Click(all);
        App.Get(() => 0);
        Assert.Equal(CheckState.Unchecked, App.Get(() => all.CheckState));
        Assert.Equal(0, App.Get(() => Node("北京").ImageIndex));
    }

    [Fact]
    public void NothingChosenIsRefusedOnEachButton()
    {
        // With an empty phone and nothing ticked, each of the three buttons gives the same
        // refusal.
        Phone.Use();
        Button("btn_Load");
        Assert.Equal("您还未选数据，请选择！", App.Answer());
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblDataManage"));
        App.WaitFor(() => App.Ctl<Label>(Page, "btn_Del").Visible, "the data manage page");
        Button("btn_Update");
        Assert.Equal("您还未选数据，请选择！", App.Answer());
        Button("btn_Del");
        Assert.Equal("您还未选数据，请选择！", App.Answer());
    }

    [Fact]
    public void DownloadBringsTheChosenDataToThePcAndThenOntoThePhone()
    {
        Phone.Use("guangzhou.dat", Older);
        Tick("广州");
        Tick("北京");
        Button("btn_Load");
        // Waiting for the progress text first ensures the job has started. Otherwise IsOperate
        // could already read 0 before the download begins.
        App.WaitFor(() => App.Text(Page, "lbl_Info").StartsWith("正在"), "the progress");
        WaitForTheOperation();

        // Each file is kept on the PC under MapData and also copied to the phone, byte for byte as
        // the server holds it. The phone's ver.ini gets the new version.
        foreach (string file in new[] { "guangzhou.dat", "beijing.dat" })
        {
            Assert.Equal(File.ReadAllBytes(App.ServerData + "/mapdata/" + file), File.ReadAllBytes(Phone.PcPath + "/" + file));
            Assert.Equal(File.ReadAllBytes(App.ServerData + "/mapdata/" + file), File.ReadAllBytes(Phone.DataPath + "/" + file));
            Assert.Contains(file + "=" + Newest, File.ReadAllText(Phone.DataPath + "/ver.ini"));
        }
        Assert.Contains("guangzhou.dat=" + Newest, File.ReadAllText(Phone.PcPath + "/ver.ini"));
        // Afterwards Guangzhou loses its suffix, Beijing turns black and its tick is cleared.
        Assert.Equal("广州", App.Get(() => Node("广州").Text));
        Assert.Equal(Color.Black, App.Get(() => Node("北京").ForeColor));
        Assert.Equal(0, App.Get(() => Node("北京").ImageIndex));
    }

    [Fact]
    public void RestoreCopiesThePcsDataAndDeleteRemovesItFromThePhone()
    {
        // The PC copy of Shenzhen and its version are written before Phone.Use, which deletes only
        // the phone's data folder.
        Directory.CreateDirectory(Phone.PcPath);
        File.WriteAllText(Phone.PcPath + "/shenzhen.dat", "shenzhen " + Newest);
        File.WriteAllText(Phone.PcPath + "/ver.ini", "[Ver]\nshenzhen.dat=" + Newest + "\n");
        Phone.Use();
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblDataManage"));
        App.WaitFor(() => App.Ctl<Label>(Page, "btn_Update").Visible, "the data manage page");

        Tick("深圳");
        Button("btn_Update");
        // The restore may end before the first check runs, so either a running job or the updated
        // label counts as started.
        App.WaitFor(() => Page.IsOperate() != 0 || Node("深圳").Text == "深圳", "the restore");
        WaitForTheOperation();
        Assert.Equal("shenzhen " + Newest, File.ReadAllText(Phone.DataPath + "/shenzhen.dat"));
        Assert.Contains("shenzhen.dat=" + Newest, File.ReadAllText(Phone.DataPath + "/ver.ini"));
        Assert.Equal(Color.Black, App.Get(() => Node("深圳").ForeColor));

        Tick("深圳");
        Button("btn_Del");
        // Answering No leaves the file in place. The second Delete is answered Yes.
        Assert.Equal("确定要删除手机上选中的数据吗？", App.Answer(false));
        Assert.True(File.Exists(Phone.DataPath + "/shenzhen.dat"));
        Button("btn_Del");
        App.Answer(true);
        App.WaitFor(() => Node("深圳").Text == "深圳(手机没有数据)", "the deleted entry");
        WaitForTheOperation();
        Assert.False(File.Exists(Phone.DataPath + "/shenzhen.dat"));
        Assert.DoesNotContain("shenzhen.dat", File.ReadAllText(Phone.DataPath + "/ver.ini"));
    }

    [Fact]
    public unsafe void CancelStopsALargeDownloadAndTheWindowWontCloseWhileItRuns()
    {
        Phone.Use();
        Tick("上海");
        Button("btn_Load");
        // A percent other than 0.0% shows that bytes have arrived.
        App.WaitFor(() => App.Text(Page, "lbl_Info") == "正在下载：上海" && App.Text(Page, "lbl_Percent") != "0.0%", "the download under way");

        // Close is posted, so the message box it raises can be answered from this thread while the
        // job keeps running.
        App.Post(App.Main.Close);
        Assert.Equal("正在操作，请取消操作后在关闭！", App.Answer());
        Assert.NotEqual(0, App.Get(() => Page.IsOperate()));

        // Cancel leaves no Shanghai file on the PC or the phone, and the entry stays marked as
        // missing.
        App.Click(App.Ctl<Label>(Page, "btn_Cancel"));
        WaitForTheOperation();
        Assert.False(File.Exists(Phone.PcPath + "/shanghai.dat"));
        Assert.False(File.Exists(Phone.DataPath + "/shanghai.dat"));
        Assert.Equal("上海(手机没有数据)", App.Get(() => Node("上海").Text));

        // The window stayed open, so the message that it is set up still brings it back.
        App.Click(App.Ctl<Control>(App.Main, "OnCase_picMin"));
        App.WaitFor(() => NotifyEx.IsShow(), "the tray icon");
        // Posts WM_FrmMainInit to the handle CGDeal keeps. The tray icon disappearing shows the
        // window came back.
        App.Do(() => Module1.PostMessageW(CGDeal.g_hMainWnd, frmMainWnd.WM.WM_FrmMainInit, 0u, 0));
        App.WaitFor(() => !NotifyEx.IsShow(), "the window back");
    }

    [Fact]
    public unsafe void WithTheServerDownTheListsErrorShowsAndTheDrivePageReturns()
    {
        Phone.Use();
        // Stopping the server makes the list request fail. The finally block restarts it on the
        // same port for later tests.
        App.Server.Stop();
        try
        {
            // Any list fetch already under way is awaited, so the fetch started below is the one
            // that fails.
            App.WaitFor(() => CGDeal.g_bCheckData == 0, "a list in progress");
            App.Post(() =>
            {
                // Freeing the list first leaves g_pstDataInfo null. The assertion below expects it
                // to stay null after the failed fetch.
                Module1.FreeDataVer();
                App.Main.OnFunc_ClickDataManage(1);
            });
            // Any non-empty error text passes; the program then returns to the drive page.
            Assert.NotEqual("", App.Answer());
            App.WaitFor(() => App.Main.m_ucSelcUDisk != null && App.Main.m_ucSelcUDisk.Visible, "the drive page");
            Assert.True(App.Get(() => Module1.g_pstDataInfo == null));
        }
        finally
        {
            App.Server.Start(App.Port);
        }
    }
}
