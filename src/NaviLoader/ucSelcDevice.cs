/*
 * Lets the user pick a phone brand and then a model from lists read through native calls, and
 * stores the model for the current device. Brand labels come from the Brand section. Clicking a
 * brand marks it, records its text and rebuilds the model panel from the section named after that
 * brand. Clicking a model marks it and records it. The confirm button then passes the model to
 * SetGoalPath, saves it and hands the device to CGDeal.SetDevice. m_strBrand and m_strDevice carry
 * the choice between these handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NaviLoader
{
	/// <summary>
	/// Summary description for ucSelcDevice.
	/// </summary>	
	public partial class ucSelcDevice : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel pnl_Brand;
		private System.Windows.Forms.Panel pnl_Device;
		private System.Windows.Forms.Label btn_ok;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Null until a brand is clicked; names the section that models are read from.
		/// </summary>
		private String m_strBrand = null;
		/// <summary>
		/// Null means no model is chosen; cleared whenever the model list is rebuilt.
		/// </summary>
		private String m_strDevice = null;

		public ucSelcDevice()
		{
            bool initialized = false;
			try
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();
				FreshSkin();

				// Brand init already selects the first brand, which fills the model panel; this
				// call clears and rebuilds that same list, or leaves it empty when no brand was
				// read.
				pnl_Brand_Init();
				pnl_Device_Init();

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnl_Brand = new System.Windows.Forms.Panel();
			this.pnl_Device = new System.Windows.Forms.Panel();
			this.btn_ok = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pnl_Brand
			// 
			this.pnl_Brand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnl_Brand.AutoScroll = true;
			this.pnl_Brand.Location = new System.Drawing.Point(23, 24);
			this.pnl_Brand.Name = "pnl_Brand";
			this.pnl_Brand.Size = new System.Drawing.Size(520, 60);
			this.pnl_Brand.TabIndex = 1;
			// 
			// pnl_Device
			// 
			this.pnl_Device.Anchor = ((System.Windows.Forms.AnchorStyles)  ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnl_Device.AutoScroll = true;
			this.pnl_Device.Location = new System.Drawing.Point(23, 88);
			this.pnl_Device.Name = "pnl_Device";
			this.pnl_Device.Size = new System.Drawing.Size(520, 275);
			this.pnl_Device.TabIndex = 0;
			// 
			// btn_ok
			// 
			this.btn_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)) ));
			this.btn_ok.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.btn_ok.Location = new System.Drawing.Point(467, 378);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(76, 25);
			this.btn_ok.TabIndex = 2;
			this.btn_ok.Text = "确 定";
			this.btn_ok.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_ok.MouseLeave += new System.EventHandler(this.ucSelcDevice_MouseLeave);
			this.btn_ok.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucSelcDevice_MouseClick);
			this.btn_ok.MouseEnter += new System.EventHandler(this.ucSelcDevice_MouseEnter);
			// 
			// ucSelcDevice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.pnl_Device);
			this.Controls.Add(this.pnl_Brand);
			this.Name = "ucSelcDevice";
			this.Size = new System.Drawing.Size(567, 415);
			this.ResumeLayout(false);
		}
		#endregion
		

		private void Manual_dispose()
		{
			if (components != null)
				components.Dispose();
		}

		/// <summary>
		/// One label per brand of device.ini; a click lists that brand's models.
		/// </summary>
		unsafe private void pnl_Brand_Init()
		{
			tagDeviceIni stBrand;
			// Pins the string so its characters can be passed as a char pointer to the native
			// reader.
			fixed (char* szSection = "Brand")
			{
				Module1.ReadDeviceIni(&stBrand, szSection);
			}
			for (int i = 0; i < stBrand.nCount; i++)
			{
				// Each name is copied into a managed string before FreeDeviceIni releases the
				// native list.
				Label lbl = NewItem(new String(stBrand.pszItems[i]), i, 100);
				lbl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnl_Brand_MouseClick);
				pnl_Brand.Controls.Add(lbl);
			}
			Module1.FreeDeviceIni(&stBrand);
			// Selects the first brand through the click handler; e is null but is not read.
			if (pnl_Brand.Controls.Count > 0)
				pnl_Brand_MouseClick(pnl_Brand.Controls[0], null);
		}

		/// <summary>
		/// One label per model of the chosen brand; a click chooses the model.
		/// </summary>
		unsafe private void pnl_Device_Init()
		{
			tagDeviceIni stDevice;
			pnl_Device.Controls.Clear();
			// Reset so that a model picked under another brand can't be confirmed.
			m_strDevice = null;
			if (m_strBrand == null)
				return;
			fixed (char* szSection = m_strBrand)
			{
				Module1.ReadDeviceIni(&stDevice, szSection);
			}
			for (int i = 0; i < stDevice.nCount; i++)
			{
				Label lbl = NewItem(new String(stDevice.pszItems[i]), i, 125);
				lbl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnl_Device_MouseClick);
				pnl_Device.Controls.Add(lbl);
			}
			Module1.FreeDeviceIni(&stDevice);
		}

		private Label NewItem(String strText, int nIndex, int nWidth)
		{
			Label lbl = new Label();
			// Items fill rows left to right: width 100 gives 5 columns, so index 7 sits at (200,
			// 30); width 125 gives 4 columns, so index 5 sits at (125, 30).
			int nColumns = 500 / nWidth;
			lbl.Text = strText;
			lbl.TextAlign = ContentAlignment.MiddleCenter;
			lbl.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			lbl.BackColor = Color.White;
			lbl.Cursor = Cursors.Hand;
			// Five pixels narrower than the column step, which leaves a gap between items.
			lbl.Size = new Size(nWidth - 5, 26);
			lbl.Location = new Point(nIndex % nColumns * nWidth, nIndex / nColumns * 30);
			lbl.MouseEnter += new System.EventHandler(this.pnl_Device_MouseEnter);
			lbl.MouseLeave += new System.EventHandler(this.pnl_Device_MouseLeave);
			return lbl;
		}

		private static void Mark(Control.ControlCollection items, Object sender)
		{
			foreach (Control item in items)
				item.BackColor = item.Equals(sender) ? Color.LightBlue : Color.White;
		}

		private void pnl_Brand_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Mark(pnl_Brand.Controls, sender);
			m_strBrand = ((Label)sender).Text;
			pnl_Device_Init();
		}

		private void pnl_Device_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Mark(pnl_Device.Controls, sender);
			m_strDevice = ((Label)sender).Text;
		}

		/// <summary>
		/// 确 定: the chosen model goes to the current phone and is saved on it.
		/// </summary>
		unsafe private void ucSelcDevice_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Stops the confirm step before a model is chosen.
			if (m_strDevice == null)
			{
				CGDeal.ShowMsg("请选择手机型号！", 1);
				return;
			}
			fixed (char* szDevice = m_strDevice)
			{
				// Both extra arguments are the Unconfirmed value of GConfirm converted to int.
				Module1.SetGoalPath(CGDeal.g_pDevice, szDevice, Convert.ToInt32(GConfirm.Unconfirmed), Convert.ToInt32(GConfirm.Unconfirmed));
			}
			// Saved after SetGoalPath, so the stored path holds the new model.
			Module1.SaveGoalPath(CGDeal.g_pDevice);
			CGDeal.SetDevice(CGDeal.g_pDevice);
		}

		private void FreshSkin()
		{
			ucSelcDevice_MouseLeave(btn_ok, null);
		}

		private void pnl_Device_MouseLeave(System.Object sender, System.EventArgs e)
		{
			Label pnl=null;
			pnl = (Label)sender;
			// Light blue marks the selected item, so hover leaves it unchanged; these handlers
			// serve brand items too.
			if (pnl.BackColor != Color.LightBlue)
				pnl.BackColor = Color.White;
		}

		private void pnl_Device_MouseEnter(System.Object sender, System.EventArgs e)
		{
			Label pnl=null;
			pnl = (Label)sender;
			if (pnl.BackColor != Color.LightBlue)
				pnl.BackColor = Color.LightCyan;
		}

		private void ucSelcDevice_MouseLeave(System.Object sender, System.EventArgs e)
		{
			Label pnl=null;
			pnl = (Label)sender;
			pnl.BackgroundImage = CGDeal.g_imgPic[10];
		}

		private void ucSelcDevice_MouseEnter(System.Object sender, System.EventArgs e)
		{
			Label pnl=null;
			pnl = (Label)sender;
			pnl.BackgroundImage = CGDeal.g_imgPic[11];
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
