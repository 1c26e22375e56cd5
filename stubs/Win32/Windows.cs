// Stand-in for the Windows window functions SendMessageW, PostMessageW, ReleaseCapture and
// FlashWindow, over Windows Forms: the control's WndProc runs on its UI thread, and WM_SYSCOMMAND
// then gets what Windows' default window procedure does (minimize, restore, drag to move).
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

internal partial class Module1
{
    private static readonly MethodInfo controlWndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

    private static unsafe Control ControlOf(HWND__* hWnd)
    {
        return Control.FromHandle(new IntPtr((int)(long)hWnd));
    }

    private static int DeliverMessage(Control ctrl, uint msg, uint wParam, IntPtr lParam)
    {
        // wParam widens as a 32-bit process's would, so (int)m.WParam gives back the value sent.
        object[] args = { Message.Create(ctrl.Handle, (int)msg, (IntPtr)(int)wParam, lParam) };
        controlWndProc.Invoke(ctrl, args);
        int result = (int)(long)((Message)args[0]).Result;
        Form form = ctrl as Form ?? ctrl.FindForm();
        if (msg == 0x0112 && form != null)
        {
            switch (wParam & 0xFFF0)
            {
                case 0xF020:
                    form.WindowState = FormWindowState.Minimized;
                    break;
                case 0xF120:
                    form.WindowState = FormWindowState.Normal;
                    form.Activate();
                    break;
                case 0xF010:
                    Point cursorStart = Cursor.Position;
                    Point formStart = form.Location;
                    while ((Control.MouseButtons & MouseButtons.Left) != 0)
                    {
                        Point cursor = Cursor.Position;
                        form.Location = new Point(formStart.X + cursor.X - cursorStart.X, formStart.Y + cursor.Y - cursorStart.Y);
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    break;
            }
        }
        return result;
    }

    public static unsafe partial int SendMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        Control ctrl = ControlOf(hWnd);
        if (ctrl == null)
        {
            return 0;
        }
        Func<int> send = () => DeliverMessage(ctrl, Msg, wParam, (IntPtr)lParam);
        return ctrl.InvokeRequired ? (int)ctrl.Invoke(send) : send();
    }

    public static unsafe partial int PostMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam)
    {
        Control ctrl = ControlOf(hWnd);
        if (ctrl == null)
        {
            return 0;
        }
        ctrl.BeginInvoke((Func<int>)(() => DeliverMessage(ctrl, msg, wParam, (IntPtr)lParam)));
        return 1;
    }

    private static Control CaptureOwner(Control.ControlCollection controls)
    {
        foreach (Control ctrl in controls)
        {
            Control found = ctrl.Capture ? ctrl : CaptureOwner(ctrl.Controls);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static partial int ReleaseCapture()
    {
        foreach (Form form in Application.OpenForms)
        {
            Control owner = form.Capture ? form : CaptureOwner(form.Controls);
            if (owner != null)
            {
                owner.Capture = false;
            }
        }
        return 1;
    }

    public static unsafe partial int FlashWindow(HWND__* hWnd, int invert)
    {
        Control ctrl = ControlOf(hWnd);
        Form form = ctrl as Form ?? ctrl?.FindForm();
        if (form != null)
        {
            // Asynchronous when called off the UI thread, so a waiting UI thread can't deadlock it.
            if (form.InvokeRequired)
            {
                form.BeginInvoke((MethodInvoker)form.Activate);
            }
            else
            {
                form.Activate();
            }
        }
        return 1;
    }
}
