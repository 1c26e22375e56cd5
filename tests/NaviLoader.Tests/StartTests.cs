/*
 * Runs xUnit checks against the loader's live main window through the App helpers. The constructor
 * calls App.Start before each test. The tests then read controls and private fields by name, post
 * actions to the UI with App.Post, and poll with App.WaitFor until the expected state appears.
 */
using System.Reflection;
using System.Windows.Forms;
using NaviLoader;
using Xunit;

public class StartTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so App.Start runs before each one.
    /// </summary>
    public StartTests()
    {
        App.Start();
    }

    [Fact]
    public void TheMainWindowOpensWithItsTitlePanelsAndBoxes()
    {
        Assert.Equal("MapLoader 2.0", App.Text(App.Main, "OnCase_lblTile"));
        Assert.True(App.Get(() => App.Main.Visible && App.Main.m_ucLogin.Visible && App.Main.m_ucWeather.Visible));
        Assert.True(App.Get(() => App.Main.BackgroundImage != null && App.Field<PictureBox>(App.Main, "OnFunc_picPhone").Image != null));
        Assert.Equal(1, CGDeal.g_bfrmMainInit);
    }

    [Fact]
    public void MinimizeGoesToTheTrayAndTheTraysShowItemRestores()
    {
        App.Click(App.Ctl<Control>(App.Main, "OnCase_picMin"));
        App.WaitFor(() => NotifyEx.IsShow(), "the tray icon");

        // The tray's show item is a private static field, so it is read by reflection, and
        // renaming that field breaks this line.
        ToolStripMenuItem show = (ToolStripMenuItem)typeof(NotifyEx).GetField("s_tsmiShow", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        App.Post(show.PerformClick);
        App.WaitFor(() => !NotifyEx.IsShow() && App.Main.Visible, "the window back");
    }

    [Fact]
    public void TheMessageBoxAnswersYesOnEnterAndNoOnEscape()
    {
        // -1 is neither of the results that the waits below look for: 1 for yes, 0 for no.
        int ret = -1;
        App.Post(() => ret = CGDeal.ShowMsg("要继续吗？", 2));
        Assert.Equal("要继续吗？", App.Answer(true));
        App.WaitFor(() => ret == 1, "yes");

        App.Post(() => ret = CGDeal.ShowMsg("要继续吗？", 2));
        App.Answer(false);
        App.WaitFor(() => ret == 0, "no");
    }
}
