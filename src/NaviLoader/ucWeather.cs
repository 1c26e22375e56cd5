/*
 * Shows the first day of the shared weather array in a 230×60 box: a city-and-date line, up to two
 * pictures, a condition-and-temperature line and a wind line. ShowWeather picks day 0, gets the
 * picture paths and the temperature text from CWebGlobal, and SetPicture swaps each picture and
 * disposes the one it replaces.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace NaviLoader
{
    /// <summary>
    /// The weather box: the first day of CWebGlobal.g_stWeather, painted over the shared background.
    /// </summary>
    public partial class ucWeather : UserControl
    {
        private Label lbl_City;
        private PictureBox pic_Winfo1;
        private PictureBox pic_Winfo2;
        private Label lbl_Temp;
        private Label lbl_Wind;

        public ucWeather()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
        }

        private void InitializeComponent()
        {
            this.lbl_City = new System.Windows.Forms.Label();
            this.pic_Winfo1 = new System.Windows.Forms.PictureBox();
            this.pic_Winfo2 = new System.Windows.Forms.PictureBox();
            this.lbl_Temp = new System.Windows.Forms.Label();
            this.lbl_Wind = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_City
            // 
            this.lbl_City.BackColor = System.Drawing.Color.Transparent;
            this.lbl_City.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_City.Location = new System.Drawing.Point(4, 4);
            this.lbl_City.Name = "lbl_City";
            this.lbl_City.Size = new System.Drawing.Size(222, 16);
            this.lbl_City.Text = "正在获取天气...";
            // 
            // pic_Winfo1
            // 
            this.pic_Winfo1.BackColor = System.Drawing.Color.Transparent;
            this.pic_Winfo1.Location = new System.Drawing.Point(4, 24);
            this.pic_Winfo1.Name = "pic_Winfo1";
            this.pic_Winfo1.Size = new System.Drawing.Size(32, 32);
            this.pic_Winfo1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // pic_Winfo2
            // 
            this.pic_Winfo2.BackColor = System.Drawing.Color.Transparent;
            this.pic_Winfo2.Location = new System.Drawing.Point(38, 24);
            this.pic_Winfo2.Name = "pic_Winfo2";
            this.pic_Winfo2.Size = new System.Drawing.Size(32, 32);
            this.pic_Winfo2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lbl_Temp
            // 
            this.lbl_Temp.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Temp.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Temp.Location = new System.Drawing.Point(74, 24);
            this.lbl_Temp.Name = "lbl_Temp";
            this.lbl_Temp.Size = new System.Drawing.Size(152, 16);
            // 
            // lbl_Wind
            // 
            this.lbl_Wind.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Wind.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Wind.Location = new System.Drawing.Point(74, 42);
            this.lbl_Wind.Name = "lbl_Wind";
            this.lbl_Wind.Size = new System.Drawing.Size(152, 16);
            // 
            // ucWeather
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_Wind);
            this.Controls.Add(this.lbl_Temp);
            this.Controls.Add(this.pic_Winfo2);
            this.Controls.Add(this.pic_Winfo1);
            this.Controls.Add(this.lbl_City);
            this.Name = "ucWeather";
            this.Size = new System.Drawing.Size(230, 60);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows CWebGlobal.g_stWeather's first day, or says the weather is unavailable.
        /// </summary>
        public void ShowWeather()
        {
            Weather stDay = CWebGlobal.g_stWeather != null && CWebGlobal.g_stWeather.Length > 0 ? CWebGlobal.g_stWeather[0] : null;
            string[] pngs = stDay != null ? CWebGlobal.GetWinfoPng(stDay.winfo) : null;

            SetPicture(pic_Winfo1, pngs != null ? pngs[0] : null);
            // The second picture appears only when GetWinfoPng returns at least two paths;
            // otherwise this box is cleared.
            SetPicture(pic_Winfo2, pngs != null && pngs.Length > 1 ? pngs[1] : null);
            if (stDay == null)
            {
                lbl_City.Text = "暂时无法获取天气信息";
                lbl_Temp.Text = null;
                lbl_Wind.Text = null;
                return;
            }
            lbl_City.Text = stDay.cityname + "  " + stDay.date;
            lbl_Temp.Text = stDay.winfo + " " + CWebGlobal.GetTemperat(stDay.ltemperature, stDay.htemperature);
            lbl_Wind.Text = stDay.wind;
        }

        static void SetPicture(PictureBox pic, string strPng)
        {
            // The old image is disposed only after the new one is set, so the box never holds a
            // disposed image. A null path or a file that does not exist clears the box.
            Image img = pic.Image;
            pic.Image = strPng != null && File.Exists(strPng) ? CGDeal.LoadImage(strPng) : null;
            if (img != null)
            {
                img.Dispose();
            }
        }
    }
}
