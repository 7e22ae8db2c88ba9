/*
 * xUnit tests that drive mainForm against the simulated bus: they fill the edit fields, press
 * buttons, then check what the form shows once the config comes back and the bytes that land in
 * the sensors' memory pages. The helpers pair calibration boxes by index and detect a reload by
 * blanking the first point.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;
using DalSemi.Utils;
using FenvoVik;

public class ConfigTests
{
    /// <summary>
    /// from and to go pairwise into boxes 1 to n, so both arrays need the same length, at most
    /// eight.
    /// </summary>
    static void TypePoints(mainForm form, string[] from, string[] to)
    {
        for (int i = 0; i < from.Length; i++)
        {
            Ui.Type(form, "textBox_From" + (i + 1), from[i]);
            Ui.Type(form, "textBox_To" + (i + 1), to[i]);
        }
    }

    static string[] Points(mainForm form, string side)
    {
        return Enumerable.Range(1, 8).Select(i => Ui.Text(form, "textBox_" + side + i)).ToArray();
    }

    // Save, then wait for the window to fill the fields again from the sensor
    static void SaveAndReload(mainForm form)
    {
        Ui.Click(form, "button_Save");
        // With textBox_Name and textBox_From1 blank, only FillFields, run when the reloaded config
        // raises ReloadDialog_Flag, can put text back, so a nonempty From1 marks the reload; the
        // saved config therefore needs a first point.
        Ui.Type(form, "textBox_Name", "");
        Ui.Type(form, "textBox_From1", "");
        Assert.True(Ui.WaitFor(() => Ui.Text(form, "textBox_From1") != ""));
    }

    [Fact]
    public void PeldeZaUNI_options_and_points_saved_come_back_and_calibrate_its_value()
    {
        using (mainForm form = Ui.Scanned(Ui.ADUni))
        {
            Ui.Select(form, Ui.ADUni);
            // An unset point is int.MaxValue, which FillFields shows as an empty box.
            Assert.Equal("", Ui.Text(form, "textBox_From1"));
            Ui.Type(form, "textBox_Name", "Volt");
            Ui.Type(form, "textBox_ADUnit", "V");
            Ui.Type(form, "textBox_Exponent", "-1");
            Ui.Type(form, "textBox_LimitMin", "-20");
            Ui.Type(form, "textBox_LimitMax", "500");
            // a blank config shows points at the default exponent -3; the saved one at the sensor's own, 0
            TypePoints(form, new[] { 0.1, 1.0, 2.0 }.Select(v => v.ToString("F3")).ToArray(), new[] { 0.05, 0.5, 1.0 }.Select(v => v.ToString("F3")).ToArray());
            SaveAndReload(form);

            Assert.Equal(new[] { "Volt", "V", "-1", "-20", "500" }, new[] { "textBox_Name", "textBox_ADUnit", "textBox_Exponent", "textBox_LimitMin", "textBox_LimitMax" }.Select(name => Ui.Text(form, name)));
            // Typed "0.100" became 100 through stretoml at exponent -3, and mltostre at exponent 0
            // shows 100 as "100"; "0.050" likewise comes back as "50".
            Assert.Equal(new[] { "100", "1000", "2000" }, Points(form, "From").Take(3));
            Assert.Equal(new[] { "50", "500", "1000" }, Points(form, "To").Take(3));
            Assert.True(Ui.WaitFor(() => Ui.Value(form, Ui.ADUni) == 61.7.ToString("F1") + " V"));

            // Pages 3 to 7 joined give 40 bytes: the name is read at offset 30, and byte 39 must
            // be the CRC8 of bytes 0 to 38 with seed 0x55.
            byte[] config = Enumerable.Range(3, 5).SelectMany(page => Ui.Page(form, Ui.ADUni, page)).ToArray();
            Assert.Equal("Volt", Encoding.ASCII.GetString(config, 54 - 24, 4));
            Assert.Equal((byte)CRC8.compute(config, 0, 39, 0x55), config[39]);
        }
    }

    [Fact]
    public void DS18B20_eight_points_saved_come_back()
    {
        using (mainForm form = Ui.Scanned(Ui.DS18B20))
        {
            Ui.Select(form, Ui.DS18B20);
            // -20.125, -10.125 and so on up to 49.875; compared as whole strings, so each must
            // come back exactly, with the same culture separator that mltostre uses.
            string[] from = Enumerable.Range(0, 8).Select(i => (i * 10 - 20.125).ToString("F3")).ToArray();
            string[] to = Enumerable.Range(0, 8).Select(i => (i * 10 - 19.5).ToString("F3")).ToArray();
            TypePoints(form, from, to);
            SaveAndReload(form);

            Assert.Equal(from, Points(form, "From"));
            Assert.Equal(to, Points(form, "To"));
        }
    }

    [Fact]
    public void Humidity_points_are_written_to_pages_8_to_15()
    {
        using (mainForm form = Ui.Scanned(Ui.Humid))
        {
            Ui.Select(form, Ui.Humid);
            TypePoints(form, Enumerable.Range(1, 8).Select(i => (i * 10).ToString("F3")).ToArray(), Enumerable.Range(1, 8).Select(i => (i * 11).ToString("F3")).ToArray());
            Ui.Click(form, "button_Save");

            // The wait watches page 15 alone: bytes 4 to 7 hold point 8's To as an Int32, 88
            // scaled by 1000 to 88000. Each page 8+i holds point i's From then To, so 10 becomes
            // 10000 and 11 becomes 11000.
            Assert.True(Ui.WaitFor(() => BitConverter.ToInt32(Ui.Page(form, Ui.Humid, 15), 4) == 88000));
            for (int i = 0; i < 8; i++)
            {
                byte[] page = Ui.Page(form, Ui.Humid, 8 + i);
                Assert.Equal((i + 1) * 10000, BitConverter.ToInt32(page, 0));
                Assert.Equal((i + 1) * 11000, BitConverter.ToInt32(page, 4));
            }
        }
    }

    [Fact]
    public void PT100_resistance_is_written_to_page_126()
    {
        using (mainForm form = Ui.Scanned(Ui.PT100))
        {
            Ui.Select(form, Ui.PT100);
            Ui.Type(form, "textBox_Resistance", "10850");
            Ui.Click(form, "button_Resistance");

            // The resistance is expected unscaled as an Int32 in the first four bytes of page 126.
            Assert.True(Ui.WaitFor(() => BitConverter.ToInt32(Ui.Page(form, Ui.PT100, 126), 0) == 10850));
        }
    }

    [Fact]
    public void A_field_that_is_no_number_is_told_and_nothing_saved()
    {
        using (mainForm form = Ui.Scanned(Ui.ADUni))
        {
            Ui.Select(form, Ui.ADUni);
            Ui.Type(form, "textBox_Name", "Volt");
            Ui.Type(form, "textBox_Exponent", "x");

            Assert.Equal("Not a number;", Ui.Accept(() => Ui.Click(form, "button_Save")));
            // As button_Save_Click returns before setting SaveConfig, pages 3 to 7 must still be
            // all zero after 1.5 s.
            Ui.Pump(1.5);
            Assert.All(Enumerable.Range(3, 5), page => Assert.Equal(new byte[8], Ui.Page(form, Ui.ADUni, page)));
        }
    }

    [Fact]
    public void A_save_that_a_sensor_gone_from_the_bus_does_not_take_is_no_success()
    {
        using (mainForm form = Ui.Scanned(Ui.ADUni, Ui.Humid))
        {
            SensorUnit[] units = new[] { Ui.ADUni, Ui.Humid }.Select(rom => { Ui.Select(form, rom); return form.theSensor.ActiveSensorUnit; }).ToArray();
            System.IO.File.WriteAllText(Ui.BusFile, "");
            Ui.Click(form, "button_Scan");
            Assert.True(Ui.WaitFor(() => form.listView_Sensor.Items.Count == 0));

            form.theSensor.sensor_mutex.WaitOne();
            byte[] newRomCode = new byte[8];
            // With the bus file emptied, each unit kept from before must return -1 on a direct
            // save of config or serial ID; sensor_mutex is held around these calls as the form
            // holds it around SensorLog.
            Assert.All(units, unit => Assert.Equal(-1, unit.SaveSensorConfig(unit.config)));
            Assert.All(units, unit => Assert.Equal(-1, unit.SaveSensorSerialID(ref newRomCode)));
            form.theSensor.sensor_mutex.ReleaseMutex();
        }
    }
}
