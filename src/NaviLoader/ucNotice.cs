/*
 * Shows a notice page with a fixed list of instructions, a don't-show-again check box and a label
 * used as a button. BeginShow adds the text once and arms ShowNext, which then asks the main
 * window for data management with -1. Clicking the button first stores the check box state in the
 * ini key Known of section Notice, then calls the same main-window method with -2. Hovering the
 * button swaps it between two shared skin images.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NaviLoader
{
	/// <summary>
	/// Summary description for ucNotice.
	/// </summary>	
	public partial class ucNotice : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Zero until BeginShow runs; while it is zero, ShowNext does nothing.
		/// </summary>
		private int m_bClickNext = 0;
		private System.Windows.Forms.CheckBox chk_Iknow;
		private System.Windows.Forms.Label btn_ok;
		private System.Windows.Forms.Label lbl_Text;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ucNotice()
		{
            bool initialized = false;
			try
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();

				chk_Iknow.Visible = true;
				// Replaces the designer text on the button, so the page shows this caption
				// instead.
				btn_ok.Text = "确 定";

				// Must come after InitializeComponent, since it reads btn_ok.
				FreshSkin();

                initialized = true;
			}
            finally
            {
                // In case that the constructor throws an exception before returning, 
                // clean up so that all the resources will be released promptly.
                if (!initialized)
                    base.Dispose(true);
            }
		}

		private void Manual_dispose()
		{
			if (components != null)
				components.Dispose();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btn_ok = new System.Windows.Forms.Label();
			this.chk_Iknow = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btn_ok
			// 
			this.btn_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) ));
			this.btn_ok.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.btn_ok.Location = new System.Drawing.Point(256, 372);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(76, 25);
			this.btn_ok.TabIndex = 3;
			this.btn_ok.Text = "完 成";
			this.btn_ok.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_ok.MouseLeave += new System.EventHandler(this.ucNotice_MouseLeave);
			this.btn_ok.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucNotice_MouseClick);
			this.btn_ok.MouseEnter += new System.EventHandler(this.ucNotice_MouseEnter);
			// 
			// chk_Iknow
			// 
			this.chk_Iknow.AutoSize = true;
			this.chk_Iknow.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.chk_Iknow.Location = new System.Drawing.Point(23, 332);
			this.chk_Iknow.Name = "chk_Iknow";
			this.chk_Iknow.Size = new System.Drawing.Size(236, 18);
			this.chk_Iknow.TabIndex = 4;
			this.chk_Iknow.Text = "好的，我知道了(以后不再显示)。";
			this.chk_Iknow.UseVisualStyleBackColor = true;
			// 
			// ucNotice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.chk_Iknow);
			this.Controls.Add(this.btn_ok);
			this.Name = "ucNotice";
			this.Size = new System.Drawing.Size(567, 415);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Shows the notice text and arms ShowNext.
		/// </summary>
		public void BeginShow()
		{
			// The label is built only on the first call, so repeated calls add no second copy and
			// only re-arm the flag.
			if (lbl_Text == null)
			{
				lbl_Text = new Label();
				lbl_Text.BackColor = Color.Transparent;
				lbl_Text.Font = new Font("SimSun", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(134)));
				lbl_Text.Location = new Point(23, 24);
				lbl_Text.Size = new Size(520, 300);
				lbl_Text.Text = "升级地图数据前，请注意：\n\n" +
					"1. 请用USB数据线连接手机，并把手机设为U盘模式；\n\n" +
					"2. 下载、恢复或删除数据时，请不要拔出手机，也不要关闭本程序；\n\n" +
					"3. 请确认手机存储卡有足够的空间存放地图数据；\n\n" +
					"4. 数据恢复完成后，请重新启动手机上的导航软件。";
				Controls.Add(lbl_Text);
			}
			m_bClickNext = 1;
		}

		/// <summary>
		/// Keeps the 以后不再显示 box in NaviLoader.ini [Notice] Known.
		/// </summary>
		private int IsKnowed()
		{
			// Writes 1 when checked and 0 otherwise, and returns the same value; the click handler
			// ignores the return.
			int bKnow = chk_Iknow.Checked ? 1 : 0;
			CGDeal.SetIni("Notice", "Known", bKnow.ToString());
			return bKnow;
		}

		public void ShowNext()
		{
			if(m_bClickNext != 0)
				CGDeal.g_frmMainWnd.OnFunc_ClickDataManage(-1);
		}

		private void FreshSkin()
		{
			this.BackgroundImageLayout = ImageLayout.None;
			this.BackgroundImage = CGDeal.g_imgPic[18];
			// Calls the leave handler directly to give the button its resting image before any
			// mouse event; the null args are not read.
			ucNotice_MouseLeave(btn_ok, null);
		}

		private void ucNotice_MouseLeave(System.Object sender, System.EventArgs e)
		{
			Label label=null;
			label = (Label)sender;
			label.BackgroundImage = CGDeal.g_imgPic[10];
		}

		private void ucNotice_MouseEnter(System.Object sender, System.EventArgs e)
		{
			Label label=null;
			label = (Label)sender;
			label.BackgroundImage = CGDeal.g_imgPic[11];
		}

		private void ucNotice_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The choice is written to the ini before the main window acts on -2.
			IsKnowed();
			CGDeal.g_frmMainWnd.OnFunc_ClickDataManage(-2);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				
				// Base disposal sits in finally, so it still runs if disposing the container
				// throws.
				try 
				{
					this.Manual_dispose();
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose(disposing);
			}
			
		}
	}
}
