namespace NaviLoader
{
    partial class frmMainWnd
    {
        private System.Windows.Forms.Label OnCase_lblTile;
        private System.Windows.Forms.PictureBox OnCase_picMin;
        private System.Windows.Forms.PictureBox OnCase_picClose;
        private System.Windows.Forms.PictureBox OnCase_picHelp;
        private System.Windows.Forms.Panel OnFunc_pnlMain;
        private System.Windows.Forms.PictureBox OnFunc_picPhone;
        private System.Windows.Forms.Label OnFunc_lblDevice;
        private System.Windows.Forms.Label OnFunc_lblPixel;
        private System.Windows.Forms.Label OnFunc_lblSystem;
        private System.Windows.Forms.Label OnFunc_lblChooseDevice;
        private System.Windows.Forms.Label OnFunc_lblMapUpdate;
        private System.Windows.Forms.Label OnFunc_lblDataManage;
        private System.Windows.Forms.Label OnFunc_lblAdvice;
        private System.Windows.Forms.Panel OnMain_pnlTile;
        private System.Windows.Forms.Label OnMain_lblTile;
        private System.Windows.Forms.Label OnMain_lblPath;
        private System.Windows.Forms.Control OnMain_pnlMain;
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            this.OnCase_picMin = new System.Windows.Forms.PictureBox();
            this.OnCase_picClose = new System.Windows.Forms.PictureBox();
            this.OnMain_pnlMain = new System.Windows.Forms.Control();
            this.OnMain_pnlTile = new System.Windows.Forms.Panel();
            this.OnMain_lblPath = new System.Windows.Forms.Label();
            this.OnMain_lblTile = new System.Windows.Forms.Label();
            this.OnFunc_picPhone = new System.Windows.Forms.PictureBox();
            this.OnFunc_lblMapUpdate = new System.Windows.Forms.Label();
            this.OnFunc_lblDataManage = new System.Windows.Forms.Label();
            this.OnFunc_lblAdvice = new System.Windows.Forms.Label();
            this.OnFunc_lblChooseDevice = new System.Windows.Forms.Label();
            this.OnFunc_lblDevice = new System.Windows.Forms.Label();
            this.OnFunc_lblPixel = new System.Windows.Forms.Label();
            this.OnFunc_lblSystem = new System.Windows.Forms.Label();
            this.OnFunc_pnlMain = new System.Windows.Forms.Panel();
            this.OnCase_picHelp = new System.Windows.Forms.PictureBox();
            this.OnCase_lblTile = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.OnCase_picMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OnCase_picClose)).BeginInit();
            this.OnMain_pnlTile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OnFunc_picPhone)).BeginInit();
            this.OnFunc_pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OnCase_picHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // OnCase_picMin
            // 
            this.OnCase_picMin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.OnCase_picMin.BackColor = System.Drawing.Color.Transparent;
            this.OnCase_picMin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.OnCase_picMin.Location = new System.Drawing.Point(702, 0);
            this.OnCase_picMin.Margin = new System.Windows.Forms.Padding(0);
            this.OnCase_picMin.Name = "OnCase_picMin";
            this.OnCase_picMin.Size = new System.Drawing.Size(32, 20);
            this.OnCase_picMin.TabIndex = 4;
            this.OnCase_picMin.TabStop = false;
            this.OnCase_picMin.MouseLeave += new System.EventHandler(this.OnCase_MouseLeave);
            this.OnCase_picMin.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCase_MouseClick);
            this.OnCase_picMin.MouseEnter += new System.EventHandler(this.OnCase_MouseEnter);
            // 
            // OnCase_picClose
            // 
            this.OnCase_picClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.OnCase_picClose.BackColor = System.Drawing.Color.Transparent;
            this.OnCase_picClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.OnCase_picClose.Location = new System.Drawing.Point(734, 0);
            this.OnCase_picClose.Margin = new System.Windows.Forms.Padding(0);
            this.OnCase_picClose.Name = "OnCase_picClose";
            this.OnCase_picClose.Size = new System.Drawing.Size(49, 20);
            this.OnCase_picClose.TabIndex = 3;
            this.OnCase_picClose.TabStop = false;
            this.OnCase_picClose.MouseLeave += new System.EventHandler(this.OnCase_MouseLeave);
            this.OnCase_picClose.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCase_MouseClick);
            this.OnCase_picClose.MouseEnter += new System.EventHandler(this.OnCase_MouseEnter);
            // 
            // OnMain_pnlMain
            // 
            this.OnMain_pnlMain.BackColor = System.Drawing.Color.White;
            this.OnMain_pnlMain.Location = new System.Drawing.Point(206, 140);
            this.OnMain_pnlMain.Name = "OnMain_pnlMain";
            this.OnMain_pnlMain.Size = new System.Drawing.Size(567, 415);
            this.OnMain_pnlMain.TabIndex = 3;
            // 
            // OnMain_pnlTile
            // 
            this.OnMain_pnlTile.Controls.Add(this.OnMain_lblPath);
            this.OnMain_pnlTile.Controls.Add(this.OnMain_lblTile);
            this.OnMain_pnlTile.Location = new System.Drawing.Point(206, 110);
            this.OnMain_pnlTile.Name = "OnMain_pnlTile";
            this.OnMain_pnlTile.Size = new System.Drawing.Size(567, 30);
            this.OnMain_pnlTile.TabIndex = 2;
            // 
            // OnMain_lblPath
            // 
            this.OnMain_lblPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.OnMain_lblPath.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnMain_lblPath.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.OnMain_lblPath.Location = new System.Drawing.Point(206, 7);
            this.OnMain_lblPath.Name = "OnMain_lblPath";
            this.OnMain_lblPath.Size = new System.Drawing.Size(349, 16);
            this.OnMain_lblPath.TabIndex = 1;
            this.OnMain_lblPath.Text = "选择手机型号";
            this.OnMain_lblPath.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // OnMain_lblTile
            // 
            this.OnMain_lblTile.AutoSize = true;
            this.OnMain_lblTile.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnMain_lblTile.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.OnMain_lblTile.Location = new System.Drawing.Point(22, 7);
            this.OnMain_lblTile.Name = "OnMain_lblTile";
            this.OnMain_lblTile.Size = new System.Drawing.Size(110, 16);
            this.OnMain_lblTile.TabIndex = 0;
            this.OnMain_lblTile.Text = "选择手机型号";
            this.OnMain_lblTile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OnFunc_picPhone
            // 
            this.OnFunc_picPhone.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_picPhone.Location = new System.Drawing.Point(11, 5);
            this.OnFunc_picPhone.Name = "OnFunc_picPhone";
            this.OnFunc_picPhone.Size = new System.Drawing.Size(60, 100);
            this.OnFunc_picPhone.TabIndex = 7;
            this.OnFunc_picPhone.TabStop = false;
            // 
            // OnFunc_lblMapUpdate
            // 
            this.OnFunc_lblMapUpdate.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblMapUpdate.Font = new System.Drawing.Font("SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblMapUpdate.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.OnFunc_lblMapUpdate.Location = new System.Drawing.Point(6, 120);
            this.OnFunc_lblMapUpdate.Name = "OnFunc_lblMapUpdate";
            this.OnFunc_lblMapUpdate.Size = new System.Drawing.Size(195, 45);
            this.OnFunc_lblMapUpdate.TabIndex = 4;
            this.OnFunc_lblMapUpdate.Text = "\u3000\u3000地图更新";
            this.OnFunc_lblMapUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OnFunc_lblMapUpdate.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFunc_FuncMouseClick);
            // 
            // OnFunc_lblDataManage
            // 
            this.OnFunc_lblDataManage.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblDataManage.Font = new System.Drawing.Font("SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblDataManage.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.OnFunc_lblDataManage.Location = new System.Drawing.Point(6, 165);
            this.OnFunc_lblDataManage.Name = "OnFunc_lblDataManage";
            this.OnFunc_lblDataManage.Size = new System.Drawing.Size(195, 45);
            this.OnFunc_lblDataManage.TabIndex = 5;
            this.OnFunc_lblDataManage.Text = "\u3000\u3000数据管理";
            this.OnFunc_lblDataManage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OnFunc_lblDataManage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFunc_FuncMouseClick);
            // 
            // OnFunc_lblAdvice
            // 
            this.OnFunc_lblAdvice.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblAdvice.Font = new System.Drawing.Font("SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblAdvice.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.OnFunc_lblAdvice.Location = new System.Drawing.Point(6, 210);
            this.OnFunc_lblAdvice.Name = "OnFunc_lblAdvice";
            this.OnFunc_lblAdvice.Size = new System.Drawing.Size(195, 45);
            this.OnFunc_lblAdvice.TabIndex = 6;
            this.OnFunc_lblAdvice.Text = "\u3000\u3000意见反馈";
            this.OnFunc_lblAdvice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OnFunc_lblAdvice.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFunc_FuncMouseClick);
            // 
            // OnFunc_lblChooseDevice
            // 
            this.OnFunc_lblChooseDevice.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblChooseDevice.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblChooseDevice.Location = new System.Drawing.Point(95, 80);
            this.OnFunc_lblChooseDevice.Name = "OnFunc_lblChooseDevice";
            this.OnFunc_lblChooseDevice.Size = new System.Drawing.Size(76, 25);
            this.OnFunc_lblChooseDevice.TabIndex = 3;
            this.OnFunc_lblChooseDevice.Text = "选择机型";
            this.OnFunc_lblChooseDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.OnFunc_lblChooseDevice.MouseLeave += new System.EventHandler(this.OnFunc_BtnMouseLeave);
            this.OnFunc_lblChooseDevice.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFunc_BtnMouseClick);
            this.OnFunc_lblChooseDevice.MouseEnter += new System.EventHandler(this.OnFunc_BtnMouseEnter);
            // 
            // OnFunc_lblDevice
            // 
            this.OnFunc_lblDevice.AutoSize = true;
            this.OnFunc_lblDevice.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblDevice.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblDevice.Location = new System.Drawing.Point(73, 7);
            this.OnFunc_lblDevice.Name = "OnFunc_lblDevice";
            this.OnFunc_lblDevice.Size = new System.Drawing.Size(70, 14);
            this.OnFunc_lblDevice.TabIndex = 0;
            this.OnFunc_lblDevice.Text = "摩托XT800";
            // 
            // OnFunc_lblPixel
            // 
            this.OnFunc_lblPixel.AutoSize = true;
            this.OnFunc_lblPixel.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblPixel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblPixel.Location = new System.Drawing.Point(73, 30);
            this.OnFunc_lblPixel.Name = "OnFunc_lblPixel";
            this.OnFunc_lblPixel.Size = new System.Drawing.Size(98, 14);
            this.OnFunc_lblPixel.TabIndex = 1;
            this.OnFunc_lblPixel.Text = "屏幕：400*800";
            // 
            // OnFunc_lblSystem
            // 
            this.OnFunc_lblSystem.AutoSize = true;
            this.OnFunc_lblSystem.BackColor = System.Drawing.Color.Transparent;
            this.OnFunc_lblSystem.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnFunc_lblSystem.Location = new System.Drawing.Point(73, 53);
            this.OnFunc_lblSystem.Name = "OnFunc_lblSystem";
            this.OnFunc_lblSystem.Size = new System.Drawing.Size(98, 14);
            this.OnFunc_lblSystem.TabIndex = 2;
            this.OnFunc_lblSystem.Text = "平台：Android";
            // 
            // OnFunc_pnlMain
            // 
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_picPhone);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblDevice);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblPixel);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblDataManage);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblAdvice);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblSystem);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblMapUpdate);
            this.OnFunc_pnlMain.Controls.Add(this.OnFunc_lblChooseDevice);
            this.OnFunc_pnlMain.Location = new System.Drawing.Point(0, 110);
            this.OnFunc_pnlMain.Name = "OnFunc_pnlMain";
            this.OnFunc_pnlMain.Size = new System.Drawing.Size(205, 445);
            this.OnFunc_pnlMain.TabIndex = 1;
            // 
            // OnCase_picHelp
            // 
            this.OnCase_picHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.OnCase_picHelp.BackColor = System.Drawing.Color.Transparent;
            this.OnCase_picHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.OnCase_picHelp.Location = new System.Drawing.Point(670, 0);
            this.OnCase_picHelp.Margin = new System.Windows.Forms.Padding(0);
            this.OnCase_picHelp.Name = "OnCase_picHelp";
            this.OnCase_picHelp.Size = new System.Drawing.Size(32, 20);
            this.OnCase_picHelp.TabIndex = 13;
            this.OnCase_picHelp.TabStop = false;
            this.OnCase_picHelp.MouseLeave += new System.EventHandler(this.OnCase_MouseLeave);
            this.OnCase_picHelp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCase_MouseClick);
            this.OnCase_picHelp.MouseEnter += new System.EventHandler(this.OnCase_MouseEnter);
            // 
            // OnCase_lblTile
            // 
            this.OnCase_lblTile.AutoSize = true;
            this.OnCase_lblTile.BackColor = System.Drawing.Color.Transparent;
            this.OnCase_lblTile.Font = new System.Drawing.Font("SimSun", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OnCase_lblTile.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.OnCase_lblTile.Location = new System.Drawing.Point(20, 9);
            this.OnCase_lblTile.Name = "OnCase_lblTile";
            this.OnCase_lblTile.Size = new System.Drawing.Size(152, 19);
            this.OnCase_lblTile.TabIndex = 0;
            this.OnCase_lblTile.Text = "MapLoader 2.0";
            this.OnCase_lblTile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OnCase_lblTile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCase_MouseDown);
            // 
            // frmMainWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.OnCase_lblTile);
            this.Controls.Add(this.OnCase_picHelp);
            this.Controls.Add(this.OnCase_picMin);
            this.Controls.Add(this.OnCase_picClose);
            this.Controls.Add(this.OnFunc_pnlMain);
            this.Controls.Add(this.OnMain_pnlTile);
            this.Controls.Add(this.OnMain_pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMainWnd";
            this.Text = "MapLoader 2.0";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCase_MouseDown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMainWnd_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.OnCase_picMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OnCase_picClose)).EndInit();
            this.OnMain_pnlTile.ResumeLayout(false);
            this.OnMain_pnlTile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OnFunc_picPhone)).EndInit();
            this.OnFunc_pnlMain.ResumeLayout(false);
            this.OnFunc_pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OnCase_picHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
