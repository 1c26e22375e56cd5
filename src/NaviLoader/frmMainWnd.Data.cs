/*
 * Fills the main window's left-panel phone details and switches its data pages. OnFunc_SetDevice
 * fills or clears the phone labels. OnFunc_ClickDataManage checks for a phone, shows the notice
 * once per run unless the ini marks it known, and creates the ucOprtData page on first use. It
 * then starts the list read if there is no list and asks the page to show its data.
 */
using System;
using System.Windows.Forms;

namespace NaviLoader
{
    public partial class frmMainWnd
    {
        /// <summary>
        /// Remembered so that -1 and -2 reopen the same page.
        /// </summary>
        private int m_nDataPage = 1;        // 数据页面：1-地图更新；2-数据管理
        /// <summary>
        /// Set by nType -2 after the notice has been read. It lasts only for this run, unlike
        /// [Notice] Known in the ini.
        /// </summary>
        private int m_bNoticeRead = 0;      // 1-本次运行已经看过注意事项

        /*-------------------------------
         * 左边的手机信息：null表示没有手机
         */
        public void OnFunc_SetDevice(String strDevice, String strPixel, String strSystem)
        {
            OnFunc_lblDevice.Text = strDevice;
            OnFunc_lblPixel.Text = strDevice != null ? "屏幕：" + strPixel : null;
            OnFunc_lblSystem.Text = strDevice != null ? "平台：" + strSystem : null;
            if (strDevice == null)
            {
                // The data pages belong to the phone that is gone.
                if (m_ucOprtData != null) m_ucOprtData.Hide();
                if (m_ucNotice != null) m_ucNotice.Hide();
            }
        }

        /*-------------------------------
         * 数据页面：1-地图更新；2-数据管理；-1-刷新正在显示的页面；-2-看完注意事项后继续
         */
        public unsafe void OnFunc_ClickDataManage(int nType)
        {
            // -1 refreshes only a data page that is already showing.
            if (nType == -1 && (m_ucOprtData == null || !m_ucOprtData.Visible))
            {
                return;
            }
            if (nType > 0)
            {
                m_nDataPage = nType;
            }
            else if (nType == -2)
            {
                m_bNoticeRead = 1;
            }

            // Without a known model, the message is shown and the drive page opens through
            // OnFunc_GetDeviceRoot with no name.
            if (CGDeal.g_pDevice == null || CGDeal.g_pDevice->szDevice[0] == '\0')
            {
                CGDeal.ShowMsg("请先选择手机型号！", 1);
                OnFunc_GetDeviceRoot(null);
                return;
            }
            // E.g. on the first call with page 1, the notice opens and the page switch waits until
            // the call with nType -2 comes back.
            if (m_bNoticeRead == 0 && CGDeal.GetIni("Notice", "Known") != "1")
            {
                OnFunc_ShowNotice();
                return;
            }

            if (m_ucOprtData == null)
            {
                m_ucOprtData = new ucOprtData();
                m_ucOprtData.Visible = false;
                OnMain_pnlMain.Controls.Add(m_ucOprtData);
            }
            if (m_nDataPage == 1)
            {
                // When OnFunc_ShowCtrl returns 0, the method stops here and no data is shown.
                if (OnFunc_ShowCtrl(OnFunc_lblMapUpdate, "地图更新", m_ucOprtData) == 0) return;
            }
            else if (OnFunc_ShowCtrl(OnFunc_lblDataManage, "数据管理", m_ucOprtData) == 0)
            {
                return;
            }

            // Starts the list read only when there is no list and no read is running. ShowData
            // then shows the wait text.
            if (Module1.g_pstDataInfo == null && CGDeal.g_bCheckData == 0)
            {
                CGDeal.StartCityList();
            }
            // Page 1 maps to 0 (update) and page 2 to 1 (manage).
            m_ucOprtData.ShowData(m_nDataPage - 1);
        }
    }
}
