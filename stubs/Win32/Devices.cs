// Stand-in for Windows' device broadcast: when a USB disk arrives or goes, Windows sends
// WM_DEVICECHANGE to the top-level windows (wParam DBT_DEVICEARRIVAL or DBT_DEVICEREMOVECOMPLETE,
// lParam a DEV_BROADCAST_VOLUME). Here a drive of NAVI_DRIVES is plugged in while its folder exists:
// a timer, started when Module1 is first used, compares GetLogicalDrives() about once a second (the
// drives there at its start count as already there) and sends the message for each letter that came
// or went to each open form on its UI thread, as SendMessageW does.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal partial class Module1
{
    private static uint plugDrives = GetLogicalDrives();
    private static readonly System.Threading.Timer plugTimer = new System.Threading.Timer(CheckDrives, null, 1000, Timeout.Infinite);

    private static void CheckDrives(object state)
    {
        uint drives = GetLogicalDrives();
        for (int letter = 0; letter < 26; letter++)
        {
            uint unitMask = 1u << letter;
            if (((drives ^ plugDrives) & unitMask) != 0)
            {
                BroadcastVolume((drives & unitMask) != 0 ? 0x8000u : 0x8004u, unitMask);
            }
        }
        plugDrives = drives;
        plugTimer.Change(1000, Timeout.Infinite);
    }

    private static void BroadcastVolume(uint nEvent, uint unitMask)
    {
        // DEV_BROADCAST_VOLUME: size, device type 2 (a volume), reserved, unit mask, flags.
        IntPtr record = Marshal.AllocHGlobal(20);
        Marshal.WriteInt32(record, 0, 20);
        Marshal.WriteInt32(record, 4, 2);
        Marshal.WriteInt32(record, 8, 0);
        Marshal.WriteInt32(record, 12, (int)unitMask);
        Marshal.WriteInt32(record, 16, 0);
        Form[] forms;
        // Mono adds and removes open forms under a lock on this collection.
        lock (Application.OpenForms)
        {
            forms = Application.OpenForms.Cast<Form>().ToArray();
        }
        foreach (Form form in forms.Where(f => f.IsHandleCreated))
        {
            try
            {
                form.Invoke((MethodInvoker)(() =>
                {
                    // As Windows Forms does with an exception in a window procedure.
                    try
                    {
                        DeliverMessage(form, 0x0219, nEvent, record);
                    }
                    catch (Exception e)
                    {
                        Application.OnThreadException(e.InnerException ?? e);
                    }
                }));
            }
            catch (InvalidOperationException)
            {
                // The form closed meanwhile.
            }
        }
        Marshal.FreeHGlobal(record);
    }
}
