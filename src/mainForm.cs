/*
 * Window over a Sensor object, whose sensor units are read through a usbDallasDevice. A timer
 * refreshes the sensor list and the info text of the selected unit, and refills the edit fields
 * when that unit's config raises ReloadDialog_Flag. Most edit handlers parse the fields into a new
 * Config or a ROM code, leave it on theSensor (SaveConfig, SaveSensorUnit, newRomCode,
 * ReloadConfig, SensorFind), then call ManualRead. Calibration points pass between integers and
 * text through mltostre and stretoml at the unit's CalTable_Exponent, with int.MaxValue standing
 * for an empty point.
 */
using System;
using System.Windows.Forms;

namespace FenvoVik
{
    public partial class mainForm : Form
    {
        public Sensor theSensor;
        usbDallasDevice theUsbDemoDevice;
        Template template;
        /// <summary>
        /// The eight From and To boxes of the calibration table in point order, so index i of each
        /// array is point i of CalTable.Point_In and Point_Out.
        /// </summary>
        TextBox[] textBox_From;
        TextBox[] textBox_To;
        /// <summary>
        /// Whether a log file is open; checkBox_Log_CheckedChanged compares the box with it to tell
        /// a user click from its own resetting of the box.
        /// </summary>
        bool logging = false;

        public mainForm()
        {
            InitializeComponent();
            // Built after InitializeComponent, which creates the boxes; before it every element
            // would be null.
            textBox_From = new TextBox[] { textBox_From1, textBox_From2, textBox_From3, textBox_From4, textBox_From5, textBox_From6, textBox_From7, textBox_From8 };
            textBox_To = new TextBox[] { textBox_To1, textBox_To2, textBox_To3, textBox_To4, textBox_To5, textBox_To6, textBox_To7, textBox_To8 };
            // The combo items must follow LOAD_OP order, as button_LoadTemplate_Click casts
            // SelectedIndex back to that enum.
            comboBox_LoadOp.SelectedIndex = (int)Template.LOAD_OP.ALL;

            theUsbDemoDevice = new usbDallasDevice(0x04D8, 0x003F);
            theSensor = new Sensor(this, theUsbDemoDevice);
            template = new Template(this);
        }

        // value x 10^exponent, with -exponent decimals when exponent < 0
        public string mltostre(int value, int exponent)
        {
            // Example: value 1234 at exponent -3 gives 1.234 and format F3, so "1.234"; value 12
            // at exponent 2 gives 1200 with F0. The decimal separator follows the current culture.
            decimal result = value * (decimal)Math.Pow(10, exponent);
            return result.ToString("F" + Math.Max(0, -exponent));
        }

        // the number that mltostre wrote
        int stretoml(string text, int exponent)
        {
            // Inverse of mltostre: "1.234" at exponent -3 gives 1234; extra digits are rounded to
            // even ("1.2345" gives 1234.5, then 1234). Text that is no number throws
            // FormatException and a result beyond int range throws OverflowException, both caught
            // in button_Save_Click.
            return (int)Math.Round(Convert.ToDecimal(text) / (decimal)Math.Pow(10, exponent));
        }

        Config ActiveConfig()
        {
            // Null when no sensor is selected; the template handlers pass that null on.
            return theSensor.ActiveSensorUnit != null ? theSensor.ActiveSensorUnit.config : null;
        }

        void FillFields(Config config)
        {
            textBox_Name.Text = config.AD_Name;
            textBox_ADUnit.Text = config.AD_Unit;
            textBox_Exponent.Text = config.Exponent.ToString();
            textBox_LimitMin.Text = config.Limit_Min.ToString();
            textBox_LimitMax.Text = config.Limit_Max.ToString();
            // Indexes points 0 to 7, so the calibration table must hold at least eight;
            // int.MaxValue marks an unused point and shows as an empty box, which
            // button_Save_Click turns back into int.MaxValue.
            for (int i = 0; i < 8; i++)
            {
                // Points are scaled by CalTable_Exponent, not by the Exponent shown above.
                textBox_From[i].Text = config.CalTable.Point_In[i] == int.MaxValue ? "" : mltostre(config.CalTable.Point_In[i], config.CalTable_Exponent);
                textBox_To[i].Text = config.CalTable.Point_Out[i] == int.MaxValue ? "" : mltostre(config.CalTable.Point_Out[i], config.CalTable_Exponent);
            }
        }

        private void timer_Update_Tick(object sender, EventArgs e)
        {
            theSensor.UpdateListView();
            SensorUnit unit = theSensor.ActiveSensorUnit;
            if (unit == null)
                return;
            Config config = unit.config;
            label_Info.Text = String.Format("Type: {0}\nVersion: {1}\nSN: {2}  OID: {3}\nAD value: {4}\nRaw value: {5}",
                unit.sType, config.Ver, config.Sn, config.Oid, config.formADValue, config.RawSensorValue);
            if (config.ReloadDialog_Flag)
            {
                // Cleared before FillFields so the fields are refilled once per raise of the flag,
                // and text typed afterwards is not overwritten on later ticks.
                config.ReloadDialog_Flag = false;
                FillFields(config);
            }
        }

        private void listView_Sensor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This event also fires when the selection is cleared; then no unit is active and the
            // fields keep their last text. The first selected row's text is the key for
            // GetSensorUnit.
            theSensor.ActiveSensorUnit = listView_Sensor.SelectedItems.Count > 0 ? theSensor.GetSensorUnit(listView_Sensor.SelectedItems[0].Text) : null;
            if (theSensor.ActiveSensorUnit == null)
                return;
            FillFields(theSensor.ActiveSensorUnit.config);
            textBox_SerialID.Text = theSensor.ActiveSensorUnit.sRomCode;
        }

        private void button_Scan_Click(object sender, EventArgs e)
        {
            theSensor.SensorFind = true;
            theSensor.ManualRead();
        }

        private void textBox_ReadPeriod_TextChanged(object sender, EventArgs e)
        {
            // Every change passes the raw text on; LogTests expect negative or non-numeric text to
            // leave the previous period in effect.
            theSensor.SetReadPeriod(textBox_ReadPeriod.Text);
        }

        private void button_Read_Click(object sender, EventArgs e)
        {
            theSensor.ManualRead();
        }

        private void checkBox_Log_CheckedChanged(object sender, EventArgs e)
        {
            // Setting checkBox_Log.Checked below raises this event again; with box and flag then
            // equal it returns at once.
            if (checkBox_Log.Checked == logging)
                return;
            if (logging)
            {
                // The log is closed with sensor_mutex held, the same mutex the tests take before
                // calling sensor units directly.
                theSensor.sensor_mutex.WaitOne();
                theSensor.SensorLog(null);
                theSensor.sensor_mutex.ReleaseMutex();
                logging = false;
                return;
            }
            // A cancelled dialog or a -1 from SensorLog leaves logging false, and the next line
            // unchecks the box again.
            logging = saveFileDialog_Log.ShowDialog() == DialogResult.OK && theSensor.SensorLog(saveFileDialog_Log.FileName) != -1;
            checkBox_Log.Checked = logging;
        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            SensorUnit unit = theSensor.ActiveSensorUnit;
            if (unit == null)
                return;
            // A fresh Config that reaches theSensor only if every field parses; on any exception
            // the message is shown and nothing is saved.
            Config config = new Config();
            try
            {
                config.AD_Name = textBox_Name.Text;
                config.AD_Unit = textBox_ADUnit.Text;
                config.Exponent = Convert.ToInt32(textBox_Exponent.Text);
                config.Limit_Min = Convert.ToInt32(textBox_LimitMin.Text);
                config.Limit_Max = Convert.ToInt32(textBox_LimitMax.Text);
                for (int i = 0; i < 8; i++)
                {
                    // Points use the unit's current CalTable_Exponent, the one FillFields showed
                    // them at: "0.100" at -3 gives 100.
                    config.CalTable.Point_In[i] = textBox_From[i].Text == "" ? int.MaxValue : stretoml(textBox_From[i].Text, unit.config.CalTable_Exponent);
                    config.CalTable.Point_Out[i] = textBox_To[i].Text == "" ? int.MaxValue : stretoml(textBox_To[i].Text, unit.config.CalTable_Exponent);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Not a number", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Not editable here, these two are carried over from the unit's current config.
            config.InternalAD_Unit = unit.config.InternalAD_Unit;
            config.InternalExponent = unit.config.InternalExponent;
            theSensor.SaveConfig = config;
            theSensor.SaveSensorUnit = unit;
            theSensor.ManualRead();
        }

        private void button_Reload_Click(object sender, EventArgs e)
        {
            if (theSensor.ActiveSensorUnit != null)
                theSensor.ActiveSensorUnit.ReloadConfig = true;
            theSensor.ManualRead();
        }

        private void button_Resistance_Click(object sender, EventArgs e)
        {
            Config config = ActiveConfig();
            try
            {
                // Only the value on the active config is set and no read is started here;
                // Convert.ToUInt32 rejects negative and non-numeric text with an exception caught
                // below.
                if (config != null)
                    config.PT100_SaveResistance = Convert.ToUInt32(textBox_Resistance.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Not a number", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button_SerialID_Click(object sender, EventArgs e)
        {
            string hex = textBox_SerialID.Text;
            // Sized before the length check; an odd length throws below so it reaches the same
            // message as a bad digit.
            byte[] romCode = new byte[hex.Length / 2];
            try
            {
                if (hex.Length % 2 != 0)
                    throw new FormatException("Two hex digits a byte");
                for (int i = 0; i < romCode.Length; i++)
                    romCode[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Not a hex serial ID", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            theSensor.newRomCode = romCode;
            theSensor.SaveSensorUnit = theSensor.ActiveSensorUnit;
            theSensor.ManualRead();
        }

        private void button_SetTemplate_Click(object sender, EventArgs e)
        {
            template.Template_Process(Template.TEMPLATE.SET_CAL, ActiveConfig());
        }

        private void button_RestoreOptions_Click(object sender, EventArgs e)
        {
            template.Template_Process(Template.TEMPLATE.REST_CONF, ActiveConfig());
        }

        private void button_RestoreCalibration_Click(object sender, EventArgs e)
        {
            template.Template_Process(Template.TEMPLATE.REST_CAL, ActiveConfig());
        }

        private void button_SaveTemplate_Click(object sender, EventArgs e)
        {
            if (saveFileDialog_Template.ShowDialog() == DialogResult.OK)
                template.SaveTemplate(saveFileDialog_Template.FileName);
        }

        private void button_LoadTemplate_Click(object sender, EventArgs e)
        {
            if (openFileDialog_Template.ShowDialog() == DialogResult.OK)
                template.LoadTemplate(openFileDialog_Template.FileName, (Template.LOAD_OP)comboBox_LoadOp.SelectedIndex);
        }

        private void button_Upgrade_Click(object sender, EventArgs e)
        {
            // Modal: this handler returns only after the upgrade dialog closes.
            new UpgradeF(this).ShowDialog();
        }
    }
}
