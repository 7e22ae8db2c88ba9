/*
 * Tests of logging through checkBox_Log: each run takes a fresh file name, checks the box with it,
 * presses the given buttons, then unchecks the box and returns the file's lines, header first.
 * They cover the header and the row values of each sensor, a cancelled dialog, and the number of
 * rows following the read period.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using FenvoVik;

public class LogTests
{
    static string[] Log(mainForm form, double seconds, params string[] clicks)
    {
        string file = Path.GetTempFileName();
        // GetTempFileName creates the file; deleting it keeps only a fresh name for the log.
        File.Delete(file);
        CheckBox log = Ui.Get<CheckBox>(form, "checkBox_Log");
        Ui.Accept(() => log.Checked = true, file);
        Assert.True(log.Checked);
        foreach (string button in clicks)
        {
            Ui.Click(form, button);
            Ui.Pump(0.4);
        }
        Ui.Pump(seconds);
        // Unchecking makes the form close the log with SensorLog(null) before the lines are read.
        log.Checked = false;
        return File.ReadAllLines(file);
    }

    [Fact]
    public void Each_read_logs_a_row_of_every_sensor_under_the_header()
    {
        using (mainForm form = Ui.Scanned(Ui.DS18B20, Ui.Humid))
        {
            Ui.Type(form, "textBox_ReadPeriod", "60");
            Ui.Pump(0.5);
            string[] lines = Log(form, 0, "button_Read", "button_Read", "button_Read");

            Assert.Equal("Time;" + Ui.DS18B20 + ", Temp, C;" + Ui.DS18B20 + ", Int Temp, C;" + Ui.Humid + ", Humid, %;" + Ui.Humid + ", Int Humid, %", lines[0]);
            // One header line plus one row for each of the three button_Read clicks; with the 60 s
            // period set above, no timed read is expected in between.
            Assert.Equal(4, lines.Length);
            foreach (string row in lines.Skip(1))
                Assert.Equal(new[] { 23.5.ToString("F3"), 23.375.ToString("F3"), 50.1.ToString("F1"), 50.1.ToString("F1") }, row.Split(';').Skip(1));
        }
    }

    [Fact]
    public void Log_stops_on_cancel_and_rows_follow_the_read_period()
    {
        using (mainForm form = Ui.Scanned(Ui.DS18B20))
        {
            CheckBox log = Ui.Get<CheckBox>(form, "checkBox_Log");
            Ui.Modal(() => log.Checked = true, dialog => dialog.CancelButton.PerformClick());
            Assert.False(log.Checked);

            Ui.Type(form, "textBox_ReadPeriod", "0.2");
            int fast = Log(form, 3).Length - 1;
            Ui.Type(form, "textBox_ReadPeriod", "2");
            Ui.Type(form, "textBox_ReadPeriod", "-1");
            Ui.Type(form, "textBox_ReadPeriod", "abc");
            int slow = Log(form, 3).Length - 1;

            // At 2 s over about 3 s, one or two rows are expected; the "-1" and "abc" typed after
            // "2" must leave that period in place for this to hold.
            Assert.InRange(slow, 1, 2);
            Assert.True(fast >= 3 * slow, fast + " rows at 0.2 s, " + slow + " at 2 s");
        }
    }
}
