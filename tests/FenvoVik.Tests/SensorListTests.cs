/*
 * Tests of the sensor list: a scan lists each sensor on the bus with its type and formatted value,
 * autoscan picks up a sensor only while none is read, and the info label shows a binary input's
 * resistance.
 */
using System.IO;
using Xunit;
using FenvoVik;

public class SensorListTests
{
    [Fact]
    public void Scan_lists_every_sensor_with_name_and_value()
    {
        using (mainForm form = Ui.Start(Ui.Bus(Ui.DS18B20, Ui.ADUni, Ui.Humid, Ui.PT100)))
        {
            Ui.Pump(1);
            // No sensor is listed before Scan, although the bus file already names four.
            Assert.Empty(form.listView_Sensor.Items);
            Ui.Click(form, "button_Scan");

            Assert.True(Ui.WaitFor(() => Ui.Value(form, Ui.DS18B20) == 23.5.ToString("F3") + " C" && Ui.Value(form, Ui.Humid) == 50.1.ToString("F1") + " %"
                && Ui.Value(form, Ui.PT100) == 21.5.ToString("F2") + " C" && Ui.Value(form, Ui.ADUni) == "1234 "));
            Assert.Equal(4, form.listView_Sensor.Items.Count);
            Assert.Equal("Temp", Ui.Row(form, Ui.DS18B20).SubItems[1].Text);
            Assert.Equal("Humid", Ui.Row(form, Ui.Humid).SubItems[1].Text);
            Assert.Equal("PT100", Ui.Row(form, Ui.PT100).SubItems[1].Text);
        }
    }

    [Fact]
    public void Autoscan_finds_a_new_sensor_only_while_none_is_read()
    {
        using (mainForm form = Ui.Start())
        {
            Ui.Get<System.Windows.Forms.CheckBox>(form, "checkBox_Autoscan").Checked = true;
            Ui.Pump(1);
            File.WriteAllLines(Ui.BusFile, Ui.Bus(Ui.DS18B20));
            Assert.True(Ui.WaitFor(() => Ui.Value(form, Ui.DS18B20) == 23.5.ToString("F3") + " C"));

            File.WriteAllLines(Ui.BusFile, Ui.Bus(Ui.DS18B20, Ui.Humid));
            Ui.Pump(2);
            // Humid, added to the file later, stays unlisted until Scan is clicked.
            Assert.Null(Ui.Row(form, Ui.Humid));
            Ui.Click(form, "button_Scan");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, Ui.Humid) != null));
        }
    }

    [Fact]
    public void A_binary_input_shows_the_resistance_of_the_page_that_it_recalls()
    {
        // PeldeZa-UNI "Binary Input": page 1 = 10000 ohm, page 2 empty
        using (mainForm form = Ui.Start("26B1B2B3B4B5B6B4 info=02010200 1=1027000000000000"))
        {
            Ui.Click(form, "button_Scan");
            Ui.Select(form, "26b1b2b3b4b5b6b4");
            // The label's AD value line is formADValue, which timer_Update_Tick writes.
            Assert.True(Ui.WaitFor(() => Ui.Text(form, "label_Info").Contains("AD value: 10000 \u03a9")));
        }
    }
}
