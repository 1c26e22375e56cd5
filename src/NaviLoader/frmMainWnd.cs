/*
 * Runs the borderless main window: it builds the left function panel, the login and weather
 * controls and the right-hand content area, then switches which user control fills that area. A
 * click on a function label or the device button reaches an OnFunc_* method, which creates its
 * control on first use, adds it hidden to OnMain_pnlMain and calls OnFunc_ShowCtrl to hide the
 * others and size it to the panel. OnFunc_strWarn and m_ucOprtData.IsOperate() are shared gates:
 * either one can block a switch, and a busy operation also blocks closing. Minimise and restore
 * are posted as WM_SYSCOMMAND, so WndProc also shows or hides the tray icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NS_CG;


namespace NaviLoader
{
    public partial class frmMainWnd : Form
    {
        /// <summary>
        /// Created in InitControl and placed on the form itself, not in the content panel.
        /// </summary>
        public ucLogin       m_ucLogin;          //登录控件
        public ucWeather     m_ucWeather;        //获取天气的控件

        /// <summary>
        /// While non-null, OnFunc_ShowCtrl shows this text and refuses every switch.
        /// OnFunc_GetDeviceRoot sets it when it is given a device name, and only OnFunc_UnLockMain
        /// clears it.
        /// </summary>
        private String OnFunc_strWarn = null;


        /// <summary>
        /// These stay null until first requested. Each is then created once, hidden, added to
        /// OnMain_pnlMain and reused on later requests.
        /// </summary>
        public ucAdvice       m_ucAdvice = null;       //意见反馈
        public ucRegist       m_ucRegist  = null;       //注册用户
        public ucSelcDevice   m_ucSelcDevice = null;   //选择设备
        public ucSelcUDisk    m_ucSelcUDisk   = null; //选择U盘
        public ucNotice       m_ucNotice      = null;     //注意事项

        /// <summary>
        /// When set, a non-zero IsOperate() blocks both closing the form and switching panels.
        /// WM_OprtMsg parameters are forwarded to its DealMessage.
        /// </summary>
        public ucOprtData  m_ucOprtData  ; //数据操作控件.

        /*------------------------------
         * 消息常量
         */
        internal static class WM
        {
            public const int WM_SYSCOMMAND   = 0x0112;
            public const int WM_DEVICECHANGE = 0x0219;
            /// <summary>
            /// Custom message ids, each handled by its own case in WndProc.
            /// </summary>
            public const int WM_FrmMainInit  = 3024;
            public const int WM_ShowMsg      = 3025;
            public const int WM_OprtMsg      = 3026;
        }

        private static class SC
        {
            /// <summary>
            /// System command codes carried in the wParam of WM_SYSCOMMAND; OnCase_ShowWindows
            /// posts them.
            /// </summary>
            public const int SC_MINIMIZE = 0xF020;
            public const int SC_RESTORE  = 0xF120;
        }

        private static unsafe class Win32
        {
            public static bool PostMessageW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
            {
                // wParam is narrowed to uint through long and lParam to int, so both values must
                // fit in 32 bits. PostMessage only queues the message, so this returns before the
                // target handles it.
                return Module1.PostMessageW((HWND__*)hWnd, (uint)msg, (uint)(long)wParam, (int)lParam) != 0;
            }

            public static bool FlashWindow(IntPtr hWnd, bool bInvert)
            {
                // The native call takes an integer flag, so the bool becomes 1 or 0; a non-zero
                // native result is reported as true.
                return Module1.FlashWindow((HWND__*)hWnd, bInvert ? 1 : 0) != 0;
            }
        }

        public frmMainWnd()
        {
            // Must run first, because InitControl reads controls that InitializeComponent creates.
            InitializeComponent();
            InitControl();
        }

        /*-------------------------------------------------
         *  只能关闭数据未操作时的控件，有数据操作时不让关闭
         * 
         * 
         *  2010.6.29
         */
        private void frmMainWnd_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_ucOprtData!= null && m_ucOprtData.IsOperate() != 0)
            {
                // The form stays open and the user is told to cancel the operation. With no
                // m_ucOprtData, closing always goes ahead.
                e.Cancel = true;
                CGDeal.ShowMsg("正在操作，请取消操作后在关闭！", 1);
            }
            else
                CGDeal.g_bfrmMainInit = 0;

        }

        private void InitControl()
        {
       
            NotifyEx.Init();
            NotifyEx.SetIcon(CGDeal.g_icoLogo);
            // The tray helper reports events as an integer type, which is cast to NotifyID and
            // routed to OnCase_NotifyEvent.
            NotifyEx.SetEvent(type => OnCase_NotifyEvent((NotifyID)type));
            ToolTipEx.Init();
            this.DoubleBuffered = true;
            // The caption label copies the form's Text, so both show the same title.
            OnCase_lblTile.Text = Text;
            ControlEx.SetDoubleBuffere(OnFunc_pnlMain, true);
            // Paints the panel with the slice of the form background behind it, as
            // frmMainWnd_BkImagePaint does for the login and weather controls.
            OnFunc_pnlMain.Paint += new PaintEventHandler(frmMainWnd_BkImagePaint);
            // With layout None, the background images set later are drawn unscaled from the
            // top-left corner.
            OnFunc_lblChooseDevice.BackgroundImageLayout = ImageLayout.None;
            OnFunc_lblMapUpdate.BackgroundImageLayout = ImageLayout.None;
            OnFunc_lblDataManage.BackgroundImageLayout = ImageLayout.None;
            OnFunc_lblAdvice.BackgroundImageLayout = ImageLayout.None;

            OnFunc_picPhone.Image = CGDeal.g_imgPic[25];

            /*--------------------------------------------
             * 右边控件:进行初始化
             */
            ControlEx.SetDoubleBuffere(OnMain_pnlTile, true);
            OnMain_pnlTile.BackColor = Color.FromArgb(59, 163, 221); 
             //----------------------------------------------登录控件---------------------------
            m_ucLogin = new ucLogin();   //初始化登录框
            m_ucLogin.Location = new Point(250, 42);     //设置其位置
            m_ucLogin.Paint += new PaintEventHandler(frmMainWnd_BkImagePaint);

            ControlEx.AddAt(this,m_ucLogin, 0);

             //----------------------------------------------天气框-------------------------------
            m_ucWeather = new ucWeather();   //初始化天气
            
            m_ucWeather.Location = new Point(570, 42);     //设置其位置
            // The width is fixed at 230 and the height is kept; 570 + 230 = 800, which reaches the
            // right edge of the 800-wide client area.
            Size Size = new Size(230, m_ucWeather.Height);
            m_ucWeather.Size = Size;
            m_ucWeather.Paint += new PaintEventHandler(frmMainWnd_BkImagePaint);

            ControlEx.AddAt(this,m_ucWeather, 0);  //进行添加

            // Runs last, after every control it restyles exists.
            FreshSkin();

        }
        /*-------------------------------------------------------
         *  刷新皮肤
         *  
         *  2010.6.26
         */
        private void FreshSkin()
        {
            this.BackgroundImage = CGDeal.g_imgPic[1];
            // Calling the leave handlers directly loads the resting images for each caption
            // button. Those handlers do not read e, so null is passed.
            OnCase_MouseLeave(OnCase_picMin, null);
            OnCase_MouseLeave(OnCase_picClose, null);
            OnCase_MouseLeave(OnCase_picHelp, null);

            // Only the choose-device label is wired to the OnFunc_Btn* hover handlers.
            OnFunc_BtnMouseLeave(OnFunc_lblChooseDevice, null);
        }

        /*-------------------------------------
         * 刷新窗口的图片：
         * 
         */
        private void frmMainWnd_BkImagePaint(object sender, PaintEventArgs e)
        {

            Control ctrl = null;
            ctrl = (Control)sender;

            // Bounds is in the parent's coordinates. Drawing that source rectangle at (0,0)
            // therefore copies the part of background image 1 that lies behind the control. For
            // OnFunc_pnlMain, with bounds (0,110,205,445), rows 110 to 554 of the image are drawn.
            // This lines up only for controls placed directly on the form, which covers every
            // control hooked to this handler.
            Rectangle Rect = ctrl.Bounds;

            e.Graphics.DrawImage(CGDeal.g_imgPic[1], 0, 0, Rect, GraphicsUnit.Pixel);
        }

        private void ReleaseResources(){
	        // Called only from Dispose(true). It runs CGDeal.AppExit before disposing the designer
	        // container, which stays null unless something assigns it.
	        CGDeal.AppExit();
	        if (components != null) {
		        components.Dispose();
	        }

        }
        /*------------------------------------------
         *  消息循环机制:
         *  
         *  2010.6.22
         */
        protected override unsafe void WndProc(ref Message m)
        {
            int nTmp;
            switch (m.Msg)
            {
                    /*----------------------
                     * 处理托盘
                     * 
                     */
                   case WM.WM_SYSCOMMAND:
                    IntPtr wPar = m.WParam;
                    // Minimise shows the tray icon. Restore hides the icon and repaints the side
                    // panel at once.
                    nTmp = wPar.ToInt32();
                    switch (nTmp)
                    {
                        case SC.SC_MINIMIZE:  //需要最小化
                           
                            NotifyEx.Show();
                            break;
                        case SC.SC_RESTORE:
                            NotifyEx.Hide();
                            OnFunc_pnlMain.Update();
 
                            break;
                    }
                    // The message still goes to the default handling, which does the actual
                    // minimise or restore.
                    base.WndProc(ref m);
                    break;

                    /*-------------------------------
                     * 处理设备更改
                     * 
                     */
                case WM.WM_DEVICECHANGE:
                    IntPtr lPar, wPhrs;
                    lPar = m.LParam;
                    wPhrs = m.WParam;
                    // wParam carries the device event code, cut to int; lParam is the address of
                    // its data and is handed on whole.
                    CGDeal.DeviceChange(wPhrs.ToInt32(), lPar);
                    // Device-change messages are consumed here and not passed on to the base
                    // handling.
                    break;

                    /*------------------------------
                     * 界面初始化完成
                     */
                case WM.WM_FrmMainInit: //界面初始化完成，告诉进程启动工作
                    // The restore and flash happen only while the main form is marked as
                    // initialised. A close that goes ahead sets the flag back to 0, so a late
                    // WM_FrmMainInit then does nothing.
                    if (CGDeal.g_bfrmMainInit == 1)
                    {
                        OnCase_ShowWindows(1);
                        Win32.FlashWindow((IntPtr)CGDeal.g_hMainWnd, true);
                    }
                    break;

                    /*------------------------------
                     * 处理自定义消息
                     */

                case WM.WM_ShowMsg:
                    IntPtr lpar, wpar;
                    wpar = m.WParam;
                    lpar = m.LParam;
                    // Both parameters are narrowed to int and handed to the two-integer overload
                    // of CGDeal.ShowMsg.
                    CGDeal.ShowMsg(wpar.ToInt32(), lpar.ToInt32());
                    break;

                case WM.WM_OprtMsg:
                    IntPtr lParm; 
                    IntPtr wParm;
                    wParm = m.WParam;
                    lParm = m.LParam; 
                    m_ucOprtData.DealMessage((int)wParm, (int)lParm);
                    break;
                default:
                    // Any message without a case gets default handling.
                    base.WndProc(ref m);
                    break;
            }
        }

        /*------------------------
        * 鼠标离开
        */
        private void OnCase_MouseLeave(Object sender, EventArgs e)
        {
            // Any leave first closes the tooltip. Each caption button then returns to its resting
            // image: 2 for minimise, 4 for close and 6 for help; the hover images are the next
            // index up.
            ToolTipEx.Close();
            if (sender.Equals(OnCase_picMin)) 
            {
                OnCase_picMin.Image = CGDeal.g_imgPic[2];
            }
            else if (sender.Equals(OnCase_picClose))
            {
                OnCase_picClose.Image = CGDeal.g_imgPic[4];
            }
            else if (sender.Equals(OnCase_picHelp))
            {
                OnCase_picHelp.Image = CGDeal.g_imgPic[6];
            }
 
        }
        /*
         * 鼠标进入
         */
        private void OnCase_MouseEnter(Object sender, EventArgs e)
        {
            String strTip = null;

            if (sender.Equals(OnCase_picMin))
            {
                OnCase_picMin.Image = CGDeal.g_imgPic[3];
                strTip = "最小化";
            }
            else if (sender.Equals(OnCase_picClose))
            {
                OnCase_picClose.Image = CGDeal.g_imgPic[5];
                strTip = "关闭";
            }
            else if (sender.Equals(OnCase_picHelp))
            {
                OnCase_picHelp.Image = CGDeal.g_imgPic[7];
                strTip = "帮助";
            }
            ToolTipEx.Show((Control)sender,strTip);
        }

        /*-----------------------------------------
         *  拖动窗口
         *  
         */
        private unsafe void OnCase_MouseDown(Object sender, MouseEventArgs e)
        {
            // Wired to both the caption label and the form, so pressing any mouse button on either
            // starts a window move on g_hMainWnd.
            CGDeal.MoveWindows(CGDeal.g_hMainWnd);
        }

        /*-------------------------------
         * 最小化按钮
         * 
         */
        private void OnCase_MouseClick(Object sender, MouseEventArgs e)
        {
            if (sender.Equals(OnCase_picMin))
            {
                // Minimising goes through the posted SC_MINIMIZE instead of setting WindowState,
                // so WndProc also shows the tray icon.
                OnCase_ShowWindows(0);
            }
            else if (sender.Equals(OnCase_picClose))
            {
                // Close raises FormClosing, which can still refuse while data is being processed.
                this.Close();
            }
            else if (sender.Equals(OnCase_picHelp))
            {
                // Mono (6.8) can't shell-execute a URL on Linux; xdg-open hands it to the system's browser.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    System.Diagnostics.Process.Start("xdg-open", "http://club.navihelp.example/android/aq.jsp");
                else
                    System.Diagnostics.Process.Start("http://club.navihelp.example/android/aq.jsp");

                return;
	     
            }
        }

        /*-------------------
         * 通知
         */
        private void OnCase_NotifyEvent(NotifyID type)
        {
            // A left click or Open on the tray icon restores the window. Exit calls Close, so it
            // can also be refused while an operation is busy.
            switch (type)
            {
                case NotifyID.Left:
                case NotifyID.Open:
                     OnCase_ShowWindows(1);
                    break;
                case NotifyID.Exit://点击退出，则退出程序
                    Close();
                    break;
            }
        }

        /*----------------------------------
         * 还原和最小化窗口
         * 
         */
        public unsafe void OnCase_ShowWindows(int bShow)
        {
            // Any non-zero bShow restores and zero minimises. The command is posted to g_hMainWnd
            // and takes effect when the message loop reaches it.
            if (bShow != 0)
                Win32.PostMessageW((IntPtr)CGDeal.g_hMainWnd, WM.WM_SYSCOMMAND, new IntPtr(SC.SC_RESTORE), new IntPtr(0));
            else
               Win32.PostMessageW((IntPtr)CGDeal.g_hMainWnd, WM.WM_SYSCOMMAND, new IntPtr(SC.SC_MINIMIZE), new IntPtr(0));
        }

        /*------------------------
         * 鼠标离开:
         * 
         * 2010.6.26
         */
        private void OnFunc_BtnMouseLeave(Object sender, EventArgs e)
        {
            Label lblBtn = null;
            lblBtn = (Label)sender;
            // The choose-device label rests on image 10 and uses image 11 while hovered.
            lblBtn.BackgroundImage = CGDeal.g_imgPic[10];

        }
        /*------------------------
         * 鼠标进入
         * 
         * 2010.6.26
         */
        private void OnFunc_BtnMouseEnter(Object sender, EventArgs e)
        {
            Label lblBtn = null;
            lblBtn = (Label)sender;
            lblBtn.BackgroundImage = CGDeal.g_imgPic[11];
        }
        /*------------------------
         * 鼠标点击
         * 
         * 2010.6.26
         */
        private unsafe void OnFunc_BtnMouseClick(Object sender, MouseEventArgs e)
        {
            // Passes no device name, so the drive picker opens without locking the main area.
            OnFunc_GetDeviceRoot(null);
        }
        private void OnFunc_FuncMouseClick(Object sender, MouseEventArgs e)
        {
            // Map update and data management share OnFunc_ClickDataManage and are told apart by
            // the argument, 1 or 2.
            if (sender.Equals(OnFunc_lblMapUpdate))
            {
                OnFunc_ClickDataManage(1);
            }
            else if (sender.Equals(OnFunc_lblDataManage))
            {
                OnFunc_ClickDataManage(2);
            }
            else if(sender.Equals(OnFunc_lblAdvice))
            {
                OnFunc_ClickAdvice();
            }
        }

        /*------------------------------
         *  控件的显示
         *  
         *  2010.6.23
         */
        private int OnFunc_ShowCtrl(Label lblBtn, String strTile, Control ctrl)
        {
            // Returns 1 when ctrl is now showing and 0 when the warning lock or a busy operation
            // blocked the switch. Callers test for 0 to skip their follow-up work.
            Image img = null;

            Control ctrlTmp = null;
            Control.ControlCollection cltCollec = null;

            /*------------------------------------
             * 判断警告是否解除
             */
            if (OnFunc_strWarn != null)
            {
                CGDeal.ShowMsg(OnFunc_strWarn, 1);
                return 0;
            }
            /*-----------------------------
             * 判断操作控件
             */
            if (m_ucOprtData != null && m_ucOprtData.IsOperate() != 0)
            {
                return 0;
            }

            /*--------------------------
             * 重置功能按钮的背景
             * 
             *  2010.7.10
             */
            img = CGDeal.g_imgPic[12];
            OnFunc_lblMapUpdate.BackgroundImage = img;
            OnFunc_lblDataManage.BackgroundImage = img;
            OnFunc_lblAdvice.BackgroundImage = img; 

            if (lblBtn != null)
            {
                lblBtn.BackgroundImage = CGDeal.g_imgPic[13];
            }
            OnMain_lblTile.Text = strTile;

            /*--------------------------------
             * 隐藏控件:已经显示的
             */
            cltCollec = OnMain_pnlMain.Controls;
            // Hides every child of the content area except ctrl; a null ctrl hides them all.
            for (int i = cltCollec.Count - 1; i >= 0; i--)
            {
                ctrlTmp = cltCollec[i];
                if (!ctrlTmp.Equals(ctrl))
                {
                    ctrlTmp.Hide();
                }
            }

            /*-------------------------------
             * 显示控件:所有控件设置
             */
            if (ctrl != null)
            {
                // Fills the whole content area, which is 567 by 415 as laid out.
                Point Pt = new Point(0 ,0);
                ctrl.Location = Pt;

                Size Size = OnMain_pnlMain.Size;

                ctrl.Size = Size;

                ctrl.Show();
            }
             
             return 1;
        }

        /*-------------------------------
         * 解除主界面的锁定
         * 
         */
        public void OnFunc_UnLockMain()
        {
            // Lets OnFunc_ShowCtrl switch panels again after OnFunc_GetDeviceRoot has set a
            // warning.
            OnFunc_strWarn = null;
        }

        /*-------------------------
         *  机型选择
         *  
         *  2010.6.23
         */
        public void OnFunc_SelcDevice()
        {

            if (m_ucSelcDevice == null)
            {
                m_ucSelcDevice = new ucSelcDevice();
                // Added hidden, so nothing shows until OnFunc_ShowCtrl has placed and sized it.
                m_ucSelcDevice.Visible = false ;
                OnMain_pnlMain.Controls.Add(m_ucSelcDevice);
            }
            OnFunc_ShowCtrl(null, "选择手机型号", m_ucSelcDevice);
        }
        /*-------------------------------
         * 选择设备盘符
         * 
         * 2010.6.26
         */
        public unsafe void OnFunc_GetDeviceRoot(char* pszDeviceName)
        {
            if (m_ucSelcUDisk == null)
            {
                m_ucSelcUDisk = new ucSelcUDisk();
                m_ucSelcUDisk.Visible = false;
                OnMain_pnlMain.Controls.Add(m_ucSelcUDisk);
            }

            // When blocked, this returns before the lock or the name is set, so a refused call
            // changes nothing.
            if (OnFunc_ShowCtrl(null, "选择盘符", m_ucSelcUDisk) == 0)
            {
                return;
            }

            if (pszDeviceName != null)
            {
                // A supplied name locks the main area with this warning until OnFunc_UnLockMain is
                // called.
                OnFunc_strWarn = "请先选择盘符！";
            }

            // The name, which may be null, goes to the drive picker only after the switch has
            // succeeded.
            m_ucSelcUDisk.SetDeivceName(pszDeviceName);
        }

        /*---------------------------------
         * 注意事项
         * 
         * 
         */
        public void OnFunc_ShowNotice()
        {
            if (m_ucNotice == null)
            {
                m_ucNotice = new ucNotice();
                m_ucNotice.Visible = false;
                OnMain_pnlMain.Controls.Add(m_ucNotice);
            }

            if (OnFunc_ShowCtrl(null, "注意事项", m_ucNotice) == 0)
            {
                return;
            }

            // Runs only when the notice panel actually became visible.
            m_ucNotice.BeginShow();
        }

        /*----------------------------
         * 意见提交
         * 
         */
        public void OnFunc_ClickAdvice()
        {
            if (m_ucAdvice == null)
            {
                m_ucAdvice = new ucAdvice();
                m_ucAdvice.Visible = false;
                OnMain_pnlMain.Controls.Add(m_ucAdvice);
            }

            // Unlike the other OnFunc_* panels, this one highlights its function label.
            OnFunc_ShowCtrl(OnFunc_lblAdvice, "意见反馈", m_ucAdvice);
        }

        /*----------------------------
         *  注册：
         *  
         */
        public void OnFunc_Regist()
        {
            if (m_ucRegist == null)
            {
                m_ucRegist = new ucRegist();
                m_ucRegist.Visible = false;
                OnMain_pnlMain.Controls.Add(m_ucRegist);
            }

            OnFunc_ShowCtrl(null, "注册用户信息", m_ucRegist);
        }

        protected override void Dispose(bool b) {
            if(b) {
		        // The finally block makes base.Dispose(true) run even if ReleaseResources throws.
		        // The false path skips ReleaseResources entirely.
		        try {
                    ReleaseResources();
		        } finally { 
			        base.Dispose(true);
		        }
	        } else {
		        base.Dispose(false);
	        }
        }

    }
}
