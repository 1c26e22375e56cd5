/*
 * Shows a picture and a button that finds the phone's drive letter. Clicking the button walks
 * every present drive from A to Z, keeps only the removable ones, and asks the user about each one
 * by its volume label. The first confirmed drive's root is passed, together with the stored
 * device-name pointer, to CGDeal.SetDeviceRoot.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NaviLoader
{
	/// <summary>
	/// Summary description for ucSelcUDisk.
	/// </summary>	
	public partial class ucSelcUDisk : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Kept as the raw pointer and not copied, so the memory it points to must stay valid until
		/// the button is clicked.
		/// </summary>
		unsafe private char * m_pszDeviceName;
		private System.Windows.Forms.PictureBox pic_UMode;
		private System.Windows.Forms.Label btn_SelcUDisk;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ucSelcUDisk()
		{
            bool initialized = false;
			try
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();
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
			this.pic_UMode = new System.Windows.Forms.PictureBox();
			this.btn_SelcUDisk = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pic_UMode)).BeginInit();
			this.SuspendLayout();
			// 
			// pic_UMode
			// 
			this.pic_UMode.Location = new System.Drawing.Point(43, 30);
			this.pic_UMode.Name = "pic_UMode";
			this.pic_UMode.Size = new System.Drawing.Size(481, 305);
			this.pic_UMode.TabIndex = 0;
			this.pic_UMode.TabStop = false;
			// 
			// btn_SelcUDisk
			// 
			this.btn_SelcUDisk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top) )));
			this.btn_SelcUDisk.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.btn_SelcUDisk.Location = new System.Drawing.Point(245, 350);
			this.btn_SelcUDisk.Name = "btn_SelcUDisk";
			this.btn_SelcUDisk.Size = new System.Drawing.Size(76, 25);
			this.btn_SelcUDisk.TabIndex = 3;
			this.btn_SelcUDisk.Text = "设置路径";
			this.btn_SelcUDisk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_SelcUDisk.MouseLeave += new System.EventHandler(this.ucSelcDevice_MouseLeave);
			this.btn_SelcUDisk.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucSelcUDisk_MouseClick);
			this.btn_SelcUDisk.MouseEnter += new System.EventHandler(this.ucSelcDevice_MouseEnter);
			// 
			// ucSelcUDisk
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.btn_SelcUDisk);
			this.Controls.Add(this.pic_UMode);
			this.Name = "ucSelcUDisk";
			this.Size = new System.Drawing.Size(567, 415);
			((System.ComponentModel.ISupportInitialize)(this.pic_UMode)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		unsafe public void SetDeivceName(char * pszDeviceName)
		{
			m_pszDeviceName = pszDeviceName;
		}

		private void FreshSkin()
		{
			pic_UMode.BackgroundImage = CGDeal.g_imgPic[17];
			pic_UMode.BackgroundImageLayout = ImageLayout.Center;
			ucSelcDevice_MouseLeave(btn_SelcUDisk, null);
		}

		private void ucSelcDevice_MouseLeave(System.Object sender, System.EventArgs e)
		{
			Label label=null;
			label = (Label)sender;
			label.BackgroundImage = CGDeal.g_imgPic[10];
		}

		private void ucSelcDevice_MouseEnter(System.Object sender, System.EventArgs e)
		{
			Label label=null;
			label = (Label)sender;
			label.BackgroundImage = CGDeal.g_imgPic[11];
		}

		private void ucSelcUDisk_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(sender.Equals(btn_SelcUDisk))
			{
				SetUDsik();
			}
		}

		/// <summary>
		/// 设置路径: asks for each removable drive whether it is the phone; the first yes becomes
		/// the phone's root.
		/// </summary>
		unsafe private void SetUDsik()
		{
			// Holds a root such as E:\ plus its terminator.
			char* szRoot = stackalloc char[4];
			char* szLabel = stackalloc char[130];
			uint uDrives = Module1.GetLogicalDrives();
			int bFound = 0;

			for (char c = 'A'; c <= 'Z'; c++)
			{
				// Bit 0 of the mask is A, so E tests 1u << 4, which is 0x10.
				if ((uDrives & (1u << (c - 'A'))) == 0)
					continue;
				szRoot[0] = c;
				szRoot[1] = ':';
				szRoot[2] = '\\';
				szRoot[3] = '\0';
				// 2 is the Win32 DRIVE_REMOVABLE type, so fixed and network drives are skipped.
				if (Module1.GetDriveTypeW(szRoot) != 2)
					continue;
				// Set before asking, so the final message can tell "no removable drive" apart from
				// "all drives declined".
				bFound = 1;
				// Cleared on each pass because the buffer is reused; if the volume call fails, the
				// previous drive's label is not shown.
				szLabel[0] = '\0';
				Module1.GetVolumeInformationW(szRoot, szLabel, 130, null, null, null, null, 0);
				// A nonzero answer from ShowMsg ends the search on this drive, and later drives
				// are not asked.
				if (CGDeal.ShowMsg(String.Format("可移动磁盘 {0}({1}:) 是您的手机吗？", new String(szLabel), c), 2) != 0)
				{
					CGDeal.SetDeviceRoot(m_pszDeviceName, szRoot);
					return;
				}
			}
			// Reached when no drive was accepted; for example, with C fixed and E removable but
			// declined, the second message is shown.
			CGDeal.ShowMsg(bFound == 0 ? "没有找到可移动磁盘，请把手机设为U盘模式后再试！" : "没有设置手机所在的盘符！", 1);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				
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
