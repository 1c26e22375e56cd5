/*
 * Shares one ToolTip across the app, created inactive by Init. Open and Close toggle it, Show
 * activates it and assigns text to a control, and any call made before Init does nothing.
 */
using System.Windows.Forms;

class ToolTipEx
{
    static ToolTip s_ToolTip;

    static public void Init()
    {
        if (s_ToolTip != null)
        {
            return;
        }
        s_ToolTip = new ToolTip();
        s_ToolTip.Active = false;
        // Tips appear at once, stay 5000 ms, and reappear after 100 ms when the pointer moves
        // between controls.
        s_ToolTip.AutoPopDelay = 5000;
        s_ToolTip.InitialDelay = 0;
        s_ToolTip.ReshowDelay = 100;
        s_ToolTip.ShowAlways = true;
    }

    static public void Open()
    {
        if (s_ToolTip == null)
        {
            return;
        }
        s_ToolTip.Active = true;
    }

    static public void Close()
    {
        if (s_ToolTip == null)
        {
            return;
        }
        s_ToolTip.Active = false;
    }

    static public void Show(Control con, string str)
    {
        if (s_ToolTip == null)
        {
            return;
        }
        s_ToolTip.Active = true;
        s_ToolTip.SetToolTip(con, str);
    }
}
