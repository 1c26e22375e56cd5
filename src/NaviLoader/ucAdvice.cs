/*
 * Feedback page. A click trims the text, refuses empty text, disables the button and sends the
 * text on a worker thread. AdviceBack, invoked on the UI thread, re-enables the button, then shows
 * either the returned error or a thank-you and clears the box.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace NaviLoader
{
    /// <summary>
    /// 意见反馈: the text goes to the server through CWebGlobal.SubmitAdvice on a thread.
    /// </summary>
    public partial class ucAdvice : UserControl
    {
        private Label lbl_Advice;
        private TextBox txt_Advice;
        private Label btn_submit;

        /// <summary>
        /// Worker for the current submission. A click while it is alive is ignored.
        /// </summary>
        Thread m_tAdvice;
        /// <summary>
        /// The text that was sent and the reply: null on success, otherwise the message to show.
        /// </summary>
        string m_strAdvice, m_strAdviceBack;

        public ucAdvice()
        {
            InitializeComponent();
            // Puts the normal button picture on at start, as if the mouse had just left.
            ucAdvice_MouseLeave(btn_submit, null);
        }

        private void InitializeComponent()
        {
            this.lbl_Advice = new System.Windows.Forms.Label();
            this.txt_Advice = new System.Windows.Forms.TextBox();
            this.btn_submit = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_Advice
            // 
            this.lbl_Advice.AutoSize = true;
            this.lbl_Advice.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Advice.Location = new System.Drawing.Point(23, 20);
            this.lbl_Advice.Name = "lbl_Advice";
            this.lbl_Advice.Text = "请输入您的意见或建议：";
            // 
            // txt_Advice
            // 
            this.txt_Advice.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_Advice.Location = new System.Drawing.Point(23, 45);
            this.txt_Advice.MaxLength = 500;
            this.txt_Advice.Multiline = true;
            this.txt_Advice.Name = "txt_Advice";
            this.txt_Advice.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_Advice.Size = new System.Drawing.Size(520, 310);
            this.txt_Advice.TabIndex = 0;
            // 
            // btn_submit
            // 
            this.btn_submit.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_submit.Location = new System.Drawing.Point(467, 372);
            this.btn_submit.Name = "btn_submit";
            this.btn_submit.Size = new System.Drawing.Size(76, 25);
            this.btn_submit.TabIndex = 1;
            this.btn_submit.Text = "提 交";
            this.btn_submit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_submit.MouseLeave += new System.EventHandler(this.ucAdvice_MouseLeave);
            this.btn_submit.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucAdvice_MouseClick);
            this.btn_submit.MouseEnter += new System.EventHandler(this.ucAdvice_MouseEnter);
            // 
            // ucAdvice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btn_submit);
            this.Controls.Add(this.txt_Advice);
            this.Controls.Add(this.lbl_Advice);
            this.Name = "ucAdvice";
            this.Size = new System.Drawing.Size(567, 415);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Pictures 10 and 11 are the leave and enter images of the submit label.
        /// </summary>
        void ucAdvice_MouseLeave(object sender, EventArgs e)
        {
            ((Label)sender).BackgroundImage = CGDeal.g_imgPic[10];
        }

        void ucAdvice_MouseEnter(object sender, EventArgs e)
        {
            ((Label)sender).BackgroundImage = CGDeal.g_imgPic[11];
        }

        void ucAdvice_MouseClick(object sender, MouseEventArgs e)
        {
            if (m_tAdvice != null && m_tAdvice.IsAlive)
            {
                return;
            }
            // Read on the UI thread before the thread starts, so the worker never touches the
            // TextBox.
            m_strAdvice = txt_Advice.Text.Trim();
            if (m_strAdvice == "")
            {
                CGDeal.ShowMsg("请输入您的意见或建议！", 1);
                return;
            }
            // Stays disabled until AdviceBack runs.
            btn_submit.Enabled = false;
            m_tAdvice = new Thread(new ThreadStart(SubmitAdvice));
            m_tAdvice.Start();
        }

        /// <summary>
        /// Runs off the UI thread; a null reply means success.
        /// </summary>
        void SubmitAdvice()
        {
            m_strAdviceBack = CWebGlobal.SubmitAdvice(m_strAdvice);
            // Invoke waits until AdviceBack has run on the UI thread.
            this.Invoke(new MethodInvoker(AdviceBack));
        }

        void AdviceBack()
        {
            btn_submit.Enabled = true;
            if (m_strAdviceBack != null)
            {
                CGDeal.ShowMsg(m_strAdviceBack, 1);
                return;
            }
            txt_Advice.Text = null;
            CGDeal.ShowMsg("提交成功，谢谢您的反馈！", 1);
        }
    }
}
