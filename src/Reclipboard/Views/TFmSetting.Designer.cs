namespace Reclipboard.Views
{
    partial class TFmSetting
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCount = new System.Windows.Forms.Label();
            this.nudCount = new System.Windows.Forms.NumericUpDown();
            this.btnDefault = new System.Windows.Forms.Button();
            this.lblShortcut = new System.Windows.Forms.Label();
            this.cbShortcut = new System.Windows.Forms.ComboBox();
            this.gbTemplate = new System.Windows.Forms.GroupBox();
            this.lbTemplate = new System.Windows.Forms.ListBox();
            this.tbTemplate = new System.Windows.Forms.TextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudCount)).BeginInit();
            this.gbTemplate.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(12, 15);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(101, 12);
            this.lblCount.TabIndex = 0;
            this.lblCount.Text = "履歴の表示件数";
            // 
            // nudCount
            // 
            this.nudCount.Location = new System.Drawing.Point(150, 12);
            this.nudCount.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.nudCount.Name = "nudCount";
            this.nudCount.Size = new System.Drawing.Size(80, 19);
            this.nudCount.TabIndex = 1;
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(240, 10);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(75, 23);
            this.btnDefault.TabIndex = 2;
            this.btnDefault.Text = "既定値";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // lblShortcut
            // 
            this.lblShortcut.AutoSize = true;
            this.lblShortcut.Location = new System.Drawing.Point(12, 45);
            this.lblShortcut.Name = "lblShortcut";
            this.lblShortcut.Size = new System.Drawing.Size(89, 12);
            this.lblShortcut.TabIndex = 3;
            this.lblShortcut.Text = "ショートカット";
            // 
            // cbShortcut
            // 
            this.cbShortcut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbShortcut.FormattingEnabled = true;
            this.cbShortcut.Items.AddRange(new object[] {
            "Ctrl Ctrl",
            "Shift + Ctrl Ctrl",
            "Shift + Win + Ctrl Ctrl"});
            this.cbShortcut.Location = new System.Drawing.Point(150, 42);
            this.cbShortcut.Name = "cbShortcut";
            this.cbShortcut.Size = new System.Drawing.Size(165, 20);
            this.cbShortcut.TabIndex = 4;
            // 
            // gbTemplate
            // 
            this.gbTemplate.Controls.Add(this.lbTemplate);
            this.gbTemplate.Controls.Add(this.tbTemplate);
            this.gbTemplate.Controls.Add(this.btnAdd);
            this.gbTemplate.Controls.Add(this.btnModify);
            this.gbTemplate.Controls.Add(this.btnRemove);
            this.gbTemplate.Location = new System.Drawing.Point(12, 75);
            this.gbTemplate.Name = "gbTemplate";
            this.gbTemplate.Size = new System.Drawing.Size(400, 230);
            this.gbTemplate.TabIndex = 5;
            this.gbTemplate.TabStop = false;
            this.gbTemplate.Text = "テンプレート";
            // 
            // lbTemplate
            // 
            this.lbTemplate.FormattingEnabled = true;
            this.lbTemplate.ItemHeight = 12;
            this.lbTemplate.Location = new System.Drawing.Point(10, 20);
            this.lbTemplate.Name = "lbTemplate";
            this.lbTemplate.Size = new System.Drawing.Size(380, 112);
            this.lbTemplate.TabIndex = 0;
            this.lbTemplate.SelectedIndexChanged += new System.EventHandler(this.lbTemplate_SelectedIndexChanged);
            // 
            // tbTemplate
            // 
            this.tbTemplate.AcceptsReturn = true;
            this.tbTemplate.Location = new System.Drawing.Point(10, 140);
            this.tbTemplate.Multiline = true;
            this.tbTemplate.Name = "tbTemplate";
            this.tbTemplate.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbTemplate.Size = new System.Drawing.Size(380, 50);
            this.tbTemplate.TabIndex = 1;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(153, 197);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "追加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnModify
            // 
            this.btnModify.Location = new System.Drawing.Point(234, 197);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(75, 23);
            this.btnModify.TabIndex = 3;
            this.btnModify.Text = "変更";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(315, 197);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "削除";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(12, 320);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(0, 12);
            this.lblVersion.TabIndex = 6;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(256, 345);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(337, 345);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // TFmSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(424, 380);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.nudCount);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.lblShortcut);
            this.Controls.Add(this.cbShortcut);
            this.Controls.Add(this.gbTemplate);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TFmSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "環境設定";
            this.Load += new System.EventHandler(this.TFmSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudCount)).EndInit();
            this.gbTemplate.ResumeLayout(false);
            this.gbTemplate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCount;
        internal System.Windows.Forms.NumericUpDown nudCount;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Label lblShortcut;
        internal System.Windows.Forms.ComboBox cbShortcut;
        private System.Windows.Forms.GroupBox gbTemplate;
        internal System.Windows.Forms.ListBox lbTemplate;
        internal System.Windows.Forms.TextBox tbTemplate;
        internal System.Windows.Forms.Button btnAdd;
        internal System.Windows.Forms.Button btnModify;
        internal System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Label lblVersion;
        internal System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
