using System;
using System.IO;
using System.Linq;
using NaviLoader;

/// <summary>
/// The phone on drive E: with the given data (file and version on it), made the current phone with
/// a model, as 设置路径 does; waits for the map update page with the server's list.
/// </summary>
public static class Phone
{
    public static string DataPath => App.PhonePath + "/navi/data";
    public static string PcPath => App.AppPath + "/MapData";

    public static unsafe void Use(params string[] filesAndVersions)
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Directory.CreateDirectory(DataPath);
        string ini = "[Ver]\n";
        for (int i = 0; i < filesAndVersions.Length; i += 2)
        {
            File.WriteAllText(DataPath + "/" + filesAndVersions[i], "old data");
            ini += filesAndVersions[i] + "=" + filesAndVersions[i + 1] + "\n";
        }
        File.WriteAllText(DataPath + "/ver.ini", ini);
        File.WriteAllText(App.PhonePath + "/navidevice.ini", "[Device]\nName=摩托XT800\n");
        App.Do(() => CGDeal.SetIni("Notice", "Known", "1"));
        App.WaitFor(() => CGDeal.g_bCheckData == 0 && (App.Main.m_ucOprtData == null || App.Main.m_ucOprtData.IsOperate() == 0), "the phone to be free");
        App.Post(() =>
        {
            fixed (char* szRoot = "E:\\")
            {
                CGDeal.SetDeviceRoot(null, szRoot);
            }
        });
        App.WaitFor(() => Module1.g_pstDataInfo != null && CGDeal.g_bCheckData == 0 && App.Main.m_ucOprtData.Visible, "the data list");
    }
}
