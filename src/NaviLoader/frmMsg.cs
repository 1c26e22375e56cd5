/*
 * A borderless modal message box that returns whether the user confirmed. ShowMsg sets the text,
 * lays out one or two buttons and blocks in ShowDialog. Enter or the confirm label gives 1, while
 * Escape or the cancel label closes with 0. Backgrounds and button states come from
 * CGDeal.g_imgPic entries 14 to 16, so that table must be loaded before construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NaviLoader
{
    public partial class frmMsg : Form
    {
        /// <summary>
        /// Set to 1 by a confirm and reset to 0 at the start of each ShowMsg.
        /// </summary>
        int bClickYes;
        public frmMsg()
        {
            // When the tray icon is not showing, the main window is asked to show itself with
            // OnCase_ShowWindows(1) before the box appears.
            if (!NotifyEx.IsShow())
            {
                CGDeal.g_frmMainWnd.OnCase_ShowWindows(1);
            }

            InitializeComponent();
            FreshSkin();
        }

        public void FreshSkin()
        {
            this.BackgroundImage = CGDeal.g_imgPic[14];

            MsgBtn_MouseLeave(btn_Yes, null);
            MsgBtn_MouseLeave(btn_No, null);
        }

        public int ShowMsg(String str, int nNum)
        {
            int ret;
            bClickYes = 0;
            // Two full-width spaces indent the first line of text.
            lbl_Text.Text = "　　" + str;
            // nNum 1 centres the confirm button alone at x 113. Any other value shows both buttons
            // at 33 and 192, matching the designer layout.
            if (nNum == 1)
            {
                btn_Yes.Location = new Point(113, 156);
                btn_Yes.Visible = true;
                btn_No.Visible = false;
            }
            else
            {
                btn_Yes.Location = new Point(33, 156);
                btn_Yes.Visible = true;
                btn_No.Location = new Point(192, 156);
                btn_No.Visible = true;
            }
            // ShowDialog blocks until a handler calls Close, so bClickYes is read only after the
            // choice is made.
            ShowDialog();
            ret = bClickYes;
            return ret;
        }


        unsafe private void frmMsg_MouseDown(object sender, MouseEventArgs e)
        {
            IntPtr hwnd = this.Handle;

            CGDeal.MoveWindows((HWND__ *)hwnd.ToPointer());
        }

        private void frmMsg_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    bClickYes = 1;
                    Close();
                    break;

                case Keys.Escape:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// sender must be a Label. Image 15 is the normal look and image 16 the hover look.
        /// </summary>
        private void MsgBtn_MouseLeave(object sender, EventArgs e)
        {
            Label btn = null;
            btn = sender as Label;
            btn.Image = CGDeal.g_imgPic[15];
        }

        private void MsgBtn_MouseEnter(object sender, EventArgs e)
        {
            Label btn = null;
            btn = sender as Label;
            btn.Image = CGDeal.g_imgPic[16];
        }

        private void MsgBtn_MouseClick(object sender, MouseEventArgs e)
        {
            if (sender.Equals(btn_Yes))
            {
                bClickYes = 1;
                Close();
            }
            else if (sender.Equals(btn_No))
            {
                Close();
            }
        }
    }
}
