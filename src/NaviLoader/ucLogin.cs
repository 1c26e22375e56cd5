/*
 * A small sign-in panel that switches between a name/password form and a signed-in greeting with a
 * sign-out button. On load it fills in the name saved in the settings file and shows the form.
 * Signing in checks the fields, disables input and sends the request on a worker thread. That
 * thread hands control back to the UI thread, which restores input and then shows the returned
 * error or switches to the signed-in view. The name, password and reply pass between the two
 * threads through member fields, and only one request thread runs at a time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;


namespace NaviLoader
{
    public partial class ucLogin : UserControl
    {
        private System.Windows.Forms.Label lbl_username;
        private System.Windows.Forms.Label lbl_pwd;
        private System.Windows.Forms.TextBox txt_username;
        private System.Windows.Forms.TextBox txt_pwd;
        private System.Windows.Forms.Label btn_regist;
        private System.Windows.Forms.Label btn_login;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Worker running SubmitLogin; ClickLogin checks whether it is still alive before starting
        /// another.
        /// </summary>
        Thread m_tLogin;
        string m_strOldUserName, m_strUserName, m_strPwd, m_strLoginBack;

        public ucLogin()
            : base()
        {          
            InitializeComponent();
            this.DoubleBuffered = true;
            // Reuses the hover-out handler so the button gets its resting background image before
            // any mouse event.
            ucLogin_MouseLeave(btn_login, null);
        }

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.lbl_username = new System.Windows.Forms.Label();
            this.lbl_pwd = new System.Windows.Forms.Label();
            this.txt_username = new System.Windows.Forms.TextBox();
            this.txt_pwd = new System.Windows.Forms.TextBox();
            this.btn_regist = new System.Windows.Forms.Label();
            this.btn_login = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_username
            // 
            this.lbl_username.AutoSize = true;
            this.lbl_username.BackColor = System.Drawing.Color.Transparent;
            this.lbl_username.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_username.Location = new System.Drawing.Point(4, 9);
            this.lbl_username.Name = "lbl_username";
            this.lbl_username.Size = new System.Drawing.Size(49, 14);
            this.lbl_username.TabIndex = 4;
            this.lbl_username.Text = "用户名";
            // 
            // lbl_pwd
            // 
            this.lbl_pwd.AutoSize = true;
            this.lbl_pwd.BackColor = System.Drawing.Color.Transparent;
            this.lbl_pwd.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_pwd.Location = new System.Drawing.Point(4, 37);
            this.lbl_pwd.Name = "lbl_pwd";
            this.lbl_pwd.Size = new System.Drawing.Size(49, 14);
            this.lbl_pwd.TabIndex = 5;
            this.lbl_pwd.Text = "密\u3000码";
            // 
            // txt_username
            // 
            this.txt_username.BackColor = System.Drawing.Color.White;
            this.txt_username.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_username.Location = new System.Drawing.Point(59, 3);
            this.txt_username.MaxLength = 25;
            this.txt_username.Name = "txt_username";
            this.txt_username.Size = new System.Drawing.Size(180, 23);
            this.txt_username.TabIndex = 0;
            this.txt_username.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ucLogin_KeyDown);
            // 
            // txt_pwd
            // 
            this.txt_pwd.BackColor = System.Drawing.Color.White;
            this.txt_pwd.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_pwd.Location = new System.Drawing.Point(59, 32);
            this.txt_pwd.MaxLength = 25;
            this.txt_pwd.Name = "txt_pwd";
            this.txt_pwd.PasswordChar = '*';
            this.txt_pwd.ShortcutsEnabled = false;
            this.txt_pwd.Size = new System.Drawing.Size(180, 23);
            this.txt_pwd.TabIndex = 1;
            this.txt_pwd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ucLogin_KeyDown);
            // 
            // btn_regist
            // 
            this.btn_regist.AutoSize = true;
            this.btn_regist.BackColor = System.Drawing.Color.Transparent;
            this.btn_regist.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn_regist.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_regist.ForeColor = System.Drawing.Color.Blue;
            this.btn_regist.Location = new System.Drawing.Point(261, 9);
            this.btn_regist.Name = "btn_regist";
            this.btn_regist.Size = new System.Drawing.Size(35, 14);
            this.btn_regist.TabIndex = 2;
            this.btn_regist.Text = "注册";
            this.btn_regist.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucLogin_MouseClick);
            // 
            // btn_login
            // 
            this.btn_login.BackColor = System.Drawing.Color.Transparent;
            this.btn_login.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_login.Location = new System.Drawing.Point(245, 32);
            this.btn_login.Name = "btn_login";
            this.btn_login.Size = new System.Drawing.Size(63, 25);
            this.btn_login.TabIndex = 3;
            this.btn_login.Text = "登 录";
            this.btn_login.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_login.MouseLeave += new System.EventHandler(this.ucLogin_MouseLeave);
            this.btn_login.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucLogin_MouseClick);
            this.btn_login.MouseEnter += new System.EventHandler(this.ucLogin_MouseEnter);
            // 
            // ucLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_login);
            this.Controls.Add(this.btn_regist);
            this.Controls.Add(this.txt_pwd);
            this.Controls.Add(this.txt_username);
            this.Controls.Add(this.lbl_pwd);
            this.Controls.Add(this.lbl_username);
            this.Name = "ucLogin";
            this.Size = new System.Drawing.Size(320, 60);
            this.Load += new System.EventHandler(this.ucLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void ShowUserName(String username)
        {
            txt_username.Text = username;
            // A name shown this way always starts in the signed-out form, with an empty password
            // box that has focus.
            Logout();
        }

        /// <summary>
        /// The signed-in view after a successful sign-in; the name is kept for the next start and
        /// the weather follows the user's city.
        /// </summary>
        void ShowUserName()
        {
            // 0 selects the signed-in layout.
            SetLogin(0);
            CGDeal.SetIni("User", "Name", m_strUserName);
            CGDeal.StartWeather();
        }

        void ucLogin_Load(object sender, EventArgs e)
        {
            ShowUserName(CGDeal.GetIni("User", "Name"));
        }

        void Logout()
        {
            // Clears the shared CWebGlobal registration record as well as the password box.
            CWebGlobal.g_stRegist = null;
            txt_pwd.Text = null;
            SetLogin(1);
            txt_pwd.Focus();
        }

        /// <summary>
        /// Nonzero shows the sign-in form; 0 hides the inputs and the register link and turns the
        /// button into sign-out, moving it from x=245 to x=145.
        /// </summary>
        private void SetLogin(int bLogin)
        {
            if (bLogin != 0)
            {
                lbl_username.Text = "用户名";
                lbl_pwd.Text = "密　码";
                txt_username.Visible = true;
                txt_pwd.Visible = true;
                btn_regist.Visible = true;
                btn_login.Text = "登 录";
                btn_login.Location = new System.Drawing.Point(245, 32);
            }
            else
            {
                lbl_username.Text = null;
                lbl_pwd.Text = "欢迎使用" + "高德手机管家";
                txt_username.Visible = false;
                txt_pwd.Visible = false;
                btn_regist.Visible = false;
                btn_login.Text = "注 销";
                btn_login.Location = new System.Drawing.Point(145, 32);
            }
        }

        void ucLogin_MouseLeave(object sender, EventArgs e)
        {
            Label lb = null;

            lb = (Label)sender;
            // Image 8 is the resting look; MouseEnter swaps in image 9.
            lb.BackgroundImage = CGDeal.g_imgPic[8];
        }

        void ucLogin_MouseEnter(object sender, EventArgs e)
        {
            Label lb = null;

            lb = (Label)sender;
            lb.BackgroundImage = CGDeal.g_imgPic[9];
        }

        void ucLogin_MouseClick(object sender, MouseEventArgs e)
        {
            bool bLogin = true;

            // The same button signs in or out; which one depends on whether the name box is
            // visible, that is, on the layout SetLogin last chose.
            if (sender.Equals(btn_login))
            {
                if (txt_username.Visible == bLogin)
                {
                    ClickLogin();
                } 
                else
                {
                    Logout();
                }
            }
            else if (sender.Equals(btn_regist))
            {
                CGDeal.g_frmMainWnd.OnFunc_Regist();
            }
        }

        void ucLogin_KeyDown(object sender, KeyEventArgs e)
        {
            Keys k;

            k = e.KeyCode;
            switch (k)
            {
                // Enter in either text box acts like a click on the button; during a running
                // request ClickLogin only shows the busy message.
                case Keys.Enter:
                    ClickLogin();
                    break;
                default:
                    break;
            }
        }

        void ClickLogin()
        {
            // A request that is already running only gets a busy message, so no second thread
            // starts.
            if (m_tLogin != null && m_tLogin.IsAlive)
            {
                CGDeal.ShowMsg("正在登录...", 1);                    
                return;
            }

            m_strUserName = txt_username.Text.Trim();
            if (m_strUserName == null || m_strUserName == "")
            {
                CGDeal.ShowMsg("用户名不能为空！", 1);
                return;
            }
            m_strPwd = txt_pwd.Text.Trim();
            if (m_strPwd == null || m_strPwd == "")
            {
                CGDeal.ShowMsg("密码不能为空！", 1);
                return;
            }

            // Inputs stay disabled until LoginBack enables them again, so the values copied above
            // match what is on screen for the whole request.
            txt_username.Enabled = false;
            txt_pwd.Enabled = false;
            btn_login.Enabled = false;

            m_tLogin = new Thread(new ThreadStart(SubmitLogin));
            m_tLogin.Start();
        }

        void SubmitLogin()
        {
            Regist user = null;

            user = new Regist();
            user.username = m_strUserName;
            user.pwd = m_strPwd;

            // A null reply means success; any other string is the message to show.
            m_strLoginBack = CWebGlobal.SubmitRegist((int)WebKeyMsg.Login, user, null, null);

            // Controls may only be touched on the thread that created them, so the result goes
            // through Invoke, which blocks this worker until LoginBack returns.
            this.Invoke(new System.Windows.Forms.MethodInvoker(LoginBack));
        }

        void LoginBack()
        {
            txt_username.Enabled = true;
            txt_pwd.Enabled = true;
            btn_login.Enabled = true;

            if (m_strLoginBack != null)
            {
                CGDeal.ShowMsg(m_strLoginBack, 1);
                return;
            }
            else
            {
                ShowUserName();
            }
        }

        /// <summary>
        /// Owned components are released only on explicit disposal; the base class is disposed on
        /// both paths, even if releasing the components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }

}
