namespace FenvoVik
{
    partial class UpgradeF
    {
        private System.ComponentModel.IContainer components = null;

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
            this.buttonFwLoad = new System.Windows.Forms.Button();
            this.textBoxFwFilename = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBarFw = new System.Windows.Forms.ProgressBar();
            this.buttonFwUpgrade = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.buttonSetType = new System.Windows.Forms.Button();
            this.textBoxType = new System.Windows.Forms.TextBox();
            this.textBox_SerID1 = new System.Windows.Forms.TextBox();
            this.buttonGetType = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonFwLoad
            // 
            this.buttonFwLoad.Location = new System.Drawing.Point(398, 18);
            this.buttonFwLoad.Name = "buttonFwLoad";
            this.buttonFwLoad.Size = new System.Drawing.Size(31, 23);
            this.buttonFwLoad.TabIndex = 0;
            this.buttonFwLoad.Text = "...";
            this.buttonFwLoad.UseVisualStyleBackColor = true;
            this.buttonFwLoad.Click += new System.EventHandler(this.buttonFwLoad_Click);
            // 
            // textBoxFwFilename
            // 
            this.textBoxFwFilename.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.RecentlyUsedList;
            this.textBoxFwFilename.Location = new System.Drawing.Point(89, 20);
            this.textBoxFwFilename.Name = "textBoxFwFilename";
            this.textBoxFwFilename.Size = new System.Drawing.Size(303, 20);
            this.textBoxFwFilename.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Firmware File:";
            // 
            // progressBarFw
            // 
            this.progressBarFw.Location = new System.Drawing.Point(15, 58);
            this.progressBarFw.Name = "progressBarFw";
            this.progressBarFw.Size = new System.Drawing.Size(414, 23);
            this.progressBarFw.TabIndex = 3;
            // 
            // buttonFwUpgrade
            // 
            this.buttonFwUpgrade.Location = new System.Drawing.Point(161, 92);
            this.buttonFwUpgrade.Name = "buttonFwUpgrade";
            this.buttonFwUpgrade.Size = new System.Drawing.Size(112, 23);
            this.buttonFwUpgrade.TabIndex = 4;
            this.buttonFwUpgrade.Text = "Upgrade";
            this.buttonFwUpgrade.UseVisualStyleBackColor = true;
            this.buttonFwUpgrade.Click += new System.EventHandler(this.buttonFwUpgrade_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "shwg";
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Form Values (*.SHWG)|*.shwg|All files (*.*)|*.*";
            // 
            // textBoxLog
            // 
            this.textBoxLog.Location = new System.Drawing.Point(12, 150);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxLog.Size = new System.Drawing.Size(414, 112);
            this.textBoxLog.TabIndex = 5;
            // 
            // buttonSetType
            // 
            this.buttonSetType.Location = new System.Drawing.Point(15, 92);
            this.buttonSetType.Name = "buttonSetType";
            this.buttonSetType.Size = new System.Drawing.Size(75, 23);
            this.buttonSetType.TabIndex = 6;
            this.buttonSetType.Text = "Set Type";
            this.buttonSetType.UseVisualStyleBackColor = true;
            this.buttonSetType.Click += new System.EventHandler(this.buttonSetType_Click);
            // 
            // textBoxType
            // 
            this.textBoxType.Location = new System.Drawing.Point(97, 94);
            this.textBoxType.Name = "textBoxType";
            this.textBoxType.Size = new System.Drawing.Size(30, 20);
            this.textBoxType.TabIndex = 7;
            // 
            // textBox_SerID1
            // 
            this.textBox_SerID1.Location = new System.Drawing.Point(279, 94);
            this.textBox_SerID1.Name = "textBox_SerID1";
            this.textBox_SerID1.Size = new System.Drawing.Size(129, 20);
            this.textBox_SerID1.TabIndex = 8;
            // 
            // buttonGetType
            // 
            this.buttonGetType.Location = new System.Drawing.Point(15, 121);
            this.buttonGetType.Name = "buttonGetType";
            this.buttonGetType.Size = new System.Drawing.Size(75, 23);
            this.buttonGetType.TabIndex = 9;
            this.buttonGetType.Text = "Get Type";
            this.buttonGetType.UseVisualStyleBackColor = true;
            this.buttonGetType.Click += new System.EventHandler(this.buttonGetType_Click);
            // 
            // UpgradeF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 284);
            this.Controls.Add(this.buttonGetType);
            this.Controls.Add(this.textBox_SerID1);
            this.Controls.Add(this.textBoxType);
            this.Controls.Add(this.buttonSetType);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.buttonFwUpgrade);
            this.Controls.Add(this.progressBarFw);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxFwFilename);
            this.Controls.Add(this.buttonFwLoad);
            this.Name = "UpgradeF";
            this.Text = "Firmware Upgrade";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonFwLoad;
        private System.Windows.Forms.TextBox textBoxFwFilename;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonFwUpgrade;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ProgressBar progressBarFw;
        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.Button buttonSetType;
        private System.Windows.Forms.TextBox textBoxType;
        private System.Windows.Forms.TextBox textBox_SerID1;
        private System.Windows.Forms.Button buttonGetType;
    }
}
