using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace NS_CG
{
    /// <summary>
    /// Tray events: the menu items' Tags, and Left for a double-click.
    /// </summary>
    enum NotifyID
    {
        Open = 1,
        Exit = 2,
        Left = 3
    }
}

namespace NaviLoader
{
    enum WebKeyMsg
    {
        Login = 2
    }

    enum GConfirm
    {
        Unconfirmed = 0
    }

    partial class CGDeal
    {
        /// <summary>
        /// Picture indexes in g_imgPic.
        /// </summary>
        public enum GP
        {
            chabg_white = 19,
            chabg_reg = 20
        }

        /// <summary>
        /// SubmitRegist's request kinds.
        /// </summary>
        public enum ACT
        {
            MY_REG = 1
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Run(Application.StartupPath);
        }

        /// <summary>
        /// Starts the program from the folder of its files and runs the main window until it closes.
        /// </summary>
        unsafe static public void Run(String strAppPath)
        {
            if (InitGlobalData(strAppPath) == 0)
            {
                MessageBox.Show("程序已经在运行！", "MapLoader 2.0");
                FreeGlobalData();
                return;
            }
            g_frmMainWnd = new frmMainWnd();
            g_hMainWnd = (HWND__*)g_frmMainWnd.Handle;
            g_bfrmMainInit = 1;
            Module1.PostMessageW(g_hMainWnd, frmMainWnd.WM.WM_FrmMainInit, 0u, 0);
            StartWeather();
            Application.Run(g_frmMainWnd);
        }

        /// <summary>
        /// Sets up everything the windows use. Returns 0 when another copy already runs.
        /// </summary>
        unsafe static public int InitGlobalData(String strAppPath)
        {
            g_strAppPath = strAppPath;
            fixed (char* szName = "NaviLoader_AppMutex")
            {
                Module1.g_hAppMutex = Module1.CreateMutexW(null, 0, szName);
            }
            if (Module1.GetLastError() == 183u)
            {
                return 0;
            }

            Module1.g_pLog = Module1.CLogConstruct((CLog*)Module1.@new((uint)sizeof(CLog)));
            fixed (char* szLog = g_strAppPath + "\\NaviLoader.log")
            {
                Module1.CLogSetPath(Module1.g_pLog, szLog);
            }

            CWebGlobal.g_stWebUrl.Regist = GetIni("WebUrl", "Regist");
            CWebGlobal.g_stWebUrl.Advice = GetIni("WebUrl", "Advice");
            CWebGlobal.g_stWebUrl.Weather = GetIni("WebUrl", "Weather");
            CWebGlobal.g_stWebUrl.MapData = GetIni("WebUrl", "MapData");
            g_stAppStr.strMapData = g_strAppPath + "\\" + GetIni("Path", "MapData");

            g_imgPic = new Image[26];
            for (int i = 0; i < 26; i++)
            {
                g_imgPic[i] = LoadImage(g_strAppPath + "\\skin\\" + i + ".png");
            }
            g_icoLogo = new Icon(new MemoryStream(File.ReadAllBytes(g_strAppPath + "\\skin\\logo.ico")));
            CWebGlobal.SetWinfo(g_strAppPath + "\\weather");
            g_strErrCityList = new StringBuilder();
            CLogEx.LogString("MapLoader 2.0 启动");
            return 1;
        }

        /// <summary>
        /// A picture file as a plain bitmap: read through a stream, since Image.FromFile doesn't take
        /// the program's \ paths under Mono, and copied, since Mono can't draw parts of the decoded
        /// file's own image.
        /// </summary>
        static public Image LoadImage(String strPath)
        {
            using (Image img = Image.FromStream(new MemoryStream(File.ReadAllBytes(strPath))))
            {
                return new Bitmap(img);
            }
        }

        static public void FreeGlobalData()
        {
            FreePic();
            if (g_icoLogo != null)
            {
                g_icoLogo.Dispose();
                g_icoLogo = null;
            }
            FreeDevice();
            Module1.FreeAppMutex();
        }

        /// <summary>
        /// NaviLoader.ini [strSection] strKey, "" when it is missing.
        /// </summary>
        unsafe static public String GetIni(String strSection, String strKey)
        {
            CIni stIni;
            char* szValue = stackalloc char[520];
            fixed (char* szPath = g_strAppPath + "\\NaviLoader.ini", szSection = strSection, szKey = strKey, szDefault = "")
            {
                Module1.CIniSetPath(Module1.CIniConstruct(&stIni), szPath);
                Module1.CIniRead(&stIni, szSection, szKey, szDefault, szValue, 520);
            }
            return new String(szValue);
        }

        unsafe static public void SetIni(String strSection, String strKey, String strValue)
        {
            CIni stIni;
            fixed (char* szPath = g_strAppPath + "\\NaviLoader.ini", szSection = strSection, szKey = strKey, szValue = strValue)
            {
                Module1.CIniSetPath(Module1.CIniConstruct(&stIni), szPath);
                Module1.CIniWrite(&stIni, szSection, szKey, szValue);
            }
        }

        /// <summary>
        /// WM_ShowMsg: wParam is the text's address, lParam the number of buttons.
        /// </summary>
        unsafe static public int ShowMsg(int wParam, int lParam)
        {
            return ShowMsg((char*)wParam, lParam);
        }
    }
}
