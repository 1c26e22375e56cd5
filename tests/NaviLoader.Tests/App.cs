using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NaviLoader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One running program for all tests, as CGDeal.Run starts it, on its own UI thread, with its files,
/// the server stand-in and the phone (drive E:) in a temporary folder.
/// </summary>
public sealed class App
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "navitest-" + Guid.NewGuid().ToString("N"));
    public static readonly string AppPath = Root + "/app";
    public static readonly string ServerData = Root + "/server";
    public static readonly string PhonePath = Root + "/phone/NAVIPHONE";
    public static readonly NaviServer.Server Server = new NaviServer.Server(ServerData);
    public static int Port;
    static bool s_bStarted;
    static Exception s_expUi;

    public static frmMainWnd Main => CGDeal.g_frmMainWnd;

    public static void Start()
    {
        if (s_bStarted) return;
        s_bStarted = true;
        string bin = AppDomain.CurrentDomain.BaseDirectory;
        Copy(Path.Combine(bin, "server"), ServerData);
        // Sizes that tell the totals apart, and a large entry to cancel.
        string[] files = { "guangzhou", "shenzhen", "hangzhou", "ningbo", "beijing" };
        for (int i = 0; i < files.Length; i++) File.WriteAllBytes(ServerData + "/mapdata/" + files[i] + ".dat", new byte[(i + 1) * 100 * 1024]);
        File.AppendAllText(ServerData + "/mapdata/catalog.txt", "\nM 上海 310000 13.1.1012.0020 shanghai.dat\n");
        using (FileStream fs = File.Create(ServerData + "/mapdata/shanghai.dat")) fs.SetLength(300L << 20);
        Directory.CreateDirectory(AppPath);
        foreach (string name in new[] { "NaviLoader.ini", "device.ini" }) File.Copy(Path.Combine(bin, name), Path.Combine(AppPath, name));
        Copy(Path.Combine(bin, "skin"), AppPath + "/skin");
        Copy(Path.Combine(bin, "weather"), AppPath + "/weather");
        Directory.CreateDirectory(PhonePath);
        Environment.SetEnvironmentVariable("NAVI_DRIVES", "E=" + PhonePath);
        Port = Server.Start(0);
        string ini = AppPath + "/NaviLoader.ini";
        File.WriteAllText(ini, File.ReadAllText(ini).Replace("127.0.0.1:8090", "127.0.0.1:" + Port));

        // An exception on the UI thread fails the waiting test instead of leaving a dialog open.
        Application.ThreadException += (sender, e) => s_expUi = e.Exception;
        Thread ui = new Thread(() => CGDeal.Run(AppPath));
        ui.IsBackground = true;
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        for (int i = 0; i < 600 && (Main == null || !Main.IsHandleCreated || !Main.Visible); i++) Thread.Sleep(50);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
    }

    public static T Get<T>(Func<T> f) => (T)Main.Invoke(f);

    public static void Do(Action a) => Main.Invoke(a);

    /// <summary>What a user does: it may open a message box, so the test thread doesn't wait.</summary>
    public static void Post(Action a) => Main.BeginInvoke(a);

    public static void WaitFor(Func<bool> cond, string what)
    {
        for (int i = 0; i < 600; i++)
        {
            if (s_expUi != null) throw new Exception("the program failed", s_expUi);
            if (Get(cond)) return;
            Thread.Sleep(50);
        }
        frmMsg msg = Get(() => Application.OpenForms.OfType<frmMsg>().FirstOrDefault(f => f.Visible));
        throw new TimeoutException(what + (msg != null ? ", a message box says " + Get(() => Field<Label>(msg, "lbl_Text").Text) : ""));
    }

    /// <summary>Waits for the message box, answers it (Enter or Escape) and gives its text.</summary>
    public static string Answer(bool bYes = true)
    {
        frmMsg msg = null;
        WaitFor(() => (msg = Application.OpenForms.OfType<frmMsg>().FirstOrDefault(f => f.Visible)) != null, "a message box");
        string text = Get(() => Field<Label>(msg, "lbl_Text").Text.Trim('　'));
        // A key that comes before the box's modal loop runs is lost, so it is pressed until it closes.
        for (int i = 0; i < 30 && Get(() => msg.Visible); i++)
        {
            Post(() =>
            {
                if (msg.Visible) Raise(msg, "OnKeyDown", new KeyEventArgs(bYes ? Keys.Return : Keys.Escape));
            });
            Thread.Sleep(100 * i);
        }
        // Mono destroys the box's handle once its modal loop has ended, so this answer comes after
        // the code that showed it.
        WaitFor(() => !msg.IsHandleCreated, "the message box to close");
        return text;
    }

    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    public static void Raise(Control c, string method, EventArgs e)
    {
        typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
    }

    /// <summary>A left click on the control, at (x, y) in it.</summary>
    public static void Click(Control c, int x = 1, int y = 1)
    {
        Post(() => Raise(c, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)));
    }

    /// <summary>Waits until the page's worker thread (a private field) has ended.</summary>
    public static void Idle(object page, string thread)
    {
        WaitFor(() => Field<Thread>(page, thread) == null || !Field<Thread>(page, thread).IsAlive, thread + " to end");
    }

    /// <summary>Gets a private control of a page, as the test thread may read it.</summary>
    public static T Ctl<T>(object page, string name) => Get(() => Field<T>(page, name));

    public static string Text(object page, string name) => Get(() => Field<Control>(page, name).Text);
}
