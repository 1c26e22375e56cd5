namespace NaviLoader
{
    partial class ucRegist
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_regist = new System.Windows.Forms.Label();
            this.btn_motify = new System.Windows.Forms.Label();
            this.btn_clean = new System.Windows.Forms.Label();
            this.lbl_username = new System.Windows.Forms.Label();
            this.lbl_pwd = new System.Windows.Forms.Label();
            this.lbl_pwd2 = new System.Windows.Forms.Label();
            this.lbl_city = new System.Windows.Forms.Label();
            this.lbl_mobile = new System.Windows.Forms.Label();
            this.lbl_email = new System.Windows.Forms.Label();
            this.lbl_code = new System.Windows.Forms.Label();
            this.txt_username = new System.Windows.Forms.TextBox();
            this.txt_city = new System.Windows.Forms.TextBox();
            this.txt_mobile = new System.Windows.Forms.TextBox();
            this.txt_email = new System.Windows.Forms.TextBox();
            this.txt_code = new System.Windows.Forms.TextBox();
            this.txt_pwd = new System.Windows.Forms.TextBox();
            this.txt_pwd2 = new System.Windows.Forms.TextBox();
            this.err_username = new System.Windows.Forms.Label();
            this.err_pwd = new System.Windows.Forms.Label();
            this.err_pwd2 = new System.Windows.Forms.Label();
            this.err_city = new System.Windows.Forms.Label();
            this.err_mobile = new System.Windows.Forms.Label();
            this.err_email = new System.Windows.Forms.Label();
            this.err_code = new System.Windows.Forms.Label();
            this.info_username = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btn_regist
            // 
            this.btn_regist.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_regist.Location = new System.Drawing.Point(139, 365);
            this.btn_regist.Name = "btn_regist";
            this.btn_regist.Size = new System.Drawing.Size(76, 25);
            this.btn_regist.TabIndex = 7;
            this.btn_regist.Text = "注　册";
            this.btn_regist.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_regist.MouseLeave += new System.EventHandler(this.ucRegist_MouseLeave);
            this.btn_regist.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseClick);
            this.btn_regist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseDown);
            this.btn_regist.MouseEnter += new System.EventHandler(this.ucRegist_MouseEnter);
            // 
            // btn_motify
            // 
            this.btn_motify.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_motify.Location = new System.Drawing.Point(245, 365);
            this.btn_motify.Name = "btn_motify";
            this.btn_motify.Size = new System.Drawing.Size(76, 25);
            this.btn_motify.TabIndex = 8;
            this.btn_motify.Text = "修　改";
            this.btn_motify.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_motify.MouseLeave += new System.EventHandler(this.ucRegist_MouseLeave);
            this.btn_motify.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseClick);
            this.btn_motify.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseDown);
            this.btn_motify.MouseEnter += new System.EventHandler(this.ucRegist_MouseEnter);
            // 
            // btn_clean
            // 
            this.btn_clean.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_clean.Location = new System.Drawing.Point(351, 365);
            this.btn_clean.Name = "btn_clean";
            this.btn_clean.Size = new System.Drawing.Size(76, 25);
            this.btn_clean.TabIndex = 9;
            this.btn_clean.Text = "重　填";
            this.btn_clean.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_clean.MouseLeave += new System.EventHandler(this.ucRegist_MouseLeave);
            this.btn_clean.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseClick);
            this.btn_clean.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseDown);
            this.btn_clean.MouseEnter += new System.EventHandler(this.ucRegist_MouseEnter);
            // 
            // lbl_username
            // 
            this.lbl_username.AutoSize = true;
            this.lbl_username.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_username.Location = new System.Drawing.Point(50, 50);
            this.lbl_username.Name = "lbl_username";
            this.lbl_username.Size = new System.Drawing.Size(82, 14);
            this.lbl_username.TabIndex = 10;
            this.lbl_username.Text = "会员代号：";
            this.lbl_username.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_pwd
            // 
            this.lbl_pwd.AutoSize = true;
            this.lbl_pwd.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_pwd.Location = new System.Drawing.Point(80, 146);
            this.lbl_pwd.Name = "lbl_pwd";
            this.lbl_pwd.Size = new System.Drawing.Size(52, 14);
            this.lbl_pwd.TabIndex = 11;
            this.lbl_pwd.Text = "密码：";
            this.lbl_pwd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_pwd2
            // 
            this.lbl_pwd2.AutoSize = true;
            this.lbl_pwd2.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_pwd2.Location = new System.Drawing.Point(50, 178);
            this.lbl_pwd2.Name = "lbl_pwd2";
            this.lbl_pwd2.Size = new System.Drawing.Size(82, 14);
            this.lbl_pwd2.TabIndex = 12;
            this.lbl_pwd2.Text = "确认密码：";
            this.lbl_pwd2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_city
            // 
            this.lbl_city.AutoSize = true;
            this.lbl_city.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_city.Location = new System.Drawing.Point(50, 207);
            this.lbl_city.Name = "lbl_city";
            this.lbl_city.Size = new System.Drawing.Size(82, 14);
            this.lbl_city.TabIndex = 13;
            this.lbl_city.Text = "电话区号：";
            this.lbl_city.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_mobile
            // 
            this.lbl_mobile.AutoSize = true;
            this.lbl_mobile.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_mobile.Location = new System.Drawing.Point(50, 235);
            this.lbl_mobile.Name = "lbl_mobile";
            this.lbl_mobile.Size = new System.Drawing.Size(82, 14);
            this.lbl_mobile.TabIndex = 14;
            this.lbl_mobile.Text = "手机号码：";
            this.lbl_mobile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_email
            // 
            this.lbl_email.AutoSize = true;
            this.lbl_email.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_email.Location = new System.Drawing.Point(70, 262);
            this.lbl_email.Name = "lbl_email";
            this.lbl_email.Size = new System.Drawing.Size(62, 14);
            this.lbl_email.TabIndex = 15;
            this.lbl_email.Text = "Email：";
            this.lbl_email.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_code
            // 
            this.lbl_code.AutoSize = true;
            this.lbl_code.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_code.Location = new System.Drawing.Point(65, 291);
            this.lbl_code.Name = "lbl_code";
            this.lbl_code.Size = new System.Drawing.Size(67, 14);
            this.lbl_code.TabIndex = 16;
            this.lbl_code.Text = "验证码：";
            this.lbl_code.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_username
            // 
            this.txt_username.BackColor = System.Drawing.Color.White;
            this.txt_username.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_username.Location = new System.Drawing.Point(138, 47);
            this.txt_username.MaxLength = 16;
            this.txt_username.Name = "txt_username";
            this.txt_username.Size = new System.Drawing.Size(161, 23);
            this.txt_username.TabIndex = 0;
            this.txt_username.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_username.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // txt_city
            // 
            this.txt_city.BackColor = System.Drawing.Color.White;
            this.txt_city.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_city.Location = new System.Drawing.Point(138, 204);
            this.txt_city.MaxLength = 25;
            this.txt_city.Name = "txt_city";
            this.txt_city.Size = new System.Drawing.Size(161, 23);
            this.txt_city.TabIndex = 3;
            this.txt_city.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_city.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // txt_mobile
            // 
            this.txt_mobile.BackColor = System.Drawing.Color.White;
            this.txt_mobile.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_mobile.Location = new System.Drawing.Point(138, 232);
            this.txt_mobile.MaxLength = 25;
            this.txt_mobile.Name = "txt_mobile";
            this.txt_mobile.Size = new System.Drawing.Size(161, 23);
            this.txt_mobile.TabIndex = 4;
            this.txt_mobile.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_mobile.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // txt_email
            // 
            this.txt_email.BackColor = System.Drawing.Color.White;
            this.txt_email.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_email.Location = new System.Drawing.Point(138, 259);
            this.txt_email.MaxLength = 25;
            this.txt_email.Name = "txt_email";
            this.txt_email.Size = new System.Drawing.Size(161, 23);
            this.txt_email.TabIndex = 5;
            this.txt_email.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_email.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // txt_code
            // 
            this.txt_code.BackColor = System.Drawing.Color.White;
            this.txt_code.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_code.Location = new System.Drawing.Point(138, 288);
            this.txt_code.MaxLength = 25;
            this.txt_code.Name = "txt_code";
            this.txt_code.Size = new System.Drawing.Size(161, 23);
            this.txt_code.TabIndex = 6;
            this.txt_code.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_code.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // txt_pwd
            // 
            this.txt_pwd.BackColor = System.Drawing.Color.White;
            this.txt_pwd.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_pwd.Location = new System.Drawing.Point(138, 143);
            this.txt_pwd.MaxLength = 25;
            this.txt_pwd.Name = "txt_pwd";
            this.txt_pwd.PasswordChar = '*';
            this.txt_pwd.ShortcutsEnabled = false;
            this.txt_pwd.Size = new System.Drawing.Size(161, 23);
            this.txt_pwd.TabIndex = 1;
            this.txt_pwd.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_pwd.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // txt_pwd2
            // 
            this.txt_pwd2.BackColor = System.Drawing.Color.White;
            this.txt_pwd2.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txt_pwd2.Location = new System.Drawing.Point(138, 175);
            this.txt_pwd2.MaxLength = 25;
            this.txt_pwd2.Name = "txt_pwd2";
            this.txt_pwd2.PasswordChar = '*';
            this.txt_pwd2.ShortcutsEnabled = false;
            this.txt_pwd2.Size = new System.Drawing.Size(161, 23);
            this.txt_pwd2.TabIndex = 2;
            this.txt_pwd2.Leave += new System.EventHandler(this.ucRegist_FocusLeave);
            this.txt_pwd2.Enter += new System.EventHandler(this.ucRegist_FocusEnter);
            // 
            // err_username
            // 
            this.err_username.AutoSize = true;
            this.err_username.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_username.ForeColor = System.Drawing.Color.Red;
            this.err_username.Location = new System.Drawing.Point(305, 50);
            this.err_username.Name = "err_username";
            this.err_username.Size = new System.Drawing.Size(35, 14);
            this.err_username.TabIndex = 17;
            this.err_username.Text = "错误";
            this.err_username.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // err_pwd
            // 
            this.err_pwd.AutoSize = true;
            this.err_pwd.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_pwd.ForeColor = System.Drawing.Color.Red;
            this.err_pwd.Location = new System.Drawing.Point(305, 146);
            this.err_pwd.Name = "err_pwd";
            this.err_pwd.Size = new System.Drawing.Size(35, 14);
            this.err_pwd.TabIndex = 18;
            this.err_pwd.Text = "错误";
            this.err_pwd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // err_pwd2
            // 
            this.err_pwd2.AutoSize = true;
            this.err_pwd2.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_pwd2.ForeColor = System.Drawing.Color.Red;
            this.err_pwd2.Location = new System.Drawing.Point(305, 178);
            this.err_pwd2.Name = "err_pwd2";
            this.err_pwd2.Size = new System.Drawing.Size(35, 14);
            this.err_pwd2.TabIndex = 19;
            this.err_pwd2.Text = "错误";
            this.err_pwd2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // err_city
            // 
            this.err_city.AutoSize = true;
            this.err_city.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_city.ForeColor = System.Drawing.Color.Red;
            this.err_city.Location = new System.Drawing.Point(305, 207);
            this.err_city.Name = "err_city";
            this.err_city.Size = new System.Drawing.Size(35, 14);
            this.err_city.TabIndex = 20;
            this.err_city.Text = "错误";
            this.err_city.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // err_mobile
            // 
            this.err_mobile.AutoSize = true;
            this.err_mobile.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_mobile.ForeColor = System.Drawing.Color.Red;
            this.err_mobile.Location = new System.Drawing.Point(305, 235);
            this.err_mobile.Name = "err_mobile";
            this.err_mobile.Size = new System.Drawing.Size(35, 14);
            this.err_mobile.TabIndex = 21;
            this.err_mobile.Text = "错误";
            this.err_mobile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // err_email
            // 
            this.err_email.AutoSize = true;
            this.err_email.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_email.ForeColor = System.Drawing.Color.Red;
            this.err_email.Location = new System.Drawing.Point(305, 262);
            this.err_email.Name = "err_email";
            this.err_email.Size = new System.Drawing.Size(35, 14);
            this.err_email.TabIndex = 22;
            this.err_email.Text = "错误";
            this.err_email.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // err_code
            // 
            this.err_code.AutoSize = true;
            this.err_code.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.err_code.ForeColor = System.Drawing.Color.Blue;
            this.err_code.Location = new System.Drawing.Point(305, 291);
            this.err_code.Name = "err_code";
            this.err_code.Size = new System.Drawing.Size(35, 14);
            this.err_code.TabIndex = 23;
            this.err_code.Text = "错误";
            this.err_code.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // info_username
            // 
            this.info_username.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.info_username.ForeColor = System.Drawing.Color.Gray;
            this.info_username.Location = new System.Drawing.Point(135, 73);
            this.info_username.Name = "info_username";
            this.info_username.Size = new System.Drawing.Size(403, 67);
            this.info_username.TabIndex = 24;
            this.info_username.Text = "合法的会员代号应该由汉字、a-z的小写英文字母、0-9的数字或下划线组成，会员代号应在2-16个字符之间（一个英文字母或数字算一个字符，一个汉字算两个字符），请勿使用空白键。";
            // 
            // ucRegist
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.info_username);
            this.Controls.Add(this.err_code);
            this.Controls.Add(this.err_email);
            this.Controls.Add(this.err_mobile);
            this.Controls.Add(this.err_city);
            this.Controls.Add(this.err_pwd2);
            this.Controls.Add(this.err_pwd);
            this.Controls.Add(this.err_username);
            this.Controls.Add(this.txt_pwd2);
            this.Controls.Add(this.txt_pwd);
            this.Controls.Add(this.txt_code);
            this.Controls.Add(this.txt_email);
            this.Controls.Add(this.txt_mobile);
            this.Controls.Add(this.txt_city);
            this.Controls.Add(this.txt_username);
            this.Controls.Add(this.lbl_code);
            this.Controls.Add(this.lbl_email);
            this.Controls.Add(this.lbl_mobile);
            this.Controls.Add(this.lbl_city);
            this.Controls.Add(this.lbl_pwd2);
            this.Controls.Add(this.lbl_pwd);
            this.Controls.Add(this.lbl_username);
            this.Controls.Add(this.btn_clean);
            this.Controls.Add(this.btn_motify);
            this.Controls.Add(this.btn_regist);
            this.Name = "ucRegist";
            this.Size = new System.Drawing.Size(567, 415);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ucRegist_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbl_username;
        private System.Windows.Forms.Label lbl_pwd;
        private System.Windows.Forms.Label lbl_pwd2;
        private System.Windows.Forms.Label lbl_city;
        private System.Windows.Forms.Label lbl_mobile;
        private System.Windows.Forms.Label lbl_email;
        private System.Windows.Forms.Label lbl_code;
        private System.Windows.Forms.TextBox txt_username;
        private System.Windows.Forms.TextBox txt_pwd;
        private System.Windows.Forms.TextBox txt_pwd2;
        private System.Windows.Forms.TextBox txt_city;
        private System.Windows.Forms.TextBox txt_mobile;
        private System.Windows.Forms.TextBox txt_email;
        private System.Windows.Forms.TextBox txt_code;
        private System.Windows.Forms.Label err_username;
        private System.Windows.Forms.Label err_pwd;
        private System.Windows.Forms.Label err_pwd2;
        private System.Windows.Forms.Label err_city;
        private System.Windows.Forms.Label err_mobile;
        private System.Windows.Forms.Label err_email;
        private System.Windows.Forms.Label err_code;
        private System.Windows.Forms.Label btn_regist;
        private System.Windows.Forms.Label btn_motify;
        private System.Windows.Forms.Label btn_clean;
        private System.Windows.Forms.Label info_username;
    }
}
