/*
 * Keeps a singly linked list of sensor units found on a bus and polls them from a background
 * thread. The Sensor constructor starts Process, which wakes every ReadPeriod milliseconds or when
 * the shared event is set. Each pass holds sensor_mutex throughout: it rescans with Find when
 * asked, applies pending config or serial writes, steps each unit through an IDLE, CONVERT, OK
 * cycle and appends a log row. SensorUnit is the base whose virtual hooks subclasses override per
 * device family, and Find picks the subclass from the first ROM code byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.IO;
using System.Threading;

using DalSemi.Utils;

namespace FenvoVik
{
    /// <summary>
    /// The default hooks report success for init, configure and convert but false from GetValue, so
    /// a unit without overrides shows "---" after every OK step.
    /// </summary>
    public class SensorUnit
    {
        /// <summary>
        /// IDLE is 1, so a new unit's Action starts at 0, which matches no member; Process's
        /// default branch moves it to IDLE on its first pass.
        /// </summary>
        public enum SENSOR_ACTION
        {
            IDLE = 1,
            CONVERT,
            OK
        }
        /// <summary>
        /// Link to the next unit; Sensor.theSensorUnit is the head and null ends the list.
        /// </summary>
        public SensorUnit theNextSensorUnit;
        public byte[] RomCode = new byte[8];
        public SENSOR_ACTION Action;
        public Sensor Sensor;

        public string sRomCode;
        public string sType;
        public Config config = new Config();
        /// <summary>
        /// Find clears this on every unit before a scan and sets it again for each code the scan
        /// reports; CleanSensorUnit unlinks units still false.
        /// </summary>
        public bool active_flag = true;
        /// <summary>
        /// Process reruns SensorInit when this is set, then clears it and raises
        /// config.ReloadDialog_Flag.
        /// </summary>
        public bool ReloadConfig = false;
        /// <summary>
        /// Copies the ROM code into this unit's own array, because Find reuses one buffer for every
        /// search result. RomCode needs exactly 8 bytes: CopyTo fails on more and the format fails
        /// on fewer. sRomCode becomes 16 lowercase hex digits.
        /// </summary>
        public void SensorSet(Sensor Sensor, ref byte[] RomCode)
        {
            this.Sensor = Sensor;
            RomCode.CopyTo(this.RomCode, 0);
            this.sRomCode = String.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}", RomCode[0],
                RomCode[1], RomCode[2], RomCode[3], RomCode[4], RomCode[5], RomCode[6], RomCode[7]);
        }
        public virtual bool SensorInit()
        {
            return true;
        }
        public virtual bool Configure()
        {
            return true;
        }
        public virtual bool Conv()
        {
            return true;
        }
        public virtual bool GetValue(ref int value, ref int ad_value)
        {
            return false;
        }
        public virtual Config GetSensorConfig()
        {
            return null;
        }
        public virtual int SaveSensorConfig(Config pConfig)
        {
            return 0;
        }
        public virtual int SaveSensorSerialID(ref byte[] newRomCode)
        {
            return 0;
        }
    }
    public class Sensor
    {
        public mainForm mainForm;
        public usbDallasDevice theUsbDemoDevice;
        /// <summary>
        /// Head of the unit list; it is changed only through AddSensorUnit and CleanSensorUnit,
        /// both called from Find inside Process.
        /// </summary>
        private SensorUnit theSensorUnit;

        /// <summary>
        /// Rescan request: Process sets it when autoscan is checked and every unit is IDLE, and
        /// after a serial ID write.
        /// </summary>
        public bool SensorFind = false;
        public SensorUnit ActiveSensorUnit;
        /// <summary>
        /// SaveConfig and newRomCode are requests paired with SaveSensorUnit; Process applies a
        /// non-null one to that unit and then clears them.
        /// </summary>
        public Config SaveConfig = null;
        public SensorUnit SaveSensorUnit = null;
        public byte[] newRomCode = null;

        /// <summary>
        /// Process holds this for a whole pass, so code that takes it sees the unit list and
        /// configs between passes.
        /// </summary>
        public System.Threading.Mutex sensor_mutex = new Mutex();

        private StreamWriter FileLog;
        string LastHeaderString;

        /// <summary>
        /// Milliseconds between passes; SetReadPeriod changes it.
        /// </summary>
        int ReadPeriod = 500;

        public Sensor(mainForm mainForm, usbDallasDevice theUsbDemoDevice)
        {
            this.mainForm = mainForm;
            this.theUsbDemoDevice = theUsbDemoDevice;
            // Process never returns; as a background thread it does not keep the application alive
            // on exit.
            Thread thread = new Thread(Process);
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// Linear search on the hex string; returns null when nothing matches, because the loop
        /// then ends with t == null.
        /// </summary>
        public SensorUnit GetSensorUnit(string RomCode)
        {
            SensorUnit t;
            for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
            {
                if (t.sRomCode == RomCode)
                    break;
            }
            return t;
        }
        public SensorUnit GetSensorUnit(ref byte[] RomCode)
        {
            SensorUnit t;
            for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
            {
                if (t.RomCode.SequenceEqual(RomCode))
                    break;
            }
            return t;
        }
        /// <summary>
        /// Appends at the tail, so units keep discovery order, and that order sets the log's column
        /// order.
        /// </summary>
        void AddSensorUnit(ref SensorUnit SensorUnit)
        {
            SensorUnit t;
            // Stops on the last node, or leaves t null when the list is empty.
            for (t = theSensorUnit; t != null && t.theNextSensorUnit != null; t = t.theNextSensorUnit) ;
            if (t == null)
                theSensorUnit = SensorUnit;
            else
                t.theNextSensorUnit = SensorUnit;
        }
        void CleanSensorUnit()
        {
            // Inactive units at the head are dropped first, so the loop below only has to look one
            // node ahead.
            while (theSensorUnit != null && theSensorUnit.active_flag == false)
                theSensorUnit = theSensorUnit.theNextSensorUnit;

            for (SensorUnit t = theSensorUnit; t != null; t = t.theNextSensorUnit)
            {
                if (t.theNextSensorUnit != null && t.theNextSensorUnit.active_flag == false)
                {
                    t.theNextSensorUnit = t.theNextSensorUnit.theNextSensorUnit;
                    t = theSensorUnit;
                }
            }
        }
        /// <summary>
        /// Packs ROM bytes 3 to 6 little-endian into t0 and splits it into fields. Bits 0-16 are
        /// added last, bit 17 picks a multiplier of 10000 or 100000, and bits 18-27, 28-29 and
        /// 30-31 build Oid. Example: t0 = 0 gives Oid 600000 and Sn 6000000000. It has to run after
        /// SensorInit, because it compares config.Sn_Oid_Crc with the CRC8 of those four bytes and
        /// zeroes both values on a mismatch.
        /// </summary>
        void RomCode2SN(ref SensorUnit theSensorUnit)
        {
            uint t0 = (uint)(((uint)theSensorUnit.RomCode[3]) & 0x000000ff) | (((uint)theSensorUnit.RomCode[4]) << 8 & 0x0000ff00) | ((((uint)theSensorUnit.RomCode[5]) << 16) & 0x00ff0000) | ((((uint)theSensorUnit.RomCode[6]) << 24) & 0xff000000);
            uint sn_1 = t0 & 0x0001ffff;
            uint sn_17 = (t0 >> 17) & 0x00000001;
            uint sn_18_10 = (t0 >> 18) & 0x000003ff;
            uint sn_28_2 = (t0 >> 28) & 0x00000003;
            uint sn_30_2 = (t0 >> 30) & 0x00000003;
            uint sn_point_div = (sn_17 == 0) ? (uint)10000 : (uint)100000;
            uint Oid_p1 = (sn_30_2+6)*100000 + sn_28_2 * 1000 + sn_18_10;
            ulong Sn = (ulong)Oid_p1 * sn_point_div + sn_1;
            theSensorUnit.config.Sn = Sn;
            theSensorUnit.config.Oid = Oid_p1;
            if (theSensorUnit.config.Sn_Oid_Crc == (byte)CRC8.compute(theSensorUnit.RomCode, 3, 4, 0))
            {
                theSensorUnit.config.Sn = Sn;
                theSensorUnit.config.Oid = Oid_p1;
            }
            else
            {
                theSensorUnit.config.Sn = 0;
                theSensorUnit.config.Oid = 0;
            }
        }
        /// <summary>
        /// Rescans the bus. DallasFind fills the same buffer with each next ROM code. A negative
        /// return ends the scan at once, zero processes the code just read and stops, and a
        /// positive return continues.
        /// </summary>
        void Find()
        {
            SensorUnit t;
            byte[] newRomCode = new byte[8];
            sbyte ret;
            int i;
            for (i = 0; i < 8; i++)
            {
                newRomCode[i] = 0;
            }
            for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
            {
                t.active_flag = false;
            }
            do
            {
                ret = theUsbDemoDevice.DallasFind(ref newRomCode);
                if (ret < 0)
                    break;
                // A known code keeps its unit object and is only re-initialised; an unknown code
                // gets a new unit chosen by the first byte.
                SensorUnit t2 = this.GetSensorUnit(ref newRomCode);
                if (t2 == null)
                {
                    // For other family codes the continue jumps to the ret > 0 test, so they are
                    // never added or marked active.
                    if (newRomCode[0] == 0x28)//ds18B20
                    {
                        t2 = new Sensor_DS18B20(this, ref newRomCode);
                        t2.SensorInit();
                    }
                    else if (newRomCode[0] == 0x26)
                    {
                        t2 = new Sensor_PeldeZaUNI(this, ref newRomCode);
                        t2.SensorInit();
                        // After SensorInit, a config.Type of 0 swaps the generic unit for a
                        // Sensor_Humid one, which is then initialised again.
                        if (t2.config.Type == 0)
                        {
                            t2 = new Sensor_Humid(this, ref newRomCode);
                            t2.SensorInit();
                        }
                    }
                    else if (newRomCode[0] == 0x27)
                    {
                        t2 = new Sensor_PeldeZaUNI(this, ref newRomCode);
                        t2.SensorInit();
                        if (t2.config.Type == 0)
                        {
                            t2 = new Sensor_Humid(this, ref newRomCode);
                            t2.SensorInit();
                        }
                    }
                    else
                        continue;
                    // RomCode2SN relies on the Sn_Oid_Crc that SensorInit has just read.
                    RomCode2SN(ref t2);
                    AddSensorUnit(ref t2);
                }
                else
                {
                    t2.SensorInit();
                    RomCode2SN(ref t2);
                }
                t2.active_flag = true;
            } while (ret > 0);
            // Units not reported in this scan still have active_flag false and are unlinked here.
            CleanSensorUnit();
        }
        delegate void ListViewSetValueDelegate(ref string RomCode, string Type, string Value);
        /// <summary>
        /// When called off the UI thread, it re-posts itself there with BeginInvoke and returns. It
        /// then sets the type and value text on the row whose first column equals RomCode; a code
        /// with no row changes nothing.
        /// </summary>
        void ListViewSetValue(ref string RomCode, string Type, string Value)
        {
            if (this.mainForm.listView_Sensor.InvokeRequired)
            {
                this.mainForm.listView_Sensor.BeginInvoke(new ListViewSetValueDelegate(ListViewSetValue), new object[] { RomCode, Type, Value });
                return;
            }
            foreach (ListViewItem item in this.mainForm.listView_Sensor.Items)
            {
                if (item.SubItems[0].Text == RomCode)
                {
                    item.SubItems[1].Text = Type;
                    item.SubItems[2].Text = Value;
                    break;
                }
            }
        }
        /// <summary>
        /// Works on list view items with no InvokeRequired check, so it needs to be called on the
        /// UI thread.
        /// </summary>
        public void UpdateListView()
        {
            int i = 0;
            SensorUnit t;
            // Removes rows whose text matches no unit, restarting at index 0 after each removal
            // because removal shifts the indices.
            while (i < this.mainForm.listView_Sensor.Items.Count)
            {
                ListViewItem item = this.mainForm.listView_Sensor.Items[i];
                bool isInActiveSensor = true;
                for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
                {
                    if (item.Text == t.sRomCode)
                        isInActiveSensor = false;
                }
                if (isInActiveSensor == true)
                {
                    item.Remove();
                    i = 0;
                    continue;
                }
                else
                    i++;
            }

            // Updates the name and value of matching rows, and appends one row per unit that has
            // no row yet.
            for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
            {
                bool addFlag = true;
                foreach (ListViewItem item in this.mainForm.listView_Sensor.Items)
                {
                    if (item.SubItems[0].Text == t.sRomCode)
                    {
                        addFlag = false;
                        if (item.SubItems[1].Text != t.config.AD_Name)
                            item.SubItems[1].Text = t.config.AD_Name;
                        if (item.SubItems[2].Text != t.config.formValue)
                            item.SubItems[2].Text = t.config.formValue;
                    }
                }
                if (addFlag)
                {
                    ListViewItem item = new ListViewItem(t.sRomCode);
                    item.SubItems.Add(t.config.AD_Name);
                    item.SubItems.Add(t.config.formValue);
                    this.mainForm.listView_Sensor.Items.Add(item);
                }
            }
        }
        /// <summary>
        /// Closes any open log first, and a null filename then only stops logging. Otherwise it
        /// deletes any existing file of that name and creates a new one. A null filename with no
        /// log open reaches CreateText, which throws. Errors are shown in a message box and give
        /// -1; success gives 0.
        /// </summary>
        public int SensorLog(string filename)
        {
            int Ret = 0;
            try
            {
                if (this.FileLog != null)
                {
                    this.FileLog.Close();
                    this.FileLog = null;
                    // Clearing the last header makes LogProcess write a header at the top of the
                    // next file.
                    this.LastHeaderString = null;
                    if (filename == null)
                        return Ret;
                }
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                this.FileLog = File.CreateText(filename);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Open LogFile Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Ret = -1;
            }
            return Ret;
        }
        /// <summary>
        /// Runs once per Process pass. The header has two columns per unit, value and "Int" value,
        /// and is written only when it differs from the last one, so it repeats whenever units or
        /// names change. Each row is the time, then each unit's value and AD value with the unit
        /// text cut at the last space; "12.5 C" logs as "12.5" and "---" stays.
        /// </summary>
        private void LogProcess()
        {
            if (this.FileLog == null)
                return;
            string HeaderString = "Time";
            for (SensorUnit pWorkSensorUnit = this.theSensorUnit; pWorkSensorUnit != null; pWorkSensorUnit = pWorkSensorUnit.theNextSensorUnit)
            {
                string str = String.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}", pWorkSensorUnit.RomCode[0],
                        pWorkSensorUnit.RomCode[1], pWorkSensorUnit.RomCode[2], pWorkSensorUnit.RomCode[3],
                        pWorkSensorUnit.RomCode[4], pWorkSensorUnit.RomCode[5], pWorkSensorUnit.RomCode[6],
                        pWorkSensorUnit.RomCode[7]);
                HeaderString += ";" + str + ", " + pWorkSensorUnit.config.AD_Name + ", " + pWorkSensorUnit.config.AD_Unit;
                HeaderString += ";" + str + ", Int " + pWorkSensorUnit.config.AD_Name + ", " + pWorkSensorUnit.config.AD_Unit;
            }
            if (this.LastHeaderString != HeaderString)
            {
                this.LastHeaderString = HeaderString;
                this.FileLog.WriteLine(HeaderString);
            }
            int DateFlag = 1;
            for (SensorUnit pWorkSensorUnit = this.theSensorUnit; pWorkSensorUnit != null; pWorkSensorUnit = pWorkSensorUnit.theNextSensorUnit)
            {
                // The timestamp is written once per row; with no units the row is just an empty
                // line.
                if (DateFlag == 1)
                {
                    this.FileLog.Write((DateTime.Now));
                    DateFlag = 0;
                }
                string value = pWorkSensorUnit.config.formValue;
                if (value != "---")
                {
                    int posp = value.LastIndexOf(' ');
                    if (posp >= 0) value = value.Remove(posp);
                }
                string AD_value = pWorkSensorUnit.config.formADValue;
                if (AD_value != "---")
                {
                    int posp = AD_value.LastIndexOf(' ');
                    if (posp >= 0) AD_value = AD_value.Remove(posp);
                }
                this.FileLog.Write(";" + value + ";" + AD_value);
            }
            this.FileLog.WriteLine("");
        }
        /// <summary>
        /// Takes seconds as text, so "1.5" gives 1500 ms. It sets the event so the waiting pass
        /// starts at once. Negative values and text that does not parse leave the period unchanged.
        /// </summary>
        public void SetReadPeriod(string time)
        {
            try
            {
                int period = (int)(Convert.ToDouble(time) * 1000);
                if (period < 0)
                    return;
                ReadPeriod = period;
                Sensor.mre.Set();
            }
            catch (Exception)
            {
            }
        }
        public void ManualRead()
        {
            Sensor.mre.Set();
        }

        /// <summary>
        /// Static, so one Set wakes the Process thread of every Sensor instance.
        /// </summary>
        static ManualResetEvent mre = new ManualResetEvent(false);
        void Process()
        {
            SensorUnit t;
            while (true)
            {
                // Returns after ReadPeriod ms or as soon as the event is set. The Reset matters
                // because a manual-reset event stays signalled, and without it every later wait
                // would return immediately.
                Sensor.mre.WaitOne(ReadPeriod);
                Sensor.mre.Reset();
                sensor_mutex.WaitOne();
                // The loop breaks at the first unit not in IDLE, so t ends null only when every
                // unit is IDLE or the list is empty; autoscan rescans only then.
                for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
                {
                    if (t.Action != SensorUnit.SENSOR_ACTION.IDLE)
                        break;
                }
                if (t == null && mainForm.checkBox_Autoscan.Checked == true)
                {
                    SensorFind = true;
                }
                if (SensorFind)
                {

                    Find();
                    SensorFind = false;
                }
                for (t = theSensorUnit; t != null; t = t.theNextSensorUnit)
                {
                    // Clearing SaveConfig and SaveSensorUnit makes the save run once. The unit
                    // goes back to IDLE to start a new cycle, and after the pause SensorInit
                    // rereads what was written.
                    if (this.SaveSensorUnit == t && this.SaveConfig != null)
                    {
                        t.SaveSensorConfig(this.SaveConfig);
                        this.SaveConfig = null;
                        t.Action = SensorUnit.SENSOR_ACTION.IDLE;
                        this.SaveSensorUnit = null;
                        Thread.Sleep(500);
                        t.SensorInit();
                        t.ReloadConfig = false;
                        t.config.ReloadDialog_Flag = true;
                    }
                    // The ID is written only when it has exactly 8 bytes, but the request is
                    // cleared either way. The rescan then adds the unit under its new code and
                    // drops the old entry.
                    if (this.SaveSensorUnit == t && this.newRomCode != null)
                    {
                        if (this.newRomCode.Length == 8)
                            t.SaveSensorSerialID(ref this.newRomCode);
                        this.SaveSensorUnit = null;
                        this.newRomCode = null;
                        Thread.Sleep(500);
                        SensorFind = true;
                    }
                    if (t.ReloadConfig)
                    {
                        t.SensorInit();
                        t.ReloadConfig = false;
                        t.config.ReloadDialog_Flag = true;
                    }
                    // IDLE moves to CONVERT, CONVERT starts a conversion and moves to OK, and OK
                    // reads a value and stays there while reads succeed. A unit found in pass N
                    // reaches IDLE in N, CONVERT in N+1 and OK in N+2, and gives its first value
                    // in N+3.
                    switch (t.Action)
                    {
                        case SensorUnit.SENSOR_ACTION.IDLE:
                            t.Action = SensorUnit.SENSOR_ACTION.CONVERT;
                            break;
                        case SensorUnit.SENSOR_ACTION.CONVERT:
                            {
                                t.Conv();
                                t.Action = SensorUnit.SENSOR_ACTION.OK;
                            }
                            break;
                        case SensorUnit.SENSOR_ACTION.OK:
                            {
                                int Value = 0, ADValue = 0;
                                if (!t.GetValue(ref Value, ref ADValue))
                                {
                                    t.config.formValue = "---";
                                    t.Action = SensorUnit.SENSOR_ACTION.IDLE;
                                    break;
                                }

                                // Value goes to mainForm.mltostre with config.Exponent; for the
                                // DS18B20 unit, Value is in thousandths and Exponent is -3.
                                t.config.formValue = mainForm.mltostre(Value, t.config.Exponent) + " " + t.config.AD_Unit;
                                t.Conv();
                            }
                            break;
                        default:
                            {
                                t.Action = SensorUnit.SENSOR_ACTION.IDLE;
                            }
                            break;
                    }
                }
                // Logged while the mutex is still held, so the row matches this pass's values.
                LogProcess();
                sensor_mutex.ReleaseMutex();
            }
        }
    }

    /// <summary>
    /// A form holding a single list box; Dispose also releases the designer's component container.
    /// </summary>
    public class SensorList : Form
    {
        private System.ComponentModel.IContainer components;

        public SensorList()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(290, 80);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(498, 264);
            this.listBox1.TabIndex = 0;
            // 
            // SensorList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(901, 555);
            this.Controls.Add(this.listBox1);
            this.Name = "SensorList";
            this.Text = "SensorList";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox listBox1;
    }
}
