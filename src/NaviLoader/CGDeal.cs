/*
 * Part of a static class holding application-wide state, such as the app path, main window, image
 * table and logo icon. It also has helpers for shutdown, image release, window dragging, message
 * boxes and device selection. frmMsg reads g_imgPic and g_frmMainWnd, so these must be set before
 * any message box is shown. StartWeather runs GetWeather on its own thread, and EndCityList
 * reports any text gathered in g_strErrCityList.
 */
using System;
using System.Text;
using System.Drawing;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;

namespace NaviLoader
{
    partial class CGDeal
    {
        static public String g_strAppPath;
        static public unsafe HWND__* g_hMainWnd;
        static public frmMainWnd g_frmMainWnd;
        static public int g_bfrmMainInit;

        static public Image[] g_imgPic;
        static public Icon g_icoLogo;
        static public readonly AppStr g_stAppStr = new AppStr();

        static public int g_nDeviceType;

        /// <summary>
        /// The tray icon is hidden and global data freed first, then the message loop and the
        /// process are ended.
        /// </summary>
        static public int AppExit()
        {
            NotifyEx.Hide();
            FreeGlobalData();

            Application.Exit();

            Module1.exit(0);

            return 0;
        }

        /// <summary>
        /// Returns 1 when the table was never created. Otherwise it disposes and nulls each
        /// non-null entry among the first 26 and returns 0, so g_imgPic needs at least 26 slots.
        /// </summary>
        static public int FreePic()
        {
            int ret;
            int x;
            IDisposable imgPic;

            if (g_imgPic == null)
            {
                ret = 1;
                return ret;
            }

            for (x = 0; x < 26; x++)
            {
                if (g_imgPic[x] != null)
                {
                    imgPic = g_imgPic[x] as IDisposable;
                    imgPic.Dispose();
                    g_imgPic[x] = null;
                }
            }

            GC.Collect();
            ret = 0;

            return ret;
        }

        /// <summary>
        /// Releases mouse capture before sending WM_SYSCOMMAND to hWnd. frmMsg calls this from its
        /// MouseDown handler.
        /// </summary>
        unsafe static public void MoveWindows(HWND__* hWnd)
        {
            Module1.ReleaseCapture();
            Module1.SendMessageW(hWnd, frmMainWnd.WM.WM_SYSCOMMAND, 61458u, 0);
        }

        /// <summary>
        /// Each call builds a new frmMsg and returns 1 if the user confirmed, 0 otherwise. nNum 1
        /// shows only the confirm button.
        /// </summary>
        unsafe static public int ShowMsg(String str, int nNum)
        {
            frmMsg pfrmMsg = null;
            int ret;

            pfrmMsg = new frmMsg();
            ret = pfrmMsg.ShowMsg(str, nNum);
            return ret;
        }

        /// <summary>
        /// Copies the null-terminated UTF-16 text into a managed String and forwards it to the
        /// String overload.
        /// </summary>
        unsafe static public int ShowMsg(char* szStr, int nNum)
        {
            int ret;
            String strMsg;
            strMsg = new String(szStr);
            ret = ShowMsg(strMsg, nNum);
            return ret;
        }

        static public void FreeDevice()
        {
            Module1.FreeDataVer();

            Module1.MoveAllUDisk();
        }

        /// <summary>
        /// The disk is looked up by the first character of pszRootPath, with both confirm arguments
        /// set to GConfirm.Unconfirmed. The goal path is then saved and the disk made the current
        /// device.
        /// </summary>
        unsafe static public void SetDeviceRoot(char* pszDeviceName, char* pszRootPath)
        {
            int nConfirm = Convert.ToInt32(GConfirm.Unconfirmed);
            CUDisk* pCUDisk;
            pCUDisk = (CUDisk*)Module1.GetUDisk((char)(*(UInt16*)pszRootPath));
            Module1.SetGoalPath((CDevice*)pCUDisk, pszDeviceName, nConfirm, nConfirm);
            Module1.SaveGoalPath((CDevice*)pCUDisk);
            SetDevice((CDevice*)pCUDisk);
        }

        static public Thread g_tCityList;
        static public Thread g_tWeather;
        /// <summary>
        /// Clears g_bCheckData first. If error text exists, it is shown and
        /// OnFunc_GetDeviceRoot(null) is called. Otherwise a visible data panel is refreshed with
        /// -1. g_strErrCityList must be non-null here.
        /// </summary>
        unsafe static public void EndCityList()
        {
            g_bCheckData = 0;
            if (g_strErrCityList.Length > 0)
            {
                ShowMsg(g_strErrCityList.ToString(), 1);
                g_frmMainWnd.OnFunc_GetDeviceRoot(null);
                return;
            }

            if (g_frmMainWnd.m_ucOprtData != null && g_frmMainWnd.m_ucOprtData.Visible)
            {
                g_frmMainWnd.OnFunc_ClickDataManage(-1);

            }
        }

        /// <summary>
        /// Every call starts a new foreground thread and overwrites g_tWeather.
        /// </summary>
        static public void StartWeather()
        {
            g_tWeather = new Thread(GetWeather);
            g_tWeather.Start();
        }

        static public int g_bCheckData;
        static public StringBuilder g_strErrCityList;
    }
}
