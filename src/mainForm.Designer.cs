namespace FenvoVik
{
    partial class mainForm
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
            this.components = new System.ComponentModel.Container();
            this.listView_Sensor = new System.Windows.Forms.ListView();
            this.button_Scan = new System.Windows.Forms.Button();
            this.checkBox_Autoscan = new System.Windows.Forms.CheckBox();
            this.label_ReadPeriod = new System.Windows.Forms.Label();
            this.textBox_ReadPeriod = new System.Windows.Forms.TextBox();
            this.button_Read = new System.Windows.Forms.Button();
            this.checkBox_Log = new System.Windows.Forms.CheckBox();
            this.label_Info = new System.Windows.Forms.Label();
            this.label_SerialID = new System.Windows.Forms.Label();
            this.textBox_SerialID = new System.Windows.Forms.TextBox();
            this.button_SerialID = new System.Windows.Forms.Button();
            this.button_Upgrade = new System.Windows.Forms.Button();
            this.label_Resistance = new System.Windows.Forms.Label();
            this.textBox_Resistance = new System.Windows.Forms.TextBox();
            this.button_Resistance = new System.Windows.Forms.Button();
            this.label_Name = new System.Windows.Forms.Label();
            this.textBox_Name = new System.Windows.Forms.TextBox();
            this.label_ADUnit = new System.Windows.Forms.Label();
            this.textBox_ADUnit = new System.Windows.Forms.TextBox();
            this.label_Exponent = new System.Windows.Forms.Label();
            this.textBox_Exponent = new System.Windows.Forms.TextBox();
            this.label_LimitMin = new System.Windows.Forms.Label();
            this.textBox_LimitMin = new System.Windows.Forms.TextBox();
            this.label_LimitMax = new System.Windows.Forms.Label();
            this.textBox_LimitMax = new System.Windows.Forms.TextBox();
            this.label_From = new System.Windows.Forms.Label();
            this.label_To = new System.Windows.Forms.Label();
            this.textBox_From1 = new System.Windows.Forms.TextBox();
            this.textBox_To1 = new System.Windows.Forms.TextBox();
            this.textBox_From2 = new System.Windows.Forms.TextBox();
            this.textBox_To2 = new System.Windows.Forms.TextBox();
            this.textBox_From3 = new System.Windows.Forms.TextBox();
            this.textBox_To3 = new System.Windows.Forms.TextBox();
            this.textBox_From4 = new System.Windows.Forms.TextBox();
            this.textBox_To4 = new System.Windows.Forms.TextBox();
            this.textBox_From5 = new System.Windows.Forms.TextBox();
            this.textBox_To5 = new System.Windows.Forms.TextBox();
            this.textBox_From6 = new System.Windows.Forms.TextBox();
            this.textBox_To6 = new System.Windows.Forms.TextBox();
            this.textBox_From7 = new System.Windows.Forms.TextBox();
            this.textBox_To7 = new System.Windows.Forms.TextBox();
            this.textBox_From8 = new System.Windows.Forms.TextBox();
            this.textBox_To8 = new System.Windows.Forms.TextBox();
            this.button_Save = new System.Windows.Forms.Button();
            this.button_Reload = new System.Windows.Forms.Button();
            this.button_SetTemplate = new System.Windows.Forms.Button();
            this.button_RestoreOptions = new System.Windows.Forms.Button();
            this.button_RestoreCalibration = new System.Windows.Forms.Button();
            this.button_SaveTemplate = new System.Windows.Forms.Button();
            this.button_LoadTemplate = new System.Windows.Forms.Button();
            this.comboBox_LoadOp = new System.Windows.Forms.ComboBox();
            this.columnHeader_RomCode = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_Name = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_Value = new System.Windows.Forms.ColumnHeader();
            this.timer_Update = new System.Windows.Forms.Timer(this.components);
            this.saveFileDialog_Log = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialog_Template = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog_Template = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // listView_Sensor
            // 
            this.listView_Sensor.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_RomCode,
            this.columnHeader_Name,
            this.columnHeader_Value});
            this.listView_Sensor.FullRowSelect = true;
            this.listView_Sensor.HideSelection = false;
            this.listView_Sensor.Location = new System.Drawing.Point(12, 12);
            this.listView_Sensor.MultiSelect = false;
            this.listView_Sensor.Name = "listView_Sensor";
            this.listView_Sensor.Size = new System.Drawing.Size(440, 230);
            this.listView_Sensor.TabIndex = 0;
            this.listView_Sensor.UseCompatibleStateImageBehavior = false;
            this.listView_Sensor.View = System.Windows.Forms.View.Details;
            this.listView_Sensor.SelectedIndexChanged += new System.EventHandler(this.listView_Sensor_SelectedIndexChanged);
            // 
            // button_Scan
            // 
            this.button_Scan.Location = new System.Drawing.Point(12, 250);
            this.button_Scan.Name = "button_Scan";
            this.button_Scan.Size = new System.Drawing.Size(75, 23);
            this.button_Scan.TabIndex = 1;
            this.button_Scan.Text = "Scan";
            this.button_Scan.UseVisualStyleBackColor = true;
            this.button_Scan.Click += new System.EventHandler(this.button_Scan_Click);
            // 
            // checkBox_Autoscan
            // 
            this.checkBox_Autoscan.AutoSize = true;
            this.checkBox_Autoscan.Location = new System.Drawing.Point(95, 254);
            this.checkBox_Autoscan.Name = "checkBox_Autoscan";
            this.checkBox_Autoscan.Size = new System.Drawing.Size(69, 17);
            this.checkBox_Autoscan.TabIndex = 2;
            this.checkBox_Autoscan.Text = "Autoscan";
            this.checkBox_Autoscan.UseVisualStyleBackColor = true;
            // 
            // label_ReadPeriod
            // 
            this.label_ReadPeriod.AutoSize = true;
            this.label_ReadPeriod.Location = new System.Drawing.Point(180, 255);
            this.label_ReadPeriod.Name = "label_ReadPeriod";
            this.label_ReadPeriod.Size = new System.Drawing.Size(59, 13);
            this.label_ReadPeriod.TabIndex = 3;
            this.label_ReadPeriod.Text = "Period [s]:";
            // 
            // textBox_ReadPeriod
            // 
            this.textBox_ReadPeriod.Location = new System.Drawing.Point(245, 252);
            this.textBox_ReadPeriod.Name = "textBox_ReadPeriod";
            this.textBox_ReadPeriod.Size = new System.Drawing.Size(45, 20);
            this.textBox_ReadPeriod.TabIndex = 4;
            this.textBox_ReadPeriod.Text = "0.5";
            this.textBox_ReadPeriod.TextChanged += new System.EventHandler(this.textBox_ReadPeriod_TextChanged);
            // 
            // button_Read
            // 
            this.button_Read.Location = new System.Drawing.Point(296, 250);
            this.button_Read.Name = "button_Read";
            this.button_Read.Size = new System.Drawing.Size(75, 23);
            this.button_Read.TabIndex = 5;
            this.button_Read.Text = "Read";
            this.button_Read.UseVisualStyleBackColor = true;
            this.button_Read.Click += new System.EventHandler(this.button_Read_Click);
            // 
            // checkBox_Log
            // 
            this.checkBox_Log.AutoSize = true;
            this.checkBox_Log.Location = new System.Drawing.Point(380, 254);
            this.checkBox_Log.Name = "checkBox_Log";
            this.checkBox_Log.Size = new System.Drawing.Size(44, 17);
            this.checkBox_Log.TabIndex = 6;
            this.checkBox_Log.Text = "Log";
            this.checkBox_Log.UseVisualStyleBackColor = true;
            this.checkBox_Log.CheckedChanged += new System.EventHandler(this.checkBox_Log_CheckedChanged);
            // 
            // label_Info
            // 
            this.label_Info.Location = new System.Drawing.Point(12, 285);
            this.label_Info.Name = "label_Info";
            this.label_Info.Size = new System.Drawing.Size(440, 85);
            this.label_Info.TabIndex = 7;
            // 
            // label_SerialID
            // 
            this.label_SerialID.AutoSize = true;
            this.label_SerialID.Location = new System.Drawing.Point(12, 383);
            this.label_SerialID.Name = "label_SerialID";
            this.label_SerialID.Size = new System.Drawing.Size(53, 13);
            this.label_SerialID.TabIndex = 8;
            this.label_SerialID.Text = "Serial ID:";
            // 
            // textBox_SerialID
            // 
            this.textBox_SerialID.Location = new System.Drawing.Point(75, 380);
            this.textBox_SerialID.Name = "textBox_SerialID";
            this.textBox_SerialID.Size = new System.Drawing.Size(140, 20);
            this.textBox_SerialID.TabIndex = 9;
            // 
            // button_SerialID
            // 
            this.button_SerialID.Location = new System.Drawing.Point(221, 378);
            this.button_SerialID.Name = "button_SerialID";
            this.button_SerialID.Size = new System.Drawing.Size(100, 23);
            this.button_SerialID.TabIndex = 10;
            this.button_SerialID.Text = "Set Serial ID";
            this.button_SerialID.UseVisualStyleBackColor = true;
            this.button_SerialID.Click += new System.EventHandler(this.button_SerialID_Click);
            // 
            // button_Upgrade
            // 
            this.button_Upgrade.Location = new System.Drawing.Point(327, 378);
            this.button_Upgrade.Name = "button_Upgrade";
            this.button_Upgrade.Size = new System.Drawing.Size(125, 23);
            this.button_Upgrade.TabIndex = 11;
            this.button_Upgrade.Text = "Firmware Upgrade";
            this.button_Upgrade.UseVisualStyleBackColor = true;
            this.button_Upgrade.Click += new System.EventHandler(this.button_Upgrade_Click);
            // 
            // label_Resistance
            // 
            this.label_Resistance.AutoSize = true;
            this.label_Resistance.Location = new System.Drawing.Point(12, 413);
            this.label_Resistance.Name = "label_Resistance";
            this.label_Resistance.Size = new System.Drawing.Size(63, 13);
            this.label_Resistance.TabIndex = 12;
            this.label_Resistance.Text = "Resistance:";
            // 
            // textBox_Resistance
            // 
            this.textBox_Resistance.Location = new System.Drawing.Point(75, 410);
            this.textBox_Resistance.Name = "textBox_Resistance";
            this.textBox_Resistance.Size = new System.Drawing.Size(140, 20);
            this.textBox_Resistance.TabIndex = 13;
            // 
            // button_Resistance
            // 
            this.button_Resistance.Location = new System.Drawing.Point(221, 408);
            this.button_Resistance.Name = "button_Resistance";
            this.button_Resistance.Size = new System.Drawing.Size(100, 23);
            this.button_Resistance.TabIndex = 14;
            this.button_Resistance.Text = "Set Resistance";
            this.button_Resistance.UseVisualStyleBackColor = true;
            this.button_Resistance.Click += new System.EventHandler(this.button_Resistance_Click);
            // 
            // label_Name
            // 
            this.label_Name.AutoSize = true;
            this.label_Name.Location = new System.Drawing.Point(470, 15);
            this.label_Name.Name = "label_Name";
            this.label_Name.Size = new System.Drawing.Size(60, 13);
            this.label_Name.TabIndex = 15;
            this.label_Name.Text = "Name:";
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new System.Drawing.Point(545, 12);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new System.Drawing.Size(100, 20);
            this.textBox_Name.TabIndex = 16;
            // 
            // label_ADUnit
            // 
            this.label_ADUnit.AutoSize = true;
            this.label_ADUnit.Location = new System.Drawing.Point(470, 41);
            this.label_ADUnit.Name = "label_ADUnit";
            this.label_ADUnit.Size = new System.Drawing.Size(60, 13);
            this.label_ADUnit.TabIndex = 17;
            this.label_ADUnit.Text = "Unit:";
            // 
            // textBox_ADUnit
            // 
            this.textBox_ADUnit.Location = new System.Drawing.Point(545, 38);
            this.textBox_ADUnit.Name = "textBox_ADUnit";
            this.textBox_ADUnit.Size = new System.Drawing.Size(100, 20);
            this.textBox_ADUnit.TabIndex = 18;
            // 
            // label_Exponent
            // 
            this.label_Exponent.AutoSize = true;
            this.label_Exponent.Location = new System.Drawing.Point(470, 67);
            this.label_Exponent.Name = "label_Exponent";
            this.label_Exponent.Size = new System.Drawing.Size(60, 13);
            this.label_Exponent.TabIndex = 19;
            this.label_Exponent.Text = "Exponent:";
            // 
            // textBox_Exponent
            // 
            this.textBox_Exponent.Location = new System.Drawing.Point(545, 64);
            this.textBox_Exponent.Name = "textBox_Exponent";
            this.textBox_Exponent.Size = new System.Drawing.Size(100, 20);
            this.textBox_Exponent.TabIndex = 20;
            // 
            // label_LimitMin
            // 
            this.label_LimitMin.AutoSize = true;
            this.label_LimitMin.Location = new System.Drawing.Point(470, 93);
            this.label_LimitMin.Name = "label_LimitMin";
            this.label_LimitMin.Size = new System.Drawing.Size(60, 13);
            this.label_LimitMin.TabIndex = 21;
            this.label_LimitMin.Text = "Limit min:";
            // 
            // textBox_LimitMin
            // 
            this.textBox_LimitMin.Location = new System.Drawing.Point(545, 90);
            this.textBox_LimitMin.Name = "textBox_LimitMin";
            this.textBox_LimitMin.Size = new System.Drawing.Size(100, 20);
            this.textBox_LimitMin.TabIndex = 22;
            // 
            // label_LimitMax
            // 
            this.label_LimitMax.AutoSize = true;
            this.label_LimitMax.Location = new System.Drawing.Point(470, 119);
            this.label_LimitMax.Name = "label_LimitMax";
            this.label_LimitMax.Size = new System.Drawing.Size(60, 13);
            this.label_LimitMax.TabIndex = 23;
            this.label_LimitMax.Text = "Limit max:";
            // 
            // textBox_LimitMax
            // 
            this.textBox_LimitMax.Location = new System.Drawing.Point(545, 116);
            this.textBox_LimitMax.Name = "textBox_LimitMax";
            this.textBox_LimitMax.Size = new System.Drawing.Size(100, 20);
            this.textBox_LimitMax.TabIndex = 24;
            // 
            // label_From
            // 
            this.label_From.AutoSize = true;
            this.label_From.Location = new System.Drawing.Point(545, 145);
            this.label_From.Name = "label_From";
            this.label_From.Size = new System.Drawing.Size(30, 13);
            this.label_From.TabIndex = 25;
            this.label_From.Text = "From";
            // 
            // label_To
            // 
            this.label_To.AutoSize = true;
            this.label_To.Location = new System.Drawing.Point(651, 145);
            this.label_To.Name = "label_To";
            this.label_To.Size = new System.Drawing.Size(20, 13);
            this.label_To.TabIndex = 26;
            this.label_To.Text = "To";
            // 
            // textBox_From1
            // 
            this.textBox_From1.Location = new System.Drawing.Point(545, 162);
            this.textBox_From1.Name = "textBox_From1";
            this.textBox_From1.Size = new System.Drawing.Size(100, 20);
            this.textBox_From1.TabIndex = 27;
            // 
            // textBox_To1
            // 
            this.textBox_To1.Location = new System.Drawing.Point(651, 162);
            this.textBox_To1.Name = "textBox_To1";
            this.textBox_To1.Size = new System.Drawing.Size(100, 20);
            this.textBox_To1.TabIndex = 28;
            // 
            // textBox_From2
            // 
            this.textBox_From2.Location = new System.Drawing.Point(545, 188);
            this.textBox_From2.Name = "textBox_From2";
            this.textBox_From2.Size = new System.Drawing.Size(100, 20);
            this.textBox_From2.TabIndex = 29;
            // 
            // textBox_To2
            // 
            this.textBox_To2.Location = new System.Drawing.Point(651, 188);
            this.textBox_To2.Name = "textBox_To2";
            this.textBox_To2.Size = new System.Drawing.Size(100, 20);
            this.textBox_To2.TabIndex = 30;
            // 
            // textBox_From3
            // 
            this.textBox_From3.Location = new System.Drawing.Point(545, 214);
            this.textBox_From3.Name = "textBox_From3";
            this.textBox_From3.Size = new System.Drawing.Size(100, 20);
            this.textBox_From3.TabIndex = 31;
            // 
            // textBox_To3
            // 
            this.textBox_To3.Location = new System.Drawing.Point(651, 214);
            this.textBox_To3.Name = "textBox_To3";
            this.textBox_To3.Size = new System.Drawing.Size(100, 20);
            this.textBox_To3.TabIndex = 32;
            // 
            // textBox_From4
            // 
            this.textBox_From4.Location = new System.Drawing.Point(545, 240);
            this.textBox_From4.Name = "textBox_From4";
            this.textBox_From4.Size = new System.Drawing.Size(100, 20);
            this.textBox_From4.TabIndex = 33;
            // 
            // textBox_To4
            // 
            this.textBox_To4.Location = new System.Drawing.Point(651, 240);
            this.textBox_To4.Name = "textBox_To4";
            this.textBox_To4.Size = new System.Drawing.Size(100, 20);
            this.textBox_To4.TabIndex = 34;
            // 
            // textBox_From5
            // 
            this.textBox_From5.Location = new System.Drawing.Point(545, 266);
            this.textBox_From5.Name = "textBox_From5";
            this.textBox_From5.Size = new System.Drawing.Size(100, 20);
            this.textBox_From5.TabIndex = 35;
            // 
            // textBox_To5
            // 
            this.textBox_To5.Location = new System.Drawing.Point(651, 266);
            this.textBox_To5.Name = "textBox_To5";
            this.textBox_To5.Size = new System.Drawing.Size(100, 20);
            this.textBox_To5.TabIndex = 36;
            // 
            // textBox_From6
            // 
            this.textBox_From6.Location = new System.Drawing.Point(545, 292);
            this.textBox_From6.Name = "textBox_From6";
            this.textBox_From6.Size = new System.Drawing.Size(100, 20);
            this.textBox_From6.TabIndex = 37;
            // 
            // textBox_To6
            // 
            this.textBox_To6.Location = new System.Drawing.Point(651, 292);
            this.textBox_To6.Name = "textBox_To6";
            this.textBox_To6.Size = new System.Drawing.Size(100, 20);
            this.textBox_To6.TabIndex = 38;
            // 
            // textBox_From7
            // 
            this.textBox_From7.Location = new System.Drawing.Point(545, 318);
            this.textBox_From7.Name = "textBox_From7";
            this.textBox_From7.Size = new System.Drawing.Size(100, 20);
            this.textBox_From7.TabIndex = 39;
            // 
            // textBox_To7
            // 
            this.textBox_To7.Location = new System.Drawing.Point(651, 318);
            this.textBox_To7.Name = "textBox_To7";
            this.textBox_To7.Size = new System.Drawing.Size(100, 20);
            this.textBox_To7.TabIndex = 40;
            // 
            // textBox_From8
            // 
            this.textBox_From8.Location = new System.Drawing.Point(545, 344);
            this.textBox_From8.Name = "textBox_From8";
            this.textBox_From8.Size = new System.Drawing.Size(100, 20);
            this.textBox_From8.TabIndex = 41;
            // 
            // textBox_To8
            // 
            this.textBox_To8.Location = new System.Drawing.Point(651, 344);
            this.textBox_To8.Name = "textBox_To8";
            this.textBox_To8.Size = new System.Drawing.Size(100, 20);
            this.textBox_To8.TabIndex = 42;
            // 
            // button_Save
            // 
            this.button_Save.Location = new System.Drawing.Point(470, 372);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(75, 23);
            this.button_Save.TabIndex = 43;
            this.button_Save.Text = "Save";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // button_Reload
            // 
            this.button_Reload.Location = new System.Drawing.Point(551, 372);
            this.button_Reload.Name = "button_Reload";
            this.button_Reload.Size = new System.Drawing.Size(75, 23);
            this.button_Reload.TabIndex = 44;
            this.button_Reload.Text = "Reload";
            this.button_Reload.UseVisualStyleBackColor = true;
            this.button_Reload.Click += new System.EventHandler(this.button_Reload_Click);
            // 
            // button_SetTemplate
            // 
            this.button_SetTemplate.Location = new System.Drawing.Point(470, 401);
            this.button_SetTemplate.Name = "button_SetTemplate";
            this.button_SetTemplate.Size = new System.Drawing.Size(100, 23);
            this.button_SetTemplate.TabIndex = 45;
            this.button_SetTemplate.Text = "Set Template";
            this.button_SetTemplate.UseVisualStyleBackColor = true;
            this.button_SetTemplate.Click += new System.EventHandler(this.button_SetTemplate_Click);
            // 
            // button_RestoreOptions
            // 
            this.button_RestoreOptions.Location = new System.Drawing.Point(576, 401);
            this.button_RestoreOptions.Name = "button_RestoreOptions";
            this.button_RestoreOptions.Size = new System.Drawing.Size(100, 23);
            this.button_RestoreOptions.TabIndex = 46;
            this.button_RestoreOptions.Text = "Restore Options";
            this.button_RestoreOptions.UseVisualStyleBackColor = true;
            this.button_RestoreOptions.Click += new System.EventHandler(this.button_RestoreOptions_Click);
            // 
            // button_RestoreCalibration
            // 
            this.button_RestoreCalibration.Location = new System.Drawing.Point(682, 401);
            this.button_RestoreCalibration.Name = "button_RestoreCalibration";
            this.button_RestoreCalibration.Size = new System.Drawing.Size(100, 23);
            this.button_RestoreCalibration.TabIndex = 47;
            this.button_RestoreCalibration.Text = "Restore Calibration";
            this.button_RestoreCalibration.UseVisualStyleBackColor = true;
            this.button_RestoreCalibration.Click += new System.EventHandler(this.button_RestoreCalibration_Click);
            // 
            // button_SaveTemplate
            // 
            this.button_SaveTemplate.Location = new System.Drawing.Point(470, 430);
            this.button_SaveTemplate.Name = "button_SaveTemplate";
            this.button_SaveTemplate.Size = new System.Drawing.Size(100, 23);
            this.button_SaveTemplate.TabIndex = 48;
            this.button_SaveTemplate.Text = "Save Template";
            this.button_SaveTemplate.UseVisualStyleBackColor = true;
            this.button_SaveTemplate.Click += new System.EventHandler(this.button_SaveTemplate_Click);
            // 
            // button_LoadTemplate
            // 
            this.button_LoadTemplate.Location = new System.Drawing.Point(576, 430);
            this.button_LoadTemplate.Name = "button_LoadTemplate";
            this.button_LoadTemplate.Size = new System.Drawing.Size(100, 23);
            this.button_LoadTemplate.TabIndex = 49;
            this.button_LoadTemplate.Text = "Load Template";
            this.button_LoadTemplate.UseVisualStyleBackColor = true;
            this.button_LoadTemplate.Click += new System.EventHandler(this.button_LoadTemplate_Click);
            // 
            // comboBox_LoadOp
            // 
            this.comboBox_LoadOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_LoadOp.FormattingEnabled = true;
            this.comboBox_LoadOp.Items.AddRange(new object[] {
            "All",
            "Calibration",
            "Sensor options"});
            this.comboBox_LoadOp.Location = new System.Drawing.Point(682, 431);
            this.comboBox_LoadOp.Name = "comboBox_LoadOp";
            this.comboBox_LoadOp.Size = new System.Drawing.Size(100, 21);
            this.comboBox_LoadOp.TabIndex = 50;
            // 
            // columnHeader_RomCode
            // 
            this.columnHeader_RomCode.Text = "ROM code";
            this.columnHeader_RomCode.Width = 140;
            // 
            // columnHeader_Name
            // 
            this.columnHeader_Name.Text = "Name";
            this.columnHeader_Name.Width = 130;
            // 
            // columnHeader_Value
            // 
            this.columnHeader_Value.Text = "Value";
            this.columnHeader_Value.Width = 140;
            // 
            // timer_Update
            // 
            this.timer_Update.Enabled = true;
            this.timer_Update.Interval = 250;
            this.timer_Update.Tick += new System.EventHandler(this.timer_Update_Tick);
            // 
            // saveFileDialog_Log
            // 
            this.saveFileDialog_Log.DefaultExt = "csv";
            this.saveFileDialog_Log.Filter = "Log (*.csv)|*.csv|All files (*.*)|*.*";
            // 
            // saveFileDialog_Template
            // 
            this.saveFileDialog_Template.DefaultExt = "xml";
            this.saveFileDialog_Template.Filter = "Template (*.xml)|*.xml";
            // 
            // openFileDialog_Template
            // 
            this.openFileDialog_Template.DefaultExt = "xml";
            this.openFileDialog_Template.Filter = "Template (*.xml)|*.xml";
            // 
            // mainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 465);
            this.Controls.Add(this.comboBox_LoadOp);
            this.Controls.Add(this.button_LoadTemplate);
            this.Controls.Add(this.button_SaveTemplate);
            this.Controls.Add(this.button_RestoreCalibration);
            this.Controls.Add(this.button_RestoreOptions);
            this.Controls.Add(this.button_SetTemplate);
            this.Controls.Add(this.button_Reload);
            this.Controls.Add(this.button_Save);
            this.Controls.Add(this.textBox_To8);
            this.Controls.Add(this.textBox_From8);
            this.Controls.Add(this.textBox_To7);
            this.Controls.Add(this.textBox_From7);
            this.Controls.Add(this.textBox_To6);
            this.Controls.Add(this.textBox_From6);
            this.Controls.Add(this.textBox_To5);
            this.Controls.Add(this.textBox_From5);
            this.Controls.Add(this.textBox_To4);
            this.Controls.Add(this.textBox_From4);
            this.Controls.Add(this.textBox_To3);
            this.Controls.Add(this.textBox_From3);
            this.Controls.Add(this.textBox_To2);
            this.Controls.Add(this.textBox_From2);
            this.Controls.Add(this.textBox_To1);
            this.Controls.Add(this.textBox_From1);
            this.Controls.Add(this.label_To);
            this.Controls.Add(this.label_From);
            this.Controls.Add(this.textBox_LimitMax);
            this.Controls.Add(this.label_LimitMax);
            this.Controls.Add(this.textBox_LimitMin);
            this.Controls.Add(this.label_LimitMin);
            this.Controls.Add(this.textBox_Exponent);
            this.Controls.Add(this.label_Exponent);
            this.Controls.Add(this.textBox_ADUnit);
            this.Controls.Add(this.label_ADUnit);
            this.Controls.Add(this.textBox_Name);
            this.Controls.Add(this.label_Name);
            this.Controls.Add(this.button_Resistance);
            this.Controls.Add(this.textBox_Resistance);
            this.Controls.Add(this.label_Resistance);
            this.Controls.Add(this.button_Upgrade);
            this.Controls.Add(this.button_SerialID);
            this.Controls.Add(this.textBox_SerialID);
            this.Controls.Add(this.label_SerialID);
            this.Controls.Add(this.label_Info);
            this.Controls.Add(this.checkBox_Log);
            this.Controls.Add(this.button_Read);
            this.Controls.Add(this.textBox_ReadPeriod);
            this.Controls.Add(this.label_ReadPeriod);
            this.Controls.Add(this.checkBox_Autoscan);
            this.Controls.Add(this.button_Scan);
            this.Controls.Add(this.listView_Sensor);
            this.Name = "mainForm";
            this.Text = "FenvoVik";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.ListView listView_Sensor;
        private System.Windows.Forms.Button button_Scan;
        public System.Windows.Forms.CheckBox checkBox_Autoscan;
        private System.Windows.Forms.Label label_ReadPeriod;
        private System.Windows.Forms.TextBox textBox_ReadPeriod;
        private System.Windows.Forms.Button button_Read;
        private System.Windows.Forms.CheckBox checkBox_Log;
        private System.Windows.Forms.Label label_Info;
        private System.Windows.Forms.Label label_SerialID;
        private System.Windows.Forms.TextBox textBox_SerialID;
        private System.Windows.Forms.Button button_SerialID;
        private System.Windows.Forms.Button button_Upgrade;
        private System.Windows.Forms.Label label_Resistance;
        private System.Windows.Forms.TextBox textBox_Resistance;
        private System.Windows.Forms.Button button_Resistance;
        private System.Windows.Forms.Label label_Name;
        public System.Windows.Forms.TextBox textBox_Name;
        private System.Windows.Forms.Label label_ADUnit;
        public System.Windows.Forms.TextBox textBox_ADUnit;
        private System.Windows.Forms.Label label_Exponent;
        public System.Windows.Forms.TextBox textBox_Exponent;
        private System.Windows.Forms.Label label_LimitMin;
        public System.Windows.Forms.TextBox textBox_LimitMin;
        private System.Windows.Forms.Label label_LimitMax;
        public System.Windows.Forms.TextBox textBox_LimitMax;
        private System.Windows.Forms.Label label_From;
        private System.Windows.Forms.Label label_To;
        public System.Windows.Forms.TextBox textBox_From1;
        public System.Windows.Forms.TextBox textBox_To1;
        public System.Windows.Forms.TextBox textBox_From2;
        public System.Windows.Forms.TextBox textBox_To2;
        public System.Windows.Forms.TextBox textBox_From3;
        public System.Windows.Forms.TextBox textBox_To3;
        public System.Windows.Forms.TextBox textBox_From4;
        public System.Windows.Forms.TextBox textBox_To4;
        public System.Windows.Forms.TextBox textBox_From5;
        public System.Windows.Forms.TextBox textBox_To5;
        public System.Windows.Forms.TextBox textBox_From6;
        public System.Windows.Forms.TextBox textBox_To6;
        public System.Windows.Forms.TextBox textBox_From7;
        public System.Windows.Forms.TextBox textBox_To7;
        public System.Windows.Forms.TextBox textBox_From8;
        public System.Windows.Forms.TextBox textBox_To8;
        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.Button button_Reload;
        private System.Windows.Forms.Button button_SetTemplate;
        private System.Windows.Forms.Button button_RestoreOptions;
        private System.Windows.Forms.Button button_RestoreCalibration;
        private System.Windows.Forms.Button button_SaveTemplate;
        private System.Windows.Forms.Button button_LoadTemplate;
        private System.Windows.Forms.ComboBox comboBox_LoadOp;
        private System.Windows.Forms.ColumnHeader columnHeader_RomCode;
        private System.Windows.Forms.ColumnHeader columnHeader_Name;
        private System.Windows.Forms.ColumnHeader columnHeader_Value;
        private System.Windows.Forms.Timer timer_Update;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_Log;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_Template;
        private System.Windows.Forms.OpenFileDialog openFileDialog_Template;
    }
}
