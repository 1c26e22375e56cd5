/*
 * Registration form: each textbox is checked when it loses focus, and the result is written into
 * the matching err_ label. ClickRegist then reads those label texts as the validation state, with
 * "*" meaning valid for the username and password and an empty text meaning valid for the optional
 * fields. If every check passes, it submits m_stRegist on a worker thread. The worker returns to
 * the UI thread through Invoke, where RegistBack reports the outcome and clears the form on
 * success.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;

namespace NaviLoader
{
    public partial class ucRegist : UserControl
    {
        /// <summary>
        /// Last textbox to gain focus, so a mouse-down elsewhere can re-run its validation.
        /// </summary>
        private TextBox m_txtCur = null;
        /// <summary>
        /// Submission thread; while it is alive, further register clicks are ignored.
        /// </summary>
        private Thread m_tRegist = null;
        /// <summary>
        /// Filled on the UI thread by ClickRegist, read on the worker by SubmitRegist, then read
        /// again in RegistBack for the username.
        /// </summary>
        private Regist m_stRegist;
        /// <summary>
        /// Result of the submission: null is treated as success, any other text is shown to the
        /// user as the reason.
        /// </summary>
        private string m_strRegistBack = null;

        public ucRegist()
        {
            InitializeComponent();

            // Calling the mouse-leave handler directly gives each button its normal background
            // before any mouse event occurs.
            ucRegist_MouseLeave(btn_regist, null);
            btn_motify.Visible = false;
            ucRegist_MouseLeave(btn_motify, null);
            ucRegist_MouseLeave(btn_clean, null);

            CleanTextBox();
        }

        /// <summary>
        /// Besides clearing input, this issues a fresh 5-digit check code into err_code.
        /// ClickRegist requires txt_code to equal that code exactly.
        /// </summary>
        public void CleanTextBox()
        {
            Random ran = null;
            txt_username.Text = null;
            txt_pwd.Text = null;
            txt_pwd2.Text = null;
            txt_city.Text = null;
            txt_mobile.Text = null;
            txt_email.Text = null;
            txt_code.Text = null;

            // "*" is the marker ClickRegist expects for valid required fields, so reset sets it
            // rather than an empty text.
            err_username.Text = "*";
            err_pwd.Text = "*";
            err_pwd2.Text = null;
            err_city.Text = null;
            err_mobile.Text = null;
            err_email.Text = null;

            int iCode;
            long tt = System.DateTime.Now.Millisecond;
            // Seeded from the current millisecond (0–999). Next's upper bound is exclusive, so
            // codes range from 10000 to 99998.
            ran = new Random((int)tt);
            iCode = ran.Next(10000, 99999);
            err_code.Text = iCode.ToString();
        }

        /// <summary>
        /// Empty input is never flagged here; ClickRegist catches missing required fields. The
        /// username and password patterns test the trimmed text.
        /// </summary>
        private void ucRegist_FocusLeave(object sender, EventArgs e)
        {
            string strCheck = null;
            Regex match = null;

            TextBox txtSender = (TextBox)sender;

            // 对不可见控件的操作不予响应，如补全、点击等
            if (!this.Visible) return;

            strCheck = txtSender.Text.Trim();

            // 用户名必须符合"^[\w_]{2,}$"
            if (txtSender.Equals(txt_username))
            {
                // In .NET, \w covers Unicode letters, digits and underscore, so "张三" passes while
                // a single "a" fails the 2-character minimum.
                match = new Regex(@"^[\w_]{2,}$");
                if (strCheck != "" && !match.IsMatch(strCheck))
                    err_username.Text = "用户名不合法";
                else
                    err_username.Text = "*";
            }
            // 密码至少由6位字母、数字或下划线组成
            else if (txtSender.Equals(txt_pwd))
            {
                match = new Regex(@"^[\w_]{6,}$");
                if (strCheck != "" && !match.IsMatch(strCheck))
                    err_pwd.Text = "密码至少由6位字母、数字和下划线组成";
                else
                    err_pwd.Text = "*";
                // Re-checks the confirmation so its message follows a changed password.
                ucRegist_FocusLeave(txt_pwd2, null);
            }
  
            // 确认密码必须与密码相同
            else if (txtSender.Equals(txt_pwd2))
            {
                // && binds tighter than ||, so this clears the message when confirmation is empty
                // while the password itself is invalid, or when the two untrimmed texts match.
                if (txt_pwd2.Text == "" && err_pwd.Text != "*" ||
                    txt_pwd2.Text == txt_pwd.Text)
                {
                    err_pwd2.Text = null;
                }
                else if (txt_pwd2.Text == "")
                {
                    err_pwd2.Text = "请输入确认密码";
                }
                else
                {
                    err_pwd2.Text = "两次输入密码不一样";
                }
            }
            //电话区号要以"0"开头，再加上2到4个数字
            else if (txtSender.Equals(txt_city))
            {
                // "010" and "0755" pass; "01" and "012345" fail.
                match = new Regex(@"^0\d{2,4}$");
                if (strCheck != "" && !match.IsMatch(strCheck))
                    err_city.Text = "电话区号的格式不符合实际情况";
                else
                    err_city.Text = null;

            }
            //手机号码要以"1"开头，再加上10个数字
            else if (txtSender.Equals(txt_mobile))
            {
                // Exactly 11 digits starting with 1.
                match = new Regex(@"^1\d{10}$");

                if (strCheck != "" && !match.IsMatch(strCheck))
                    err_mobile.Text = "手机号码的格式不符合实际情况";
                else
                    err_mobile.Text = null;

            }
            else if (txtSender.Equals(txt_email))
            {
                match = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");

                if (strCheck != "" && !match.IsMatch(strCheck))
                    err_email.Text = "邮件的格式不符合要求";
                else
                    err_email.Text = null;
            }
        }

        private void ucRegist_FocusEnter(object sender, EventArgs e)
        {
            // 记录当前获得焦点的文本框，供ucRegist_MouseDown事件中校验
            m_txtCur = (TextBox)sender;
        }

        /// <summary>
        /// Wired to the control and the three button labels, so clicking them validates the field
        /// being left.
        /// </summary>
        private void ucRegist_MouseDown(object sender, MouseEventArgs e)
        {
            // 点击焦点从文本框转向空白区，强制执行最后的焦点离开
            if (m_txtCur != null)
                ucRegist_FocusLeave(m_txtCur, null);
        }

        private void ucRegist_MouseLeave(object sender, EventArgs e)
        {
            Label labSender = null;
            labSender = (Label)sender;

            // Index into a shared image table selected by enum.
            labSender.BackgroundImage = CGDeal.g_imgPic[(int)CGDeal.GP.chabg_white];
        }

        private void ucRegist_MouseEnter(object sender, EventArgs e)
        {
            Label labSender = null;
            labSender = (Label)sender;

            labSender.BackgroundImage = CGDeal.g_imgPic[(int)CGDeal.GP.chabg_reg];
        }

        private void ucRegist_MouseClick(object sender, MouseEventArgs e)
        {
            if (sender.Equals(btn_regist))
                ClickRegist();
            else if (sender.Equals(btn_motify))
            {
            }
            else if (sender.Equals(btn_clean))
                CleanTextBox();
        }

        /// <summary>
        /// Fields are checked in form order, and only the first failure is reported. Optional
        /// fields pass when their error label is empty; WinForms reads a null Text back as "",
        /// which matches the null written by FocusLeave.
        /// </summary>
        private void ClickRegist()
        {
            string strText = null;

            if (m_tRegist != null && m_tRegist.IsAlive) return;

            m_stRegist = new Regist();

            strText = txt_username.Text.Trim();
            if (strText == "" || err_username.Text != "*")
                CGDeal.ShowMsg("请正确输入用户名！", 1);
            else
            {
                m_stRegist.username = strText;

                strText = txt_pwd.Text.Trim();
                if (strText == "" || err_pwd.Text != "*")
                    CGDeal.ShowMsg("请正确输入密码！", 1);
                else if (txt_pwd2.Text == "" || err_pwd2.Text != "" || txt_pwd2.Text != strText)
                    CGDeal.ShowMsg("请输入确认密码！", 1);
                else
                {
                    m_stRegist.pwd = strText;

                    if (err_city.Text != "")
                        CGDeal.ShowMsg("请正确输入电话区号！", 1);
                    else
                    {
                        m_stRegist.city = txt_city.Text.Trim();

                        if (err_mobile.Text != "")
                            CGDeal.ShowMsg("请正确输入手机号码！", 1);
                        else
                        {
                            m_stRegist.mobile = txt_mobile.Text.Trim();

                            if (err_email.Text != "")
                                CGDeal.ShowMsg("请正确输入邮箱地址！", 1);
                            else
                            {
                                m_stRegist.email = txt_email.Text.Trim();

                                if (txt_code.Text != err_code.Text)
                                    CGDeal.ShowMsg("请输入验证码！", 1);
                                else
                                {
                                    // Disabled until RegistBack re-enables them, which also keeps
                                    // the form unchanged during submission.
                                    btn_regist.Enabled = false;
                                    btn_clean.Enabled = false;

                                    //再开一个线程来提交注册信息查看用户名是否存在
                                    m_tRegist = new Thread(new ThreadStart(SubmitRegist));
                                    m_tRegist.Start();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SubmitRegist()
        {
            // Runs on the worker thread. Invoke blocks it until RegistBack has finished on the UI
            // thread.
            m_strRegistBack = CWebGlobal.SubmitRegist((int)CGDeal.ACT.MY_REG, m_stRegist, null, null);
            // Invoke是.Net为了解决跨线程访问界面控件
            this.Invoke((MethodInvoker)RegistBack);
        }

        private void RegistBack()
        {
            btn_regist.Enabled = true;
            btn_clean.Enabled = true;

            if (m_strRegistBack != null)
            {
                CGDeal.ShowMsg(m_strRegistBack, 1);
                return;
            }
            CGDeal.ShowMsg("注册成功！", 1);
            CleanTextBox();
            // Passes the new username to the login control on the main window.
            CGDeal.g_frmMainWnd.m_ucLogin.ShowUserName(m_stRegist.username);
        }
    }
}
