using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FenvoVik;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Opens the program's main window on a bus file of the test's own and works it as a user does.
static class Ui
{
    /// <summary>
    /// ROM codes as 16 hex digits. Bus matches them against the start of the bus.txt lines, and
    /// Page parses them into 8 bytes.
    /// </summary>
    public const string DS18B20 = "28a1b2c3d4e5f6ac", ADUni = "2611223344556629", Humid = "26aabbccddee0118", PT100 = "27010203040506dc";

    // the lines of the shipped bus.txt that hold these sensors
    public static string[] Bus(params string[] romCodes)
    {
        return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bus.txt"))
            .Where(line => romCodes.Any(rom => line.StartsWith(rom, StringComparison.OrdinalIgnoreCase))).ToArray();
    }

    /// <summary>
    /// Every Start writes a new file here. A test may write new lines into it to change the bus the
    /// open window sees.
    /// </summary>
    public static string BusFile;
    static Sensor previous;

    public static mainForm Start(params string[] busLines)
    {
        // the read loop of the window before stops at its mutex, so that it no longer resets the wake-up event that all share
        Sensor old = previous;
        if (old != null)
            new Thread(() => { old.sensor_mutex.WaitOne(); Thread.Sleep(Timeout.Infinite); }) { IsBackground = true }.Start();
        // Each window gets a new file, so no test sees another test's bus.
        BusFile = Path.GetTempFileName();
        File.WriteAllLines(BusFile, busLines);
        // This is set before the window is made, so it is in place for anything the window reads
        // at start.
        Environment.SetEnvironmentVariable("ONEWIRE_BUS", BusFile);
        mainForm form = new mainForm();
        form.Show();
        previous = form.theSensor;
        return form;
    }

    // started, scanned, and every sensor's value shown
    public static mainForm Scanned(params string[] romCodes)
    {
        mainForm form = Start(Bus(romCodes));
        Click(form, "button_Scan");
        // A value of "---" has not been read yet. If 15 s pass first, the window is returned
        // anyway and the test's own checks fail.
        WaitFor(() => romCodes.All(rom => Value(form, rom) != null && Value(form, rom) != "---"));
        return form;
    }

    public static T Get<T>(Form form, string name) where T : Control
    {
        // Nested controls are searched too. This throws if no control has the name or if it is not
        // a T.
        return (T)form.Controls.Find(name, true)[0];
    }

    public static string Text(Form form, string name)
    {
        return Get<Control>(form, name).Text;
    }

    public static void Type(Form form, string name, string text)
    {
        Get<Control>(form, name).Text = text;
    }

    public static void Click(Form form, string name)
    {
        Get<Button>(form, name).PerformClick();
    }

    public static bool WaitFor(Func<bool> condition, double seconds = 15)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // The condition is tried before any pumping. DoEvents runs the window's messages, since
        // the tests have no message loop of their own. On timeout false is returned and nothing is
        // thrown.
        while (!condition())
        {
            if (watch.Elapsed.TotalSeconds > seconds)
                return false;
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }

    public static void Pump(double seconds)
    {
        // The condition is never true, so this pumps messages for the whole time.
        WaitFor(() => false, seconds);
    }

    public static ListViewItem Row(mainForm form, string romCode)
    {
        return form.listView_Sensor.Items.Cast<ListViewItem>().FirstOrDefault(item => item.Text == romCode);
    }

    public static string Value(mainForm form, string romCode)
    {
        ListViewItem row = Row(form, romCode);
        // Column 2 holds the value. This is null when the sensor has no row.
        return row == null ? null : row.SubItems[2].Text;
    }

    public static void Select(mainForm form, string romCode)
    {
        WaitFor(() => Row(form, romCode) != null);
        // This throws if the row did not appear within the wait.
        Row(form, romCode).Selected = true;
    }

    // does action, and inside the modal window that it opens; a later one is closed; returns their captions
    public static string Modal(Action action, Action<Form> inside)
    {
        string captions = null;
        System.Collections.Generic.List<Form> seen = new System.Collections.Generic.List<Form>();
        // A Forms timer ticks on this thread, so it fires only inside the message loop of the
        // modal window that action runs. inside must close that window, or action never returns.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 100;
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is mainForm));
            // seen keeps a window that is still open from being handled twice.
            if (dialog == null || seen.Contains(dialog))
                return;
            seen.Add(dialog);
            if (captions == null)
                inside(dialog);
            else
                dialog.Close();
            // Adding to null starts the string, so one window gives "caption;". Null is returned
            // if no window opened.
            captions += dialog.Text + ";";
        };
        timer.Start();
        action();
        timer.Stop();
        return captions;
    }

    // a message box or file dialog answered with OK; a file dialog given this file name first
    public static string Accept(Action action, string fileName = null)
    {
        return Modal(action, dialog =>
        {
            // Only an editable drop-down of the plain ComboBox type takes the name. With none,
            // only the accept button is pressed.
            ComboBox name = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name != null)
                name.Text = fileName;
            ((Button)dialog.AcceptButton).PerformClick();
        });
    }

    // memory page of a sensor, as the program reads it through its adapter
    public static byte[] Page(mainForm form, string romCode, int page)
    {
        // Two hex digits make one byte, first pair first: "28a1..." gives 0x28, 0xA1 and so on.
        byte[] rom = Enumerable.Range(0, 8).Select(i => Convert.ToByte(romCode.Substring(i * 2, 2), 16)).ToArray();
        byte[] data = new byte[8];
        // The mutex is held across both calls, so the read loop puts no bus traffic between the
        // recall and the read.
        form.theSensor.sensor_mutex.WaitOne();
        form.theSensor.theUsbDemoDevice.DallasCommand(ref rom, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, page);
        form.theSensor.theUsbDemoDevice.DallasReadScratchpad(ref rom, ref data, page);
        form.theSensor.sensor_mutex.ReleaseMutex();
        return data;
    }
}
