namespace NaviLoader
{
    partial class ucOprtData
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing ) {
                if ( components != null ) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl_DataVer = new System.Windows.Forms.Label();
            this.chk_All = new System.Windows.Forms.CheckBox();
            this.tree_DataVer = new WinControls.ListView.TreeListView();
            this.col_CityName = new WinControls.ListView.ContainerColumnHeader();
            this.col_DataSize = new WinControls.ListView.ContainerColumnHeader();
            this.chk_Invert = new System.Windows.Forms.Label();
            this.pnl_Prg = new System.Windows.Forms.Panel();
            this.pic_Prg = new System.Windows.Forms.PictureBox();
            this.btn_Cancel = new System.Windows.Forms.Label();
            this.lbl_Info = new System.Windows.Forms.Label();
            this.btn_Update = new System.Windows.Forms.Label();
            this.btn_Load = new System.Windows.Forms.Label();
            this.lbl_Percent = new System.Windows.Forms.Label();
            this.lbl_Speed = new System.Windows.Forms.Label();
            this.btn_Del = new System.Windows.Forms.Label();
            this.lbl_TotalSize = new System.Windows.Forms.Label();
            this.pnl_Prg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Prg)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_DataVer
            // 
            this.lbl_DataVer.AutoSize = true;
            this.lbl_DataVer.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_DataVer.Location = new System.Drawing.Point(27, 12);
            this.lbl_DataVer.Name = "lbl_DataVer";
            this.lbl_DataVer.Size = new System.Drawing.Size(217, 14);
            this.lbl_DataVer.TabIndex = 0;
            this.lbl_DataVer.Text = "最新版本号：V13.1.1010.0017";
            // 
            // chk_All
            // 
            this.chk_All.AutoSize = true;
            this.chk_All.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chk_All.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chk_All.ForeColor = System.Drawing.Color.Blue;
            this.chk_All.Location = new System.Drawing.Point(31, 88);
            this.chk_All.Name = "chk_All";
            this.chk_All.Size = new System.Drawing.Size(54, 18);
            this.chk_All.TabIndex = 1;
            this.chk_All.Text = "全选";
            this.chk_All.UseVisualStyleBackColor = true;
            this.chk_All.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chk_MouseClick);
            // 
            // tree_DataVer
            // 
            this.tree_DataVer.BackColor = System.Drawing.Color.White;
            this.tree_DataVer.BorderStyle = WinControls.ListView.Enums.BorderStyleType.FixedSingle;
            this.tree_DataVer.CheckBoxSelection = System.Windows.Forms.ItemActivation.OneClick;
            this.tree_DataVer.CheckBoxStyle = WinControls.ListView.Enums.CheckBoxStyle.CheckBox;
            this.tree_DataVer.Columns.AddRange(new WinControls.ListView.ContainerColumnHeader[] {
            this.col_CityName,
            this.col_DataSize});
            this.tree_DataVer.ColumnSortColorEnabled = true;
            this.tree_DataVer.ColumnTracking = true;
            this.tree_DataVer.ColumnTrackingColor = System.Drawing.Color.LightGray;
            this.tree_DataVer.DefaultFolderImages = false;
            this.tree_DataVer.DefaultImageIndex = -1;
            this.tree_DataVer.DefaultSelectedImageIndex = -1;
            this.tree_DataVer.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tree_DataVer.GridLineColor = System.Drawing.Color.LightGray;
            this.tree_DataVer.GridLines = WinControls.ListView.ContainerListView.GridLineSelections.None;
            this.tree_DataVer.Location = new System.Drawing.Point(30, 110);
            this.tree_DataVer.Name = "tree_DataVer";
            this.tree_DataVer.RootLineColor = System.Drawing.Color.Black;
            this.tree_DataVer.RowHeight = 20;
            this.tree_DataVer.RowTracking = true;
            this.tree_DataVer.RowTrackingColor = System.Drawing.Color.LightSkyBlue;
            this.tree_DataVer.Size = new System.Drawing.Size(508, 257);
            this.tree_DataVer.TabIndex = 3;
            this.tree_DataVer.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tree_DataVer_MouseDClick);
            this.tree_DataVer.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tree_DataVer_MouseClick);
            this.tree_DataVer.AfterSelect += new WinControls.ListView.Delegates.ContainerListViewEventHandler(this.tree_DataVer_AfterSelect);
            // 
            // col_CityName
            // 
            this.col_CityName.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.col_CityName.Text = "　　省/市";
            this.col_CityName.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.col_CityName.Width = 338;
            // 
            // col_DataSize
            // 
            this.col_DataSize.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.col_DataSize.Text = "　数据大小";
            this.col_DataSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // chk_Invert
            // 
            this.chk_Invert.AutoSize = true;
            this.chk_Invert.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chk_Invert.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chk_Invert.ForeColor = System.Drawing.Color.Blue;
            this.chk_Invert.Location = new System.Drawing.Point(94, 89);
            this.chk_Invert.Name = "chk_Invert";
            this.chk_Invert.Size = new System.Drawing.Size(35, 14);
            this.chk_Invert.TabIndex = 4;
            this.chk_Invert.Text = "反选";
            this.chk_Invert.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chk_MouseClick);
            // 
            // pnl_Prg
            // 
            this.pnl_Prg.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnl_Prg.Controls.Add(this.pic_Prg);
            this.pnl_Prg.Location = new System.Drawing.Point(30, 57);
            this.pnl_Prg.Name = "pnl_Prg";
            this.pnl_Prg.Size = new System.Drawing.Size(508, 11);
            this.pnl_Prg.TabIndex = 5;
            // 
            // pic_Prg
            // 
            this.pic_Prg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_Prg.BackColor = System.Drawing.Color.Transparent;
            this.pic_Prg.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pic_Prg.Location = new System.Drawing.Point(0, 0);
            this.pic_Prg.Name = "pic_Prg";
            this.pic_Prg.Size = new System.Drawing.Size(508, 11);
            this.pic_Prg.TabIndex = 0;
            this.pic_Prg.TabStop = false;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.AutoSize = true;
            this.btn_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn_Cancel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Cancel.ForeColor = System.Drawing.Color.Blue;
            this.btn_Cancel.Location = new System.Drawing.Point(475, 77);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(63, 14);
            this.btn_Cancel.TabIndex = 6;
            this.btn_Cancel.Text = "取消下载";
            this.btn_Cancel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucOprtData_MouseClick);
            // 
            // lbl_Info
            // 
            this.lbl_Info.AutoSize = true;
            this.lbl_Info.Location = new System.Drawing.Point(33, 41);
            this.lbl_Info.Name = "lbl_Info";
            this.lbl_Info.Size = new System.Drawing.Size(101, 12);
            this.lbl_Info.TabIndex = 7;
            this.lbl_Info.Text = "估计剩余时间:27s";
            // 
            // btn_Update
            // 
            this.btn_Update.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Update.Location = new System.Drawing.Point(460, 380);
            this.btn_Update.Name = "btn_Update";
            this.btn_Update.Size = new System.Drawing.Size(76, 25);
            this.btn_Update.TabIndex = 8;
            this.btn_Update.Text = "数据恢复";
            this.btn_Update.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Update.MouseLeave += new System.EventHandler(this.ucOprtData_MouseLeave);
            this.btn_Update.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucOprtData_MouseClick);
            this.btn_Update.MouseEnter += new System.EventHandler(this.ucOprtData_MouseEnter);
            // 
            // btn_Load
            // 
            this.btn_Load.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Load.Location = new System.Drawing.Point(365, 380);
            this.btn_Load.Name = "btn_Load";
            this.btn_Load.Size = new System.Drawing.Size(76, 25);
            this.btn_Load.TabIndex = 9;
            this.btn_Load.Text = "数据下载";
            this.btn_Load.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Load.MouseLeave += new System.EventHandler(this.ucOprtData_MouseLeave);
            this.btn_Load.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucOprtData_MouseClick);
            this.btn_Load.MouseEnter += new System.EventHandler(this.ucOprtData_MouseEnter);
            // 
            // lbl_Percent
            // 
            this.lbl_Percent.Location = new System.Drawing.Point(497, 42);
            this.lbl_Percent.Name = "lbl_Percent";
            this.lbl_Percent.Size = new System.Drawing.Size(39, 12);
            this.lbl_Percent.TabIndex = 10;
            this.lbl_Percent.Text = "99.9%";
            this.lbl_Percent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbl_Speed
            // 
            this.lbl_Speed.Location = new System.Drawing.Point(346, 41);
            this.lbl_Speed.Name = "lbl_Speed";
            this.lbl_Speed.Size = new System.Drawing.Size(115, 12);
            this.lbl_Speed.TabIndex = 11;
            this.lbl_Speed.Text = "速度：999.9 K/s";
            this.lbl_Speed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btn_Del
            // 
            this.btn_Del.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Del.Location = new System.Drawing.Point(272, 380);
            this.btn_Del.Name = "btn_Del";
            this.btn_Del.Size = new System.Drawing.Size(76, 25);
            this.btn_Del.TabIndex = 12;
            this.btn_Del.Text = "数据删除";
            this.btn_Del.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Del.MouseLeave += new System.EventHandler(this.ucOprtData_MouseLeave);
            this.btn_Del.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucOprtData_MouseClick);
            this.btn_Del.MouseEnter += new System.EventHandler(this.ucOprtData_MouseEnter);
            // 
            // lbl_TotalSize
            // 
            this.lbl_TotalSize.AutoSize = true;
            this.lbl_TotalSize.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_TotalSize.Location = new System.Drawing.Point(28, 380);
            this.lbl_TotalSize.Name = "lbl_TotalSize";
            this.lbl_TotalSize.Size = new System.Drawing.Size(145, 12);
            this.lbl_TotalSize.TabIndex = 13;
            this.lbl_TotalSize.Text = "总计下载大小：999.9 M";
            this.lbl_TotalSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucOprtData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbl_TotalSize);
            this.Controls.Add(this.btn_Del);
            this.Controls.Add(this.lbl_Speed);
            this.Controls.Add(this.lbl_Percent);
            this.Controls.Add(this.btn_Load);
            this.Controls.Add(this.btn_Update);
            this.Controls.Add(this.lbl_Info);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.pnl_Prg);
            this.Controls.Add(this.chk_Invert);
            this.Controls.Add(this.tree_DataVer);
            this.Controls.Add(this.chk_All);
            this.Controls.Add(this.lbl_DataVer);
            this.Name = "ucOprtData";
            this.Size = new System.Drawing.Size(567, 415);
            this.pnl_Prg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Prg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList img_Check;
        private System.Windows.Forms.Label lbl_DataVer;
        private WinControls.ListView.TreeListView tree_DataVer;
        private WinControls.ListView.ContainerColumnHeader col_CityName;
        private WinControls.ListView.ContainerColumnHeader col_DataSize;
        private System.Windows.Forms.CheckBox chk_All;
        private System.Windows.Forms.Panel pnl_Prg;
        private System.Windows.Forms.PictureBox pic_Prg;
        private System.Windows.Forms.Label btn_Cancel;
        private System.Windows.Forms.Label lbl_Info;
        private System.Windows.Forms.Label btn_Update;
        private System.Windows.Forms.Label btn_Load;
        private System.Windows.Forms.Label lbl_Percent;
        private System.Windows.Forms.Label lbl_Speed;
        private System.Windows.Forms.Label btn_Del;
        private System.Windows.Forms.Label lbl_TotalSize;
        private System.Windows.Forms.Label chk_Invert;
    }
}
