/*
 * Drives sign-in, sign-out, the weather box, registration and feedback through the one running
 * program that App.Start brings up. It sets private controls by reflection and posts clicks, so
 * message boxes can be answered from the test thread. New users are appended straight to the
 * server's users.txt before the program is asked about them. Tests wait for the worker threads
 * (m_tLogin, m_tRegist, m_tAdvice, the weather thread) before the next step, so a click doesn't
 * race a job still running. Several tests change shared globals such as CWebGlobal.g_stRegist, the
 * weather URL or the ini city, and put them back or sign out themselves.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NaviLoader;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Counts the users made in this run. It gives each new name a distinct suffix and each id an
    /// offset from 900; for example, the third user gets id 903 and a name ending in "_3".
    /// </summary>
    static int s_nUser;

    /// <summary>
    /// xUnit builds a new instance for every test, but App.Start returns at once after the first
    /// call, so all tests share one program.
    /// </summary>
    public AccountTests()
    {
        App.Start();
    }

    ucLogin Login => App.Main.m_ucLogin;

    /// <summary>A user the server knows, in users.txt as the server keeps them.</summary>
    public static string NewUser(string strCity)
    {
        // The tick count modulo 100000 keeps names apart from users left by earlier runs. For
        // example, tick 1234567 and the second user give "user34567_2".
        string name = "user" + Environment.TickCount % 100000 + "_" + ++s_nUser;
        // Writes one tab-separated line: the id, the name, the fixed password secret1, the city
        // code and two empty fields. The trailing newline keeps the next appended user on its own
        // line.
        File.AppendAllText(App.ServerData + "/users.txt", (900 + s_nUser) + "\t" + name + "\tsecret1\t" + strCity + "\t\t\n");
        return name;
    }

    public static void SignIn(string name, string pwd)
    {
        ucLogin login = App.Main.m_ucLogin;
        // The boxes are filled on the UI thread with Invoke. The click is then posted, so SignIn
        // returns before any message box it raises blocks the UI thread.
        App.Do(() =>
        {
            App.Field<TextBox>(login, "txt_username").Text = name;
            App.Field<TextBox>(login, "txt_pwd").Text = pwd;
        });
        App.Click(App.Ctl<Label>(login, "btn_login"));
    }

    /// <summary>Starts the weather as the program does and waits for its answer.</summary>
    static void Weather()
    {
        // A weather thread still running from an earlier start is awaited first, so the result
        // read afterwards comes from the thread started here.
        App.WaitFor(() => CGDeal.g_tWeather == null || !CGDeal.g_tWeather.IsAlive, "the weather before");
        App.Do(CGDeal.StartWeather);
        App.WaitFor(() => !CGDeal.g_tWeather.IsAlive, "the weather");
    }

    [Fact]
    public void SignInChecksTheNameAndPasswordAndSignsOut()
    {
        string name = NewUser("020");
        SignIn("", "secret1");
        // App.Answer returns only after the box has closed, so each failing attempt is finished
        // before the next one is typed.
        Assert.Equal("用户名不能为空！", App.Answer());
        SignIn(name, "");
        Assert.Equal("密码不能为空！", App.Answer());
        SignIn(name, "wrong1");
        Assert.Equal("登录时，用户名或密码错误！", App.Answer());
        // The failed sign-in's worker is awaited, so the correct sign-in below doesn't run
        // alongside it.
        App.Idle(Login, "m_tLogin");

        SignIn(name, "secret1");
        // The button text changing marks the signed-in view. The name is then checked both in the
        // global registration record and in the ini's User/Name key.
        App.WaitFor(() => App.Field<Control>(Login, "btn_login").Text == "注 销", "the signed-in view");
        Assert.Equal(name, CWebGlobal.g_stRegist.username);
        Assert.Equal(name, App.Get(() => CGDeal.GetIni("User", "Name")));
        // The user was made with city code 020, and the weather box is expected to switch to that
        // city once the sign-in completes.
        App.WaitFor(() => App.Field<Label>(App.Main.m_ucWeather, "lbl_City").Text.StartsWith("广州"), "the user's city's weather");

        // The same button now signs out, which brings back the name box and clears g_stRegist.
        App.Click(App.Ctl<Label>(Login, "btn_login"));
        App.WaitFor(() => App.Field<TextBox>(Login, "txt_username").Visible, "the sign-in view");
        Assert.Null(CWebGlobal.g_stRegist);
    }

    [Fact]
    public void TheWeatherBoxShowsTheConfiguredCityOrSaysItIsUnavailable()
    {
        ucWeather weather = App.Main.m_ucWeather;
        App.Do(() => CWebGlobal.g_stRegist = null);
        Weather();
        Assert.Equal("北京  2026-12-14", App.Text(weather, "lbl_City"));
        Assert.Equal("晴转多云 -2℃-8℃", App.Text(weather, "lbl_Temp"));
        Assert.True(App.Get(() => App.Field<PictureBox>(weather, "pic_Winfo1").Image != null && App.Field<PictureBox>(weather, "pic_Winfo2").Image != null));

        // An unknown city code gives the unavailable text instead of a city line.
        App.Do(() => CGDeal.SetIni("Weather", "City", "0999"));
        Weather();
        Assert.Equal("暂时无法获取天气信息", App.Text(weather, "lbl_City"));
        App.Do(() => CGDeal.SetIni("Weather", "City", "010"));

        // A server that answers with a web page, not XML: each reply gives its connection back
        // (two at a time per server), so the third request doesn't wait for one.
        string url = "http://127.0.0.1:" + NaviServer.Server.FreePort() + "/weather";
        // Listens on a free port and answers every request with the same fixed HTML page.
        HttpListener page = new HttpListener();
        page.Prefixes.Add(url + "/");
        page.Start();
        byte[] html = Encoding.ASCII.GetBytes("<html><body>Welcome<br></body></html>");
        // Runs as a background thread so it never keeps the test process alive. page.Close makes
        // GetContext throw HttpListenerException, which ends the loop.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using (HttpListenerResponse rsp = page.GetContext().Response)
                    {
                        rsp.ContentLength64 = html.Length;
                        rsp.OutputStream.Write(html, 0, html.Length);
                    }
                }
            }
            catch (HttpListenerException)
            {
            }
        }) { IsBackground = true }.Start();
        // The weather URL is a shared global, so it is saved and restored in finally even when an
        // assertion fails.
        string strUrl = CWebGlobal.g_stWebUrl.Weather;
        try
        {
            CWebGlobal.g_stWebUrl.Weather = url;
            for (int i = 0; i < 3; i++)
            {
                Weather();
                Assert.Equal("暂时无法获取天气信息", App.Text(weather, "lbl_City"));
            }
        }
        finally
        {
            CWebGlobal.g_stWebUrl.Weather = strUrl;
            page.Close();
        }
    }

    [Fact]
    public void RegistrationChecksItsFormAndRegistersANewUser()
    {
        App.Click(App.Ctl<Label>(Login, "btn_regist"));
        App.WaitFor(() => App.Main.m_ucRegist != null && App.Main.m_ucRegist.Visible, "the registration page");
        ucRegist reg = App.Main.m_ucRegist;
        // type sets a box and raises its Leave handler, which is where the page checks that field
        // and fills its err_ label.
        Action<string, string> type = (box, text) => App.Do(() =>
        {
            TextBox txt = App.Field<TextBox>(reg, box);
            txt.Text = text;
            App.Raise(txt, "OnLeave", EventArgs.Empty);
        });

        type("txt_username", "a b");
        Assert.Equal("用户名不合法", App.Text(reg, "err_username"));
        type("txt_pwd", "123");
        Assert.Equal("密码至少由6位字母、数字和下划线组成", App.Text(reg, "err_pwd"));
        type("txt_city", "12");
        Assert.Equal("电话区号的格式不符合实际情况", App.Text(reg, "err_city"));

        string name = NewUser("010");
        type("txt_username", name);
        type("txt_pwd", "abc123");
        type("txt_pwd2", "abc123");
        type("txt_city", "020");
        // err_code shows the code to type. Appending "1" makes the entry wrong, so the submit is
        // refused.
        type("txt_code", App.Text(reg, "err_code") + "1");
        App.Click(App.Ctl<Label>(reg, "btn_regist"));
        Assert.Equal("请输入验证码！", App.Answer());
        type("txt_code", App.Text(reg, "err_code"));
        App.Click(App.Ctl<Label>(reg, "btn_regist"));
        // The name was just appended to users.txt, so the server refuses it as already taken.
        Assert.Equal("注册时，用户名已经存在！", App.Answer());
        App.Idle(reg, "m_tRegist");

        // Prefixing "new" gives a name the server lacks, while the other fields, already valid,
        // stay as typed.
        name = "new" + name;
        type("txt_username", name);
        App.Click(App.Ctl<Label>(reg, "btn_regist"));
        Assert.Equal("注册成功！", App.Answer());
        // The stored line holds the password and city exactly as typed. On success the login box
        // receives the name and the registration form is cleared.
        Assert.Contains("\t" + name + "\tabc123\t020\t", File.ReadAllText(App.ServerData + "/users.txt"));
        Assert.Equal(name, App.Text(Login, "txt_username"));
        Assert.Equal("", App.Text(reg, "txt_username"));
    }

    [Fact]
    public void FeedbackNeedsTextAndASignInAndIsStored()
    {
        // Clearing g_stRegist signs out without pressing the button, so the second submit reaches
        // the sign-in check.
        App.Do(() => CWebGlobal.g_stRegist = null);
        App.Click(App.Ctl<Label>(App.Main, "OnFunc_lblAdvice"));
        App.WaitFor(() => App.Main.m_ucAdvice != null && App.Main.m_ucAdvice.Visible, "the feedback page");
        ucAdvice advice = App.Main.m_ucAdvice;
        Label submit = App.Ctl<Label>(advice, "btn_submit");

        App.Click(submit);
        Assert.Equal("请输入您的意见或建议！", App.Answer());
        // The GUID makes the text unique, so the Contains check at the end can't match a line left
        // by an earlier run.
        string text = "希望增加更多城市 " + Guid.NewGuid().ToString("N");
        App.Do(() => App.Field<TextBox>(advice, "txt_Advice").Text = text);
        App.Click(submit);
        Assert.Equal("请先登录，再反馈。", App.Answer());
        App.Idle(advice, "m_tAdvice");

        SignIn(NewUser("010"), "secret1");
        App.WaitFor(() => CWebGlobal.g_stRegist != null, "the sign-in");
        // The login worker is awaited before submitting, so the feedback is sent with a finished
        // sign-in.
        App.Idle(Login, "m_tLogin");
        App.Click(submit);
        Assert.Equal("提交成功，谢谢您的反馈！", App.Answer());
        // The stored line is the user id, a fixed category and the text, separated by tabs.
        Assert.Contains(CWebGlobal.g_stRegist.userid + "\t软件相关问题\t" + text, File.ReadAllText(App.ServerData + "/advice.txt"));
        Assert.Equal("", App.Text(advice, "txt_Advice"));
        App.Click(App.Ctl<Label>(Login, "btn_login"));
    }
}
