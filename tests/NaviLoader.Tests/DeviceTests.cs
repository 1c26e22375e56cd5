/*
 * Covers choosing the phone's drive and model, pulling the phone out and plugging it back in, and
 * the notice shown before the first data page. Each step is a click on a private label of the main
 * window. The phone is the folder App.Start maps to drive E:, and moving that folder away and back
 * is how removal and insertion are made. The first two tests end by waiting for
 * CGDeal.g_bCheckData to return to 0, so the list fetch that follows a drive change doesn't
 * overlap the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NaviLoader;
using Xunit;

public class DeviceTests
{
    public DeviceTests()
    {
        App.Start();
    }

    /// <summary>
    /// Clicks the first child of the panel whose text matches. First throws if no child matches.
    /// </summary>
    static void ClickItem(Panel panel, string text)
    {
        App.Click(App.Get(() => panel.Controls.Cast<Control>().First(c => c.Text == text)));
    }

    [Fact]
    public void SetPathAsksForThePhoneAndTheChosenModelIsShownAndSavedOnIt()
    {
        Directory.CreateDirectory(App.PhonePath);
        // Deleting navidevice.ini leaves no saved model, so the model page has to appear.
        File.Delete(App.PhonePath + "/navidevice.ini");
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblChooseDevice"));
        App.WaitFor(() => App.Main.m_ucSelcUDisk != null && App.Main.m_ucSelcUDisk.Visible, "the drive page");
        Label setPath = App.Ctl<Label>(App.Main.m_ucSelcUDisk, "btn_SelcUDisk");
        App.Click(setPath);
        Assert.Equal("可移动磁盘 NAVIPHONE(E:) 是您的手机吗？", App.Answer(true));
        App.WaitFor(() => App.Main.m_ucSelcDevice != null && App.Main.m_ucSelcDevice.Visible, "the model page");

        ucSelcDevice page = App.Main.m_ucSelcDevice;
        App.Click(App.Ctl<Label>(page, "btn_ok"));
        // OK with no model chosen is refused.
        Assert.Equal("请选择手机型号！", App.Answer());
        ClickItem(App.Ctl<Panel>(page, "pnl_Brand"), "三星");
        ClickItem(App.Ctl<Panel>(page, "pnl_Device"), "三星I9000");
        App.Click(App.Ctl<Label>(page, "btn_ok"));
        App.WaitFor(() => App.Text(App.Main, "OnFunc_lblDevice") == "三星I9000", "the model in the left panel");
        Assert.Equal("屏幕：480*800", App.Text(App.Main, "OnFunc_lblPixel"));
        Assert.Equal("平台：Android", App.Text(App.Main, "OnFunc_lblSystem"));
        // The chosen model is written to the phone's navidevice.ini, which the second half of the
        // test depends on.
        Assert.Contains("Name=三星I9000", File.ReadAllText(App.PhonePath + "/navidevice.ini"));
        App.WaitFor(() => CGDeal.g_bCheckData == 0, "the list");

        // A later start: the drive is asked again and the saved model is found without the model page.
        App.Do(() => App.Main.OnFunc_SetDevice("", "", ""));
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblChooseDevice"));
        App.Click(setPath);
        App.Answer(true);
        App.WaitFor(() => App.Text(App.Main, "OnFunc_lblDevice") == "三星I9000", "the saved model");
        // The model page stays hidden because the model was read from the file.
        Assert.False(App.Get(() => page.Visible));
    }

    [Fact]
    public unsafe void PullingThePhoneOutForgetsItAndPluggingItInLocksTheWindowUntilItsDriveIsSet()
    {
        Phone.Use();
        // Moving the folder away removes drive E:. The program is expected to drop the device and
        // its list and to hide the data page.
        Directory.Move(App.PhonePath, App.PhonePath + ".out");
        App.WaitFor(() => App.Text(App.Main, "OnFunc_lblDevice") == "", "the phone forgotten");
        Assert.True(App.Get(() => CGDeal.g_pDevice == null && Module1.g_pstDataInfo == null));
        Assert.Equal("", App.Text(App.Main, "OnFunc_lblPixel"));
        Assert.False(App.Get(() => App.Main.m_ucOprtData.Visible));
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblChooseDevice"));
        App.WaitFor(() => App.Main.m_ucSelcUDisk != null && App.Main.m_ucSelcUDisk.Visible, "the drive page");
        Label setPath = App.Ctl<Label>(App.Main.m_ucSelcUDisk, "btn_SelcUDisk");
        App.Click(setPath);
        Assert.Equal("没有找到可移动磁盘，请把手机设为U盘模式后再试！", App.Answer());

        Directory.Move(App.PhonePath + ".out", App.PhonePath);
        // OnFunc_strWarn becoming non-null marks that the insertion was seen. Until the drive is
        // set, the window keeps the drive page and refuses other pages.
        App.WaitFor(() => App.Field<string>(App.Main, "OnFunc_strWarn") != null, "the plugged-in phone");
        Assert.True(App.Get(() => App.Main.m_ucSelcUDisk.Visible));
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblAdvice"));
        Assert.Equal("请先选择盘符！", App.Answer());
        App.Click(setPath);
        Assert.Equal("可移动磁盘 NAVIPHONE(E:) 是您的手机吗？", App.Answer(true));
        // This is the model name Phone.Use wrote into navidevice.ini.
        App.WaitFor(() => App.Text(App.Main, "OnFunc_lblDevice") == "摩托XT800", "the phone's model");
        App.WaitFor(() => CGDeal.g_bCheckData == 0, "the list");
    }

    [Fact]
    public void TheNoticeComesBeforeTheFirstDataPageUntilItIsTicked()
    {
        Phone.Use();
        App.Do(() =>
        {
            // Both the ini key and the window's m_bNoticeRead are reset, so the notice shows again
            // before the data page.
            CGDeal.SetIni("Notice", "Known", "0");
            typeof(frmMainWnd).GetField("m_bNoticeRead", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(App.Main, 0);
        });
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblDataManage"));
        App.WaitFor(() => App.Main.m_ucNotice != null && App.Main.m_ucNotice.Visible, "the notice");
        Assert.False(App.Get(() => App.Main.m_ucOprtData.Visible));

        // Ticking the box before OK stores Known=1 in the ini, as the last assertion checks.
        App.Do(() => App.Field<CheckBox>(App.Main.m_ucNotice, "chk_Iknow").Checked = true);
        App.Click(App.Ctl<Label>(App.Main.m_ucNotice, "btn_ok"));
        App.WaitFor(() => App.Main.m_ucOprtData.Visible, "the data manage page");
        Assert.True(App.Get(() => App.Ctl<Label>(App.Main.m_ucOprtData, "btn_Del").Visible));
        Assert.Equal("1", App.Get(() => CGDeal.GetIni("Notice", "Known")));
    }
}
