/*
 * Wraps one tray icon with a two-item menu and forwards user actions as integer codes to a single
 * callback set through SetEvent. Init builds everything once, leaving the icon hidden. Show, Hide,
 * IsShow and SetIcon do nothing before Init. Each menu item keeps its NotifyID in Tag, and
 * tsmiClick passes that value on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;
using NS_CG;

/// <summary>
/// Receives a NotifyID value cast to int.
/// </summary>
delegate void NotifyEvent(int type);
class NotifyEx
{
    /// <summary>
    /// Null until Init. Every member except SetEvent checks it before use.
    /// </summary>
    static NotifyIcon s_Notify;
    static NotifyEvent s_NotifyEvent;
    static ContextMenuStrip s_cmsNotify;
    static ToolStripMenuItem s_tsmiClose;
    static ToolStripMenuItem s_tsmiShow;

    /// <summary>
    /// Guarded by s_Notify, so repeated calls keep the first icon and menu.
    /// </summary>
    static public void Init()
    {
        if (s_Notify != null)
        {
            return;
        }
        s_tsmiClose = new ToolStripMenuItem();
        s_tsmiClose.Text = "关闭";
        s_tsmiClose.Tag = (int)NotifyID.Exit;
        s_tsmiClose.Click += new EventHandler(tsmiClick);

        s_tsmiShow = new ToolStripMenuItem();
        s_tsmiShow.Text = "显示";
        s_tsmiShow.Tag = (int)NotifyID.Open;
        s_tsmiShow.Click += new EventHandler(tsmiClick);

        s_cmsNotify = new ContextMenuStrip();
        s_cmsNotify.SuspendLayout();
        s_cmsNotify.BackgroundImageLayout = ImageLayout.Zoom;
        s_cmsNotify.Items.AddRange(new ToolStripItem[] { s_tsmiShow, s_tsmiClose });
        s_cmsNotify.ResumeLayout(false);

        s_Notify = new NotifyIcon();
        s_Notify.BalloonTipIcon = ToolTipIcon.Info;
        s_Notify.Text = "高德升级工具";
        s_Notify.BalloonTipTitle = "提示";
        s_Notify.BalloonTipText = "双击显示";
        s_Notify.ContextMenuStrip = s_cmsNotify;
        s_Notify.MouseDoubleClick += new MouseEventHandler(notifyDClick);
        // Created hidden; Show makes it visible.
        s_Notify.Visible = false;
    }

    static public void Show()
    {
        if (s_Notify == null)
        {
            return;
        }
        s_Notify.Visible = true;
        // Shows the balloon with a 2000 ms timeout.
        s_Notify.ShowBalloonTip(2000);
    }

    static public void Hide()
    {
        if (s_Notify == null)
        {
            return;
        }
        s_Notify.Visible = false;
    }

    static public bool IsShow()
    {
        bool ret;
        if (s_Notify == null)
        {
            ret = false;
            return ret;
        }
        ret = s_Notify.Visible;
        return ret;
    }

    static public void SetIcon(Icon icon)
    {
        if (s_Notify == null)
        {
            return;
        }
        s_Notify.Icon = icon;
    }

    /// <summary>
    /// Replaces any earlier callback. Passing null makes both menu clicks and double-clicks do
    /// nothing.
    /// </summary>
    static public void SetEvent(NotifyEvent e)
    {
        s_NotifyEvent = e;
    }

    static private void notifyDClick(object sender, MouseEventArgs e)
    {
        if (s_NotifyEvent == null)
        {
            return;
        }
        // A double-click always reports Left, whatever the menu Tags hold.
        s_NotifyEvent((int)NotifyID.Left);
    }

    static private void tsmiClick(object sender, EventArgs e)
    {
        ToolStripMenuItem  tsmi = null;
        if (s_NotifyEvent == null)
        {
            return;
        }
        // Tag holds the NotifyID stored in Init, converted back to int.
        tsmi = sender as ToolStripMenuItem;
        s_NotifyEvent(Convert.ToInt32(tsmi.Tag));
    }
}
