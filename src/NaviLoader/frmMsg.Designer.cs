namespace NaviLoader
{
    partial class frmMsg
    {
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbl_Text = new System.Windows.Forms.Label();
            this.btn_No = new System.Windows.Forms.Label();
            this.btn_Yes = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_Text
            // 
            this.lbl_Text.AutoEllipsis = true;
            this.lbl_Text.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Text.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Text.ForeColor = System.Drawing.Color.Black;
            this.lbl_Text.Location = new System.Drawing.Point(20, 54);
            this.lbl_Text.Name = "lbl_Text";
            this.lbl_Text.Size = new System.Drawing.Size(279, 89);
            this.lbl_Text.TabIndex = 5;
            this.lbl_Text.Text = "label1";
            // 
            // btn_No
            // 
            this.btn_No.BackColor = System.Drawing.Color.Transparent;
            this.btn_No.Font = new System.Drawing.Font("Microsoft YaHei", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_No.Location = new System.Drawing.Point(192, 156);
            this.btn_No.Name = "btn_No";
            this.btn_No.Size = new System.Drawing.Size(95, 32);
            this.btn_No.TabIndex = 4;
            this.btn_No.Text = "取消";
            this.btn_No.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_No.MouseLeave += new System.EventHandler(this.MsgBtn_MouseLeave);
            this.btn_No.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MsgBtn_MouseClick);
            this.btn_No.MouseEnter += new System.EventHandler(this.MsgBtn_MouseEnter);
            // 
            // btn_Yes
            // 
            this.btn_Yes.BackColor = System.Drawing.Color.Transparent;
            this.btn_Yes.Font = new System.Drawing.Font("Microsoft YaHei", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Yes.Location = new System.Drawing.Point(33, 156);
            this.btn_Yes.Name = "btn_Yes";
            this.btn_Yes.Size = new System.Drawing.Size(95, 32);
            this.btn_Yes.TabIndex = 3;
            this.btn_Yes.Text = "确定";
            this.btn_Yes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Yes.MouseLeave += new System.EventHandler(this.MsgBtn_MouseLeave);
            this.btn_Yes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MsgBtn_MouseClick);
            this.btn_Yes.MouseEnter += new System.EventHandler(this.MsgBtn_MouseEnter);
            // 
            // frmMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(321, 207);
            this.Controls.Add(this.lbl_Text);
            this.Controls.Add(this.btn_No);
            this.Controls.Add(this.btn_Yes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMsg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmMsg_MouseDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMsg_KeyDown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lbl_Text;
        private System.Windows.Forms.Label btn_No;
        private System.Windows.Forms.Label btn_Yes;
    }
}
