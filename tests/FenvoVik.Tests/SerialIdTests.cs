/*
 * Tests that entering a new serial ID for a selected sensor row replaces its code in the sensor
 * list, and that bad entries leave everything unchanged. Each test opens a scanned window from Ui,
 * selects a row, types into textBox_SerialID and clicks button_SerialID, then polls the list.
 */
using Xunit;
using FenvoVik;

public class SerialIdTests
{
    [Fact]
    public void New_serial_IDs_replace_the_old_codes()
    {
        using (mainForm form = Ui.Scanned(Ui.DS18B20, Ui.ADUni))
        {
            Ui.Select(form, Ui.DS18B20);
            Assert.Equal(Ui.DS18B20, Ui.Text(form, "textBox_SerialID"));
            // The code typed here ends in 00, but the row expected to replace it ends in 56, so
            // the last byte shown is not the one typed.
            Ui.Type(form, "textBox_SerialID", "2811223344556600");
            Ui.Click(form, "button_SerialID");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "2811223344556656") != null && Ui.Row(form, Ui.DS18B20) == null));

            Ui.Select(form, Ui.ADUni);
            Ui.Type(form, "textBox_SerialID", "26FFEEDDCCBBAA99");
            Ui.Click(form, "button_SerialID");
            // The entry is typed in upper case, but the new row is matched in lower case.
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "26ffeeddccbbaa99") != null && Ui.Row(form, Ui.ADUni) == null));
            // Renaming replaces rows instead of adding them, so the list still holds two.
            Assert.Equal(2, form.listView_Sensor.Items.Count);
        }
    }

    [Fact]
    public void A_wrong_length_changes_nothing_and_no_hex_is_told()
    {
        using (mainForm form = Ui.Scanned(Ui.DS18B20))
        {
            Ui.Select(form, Ui.DS18B20);
            Ui.Type(form, "textBox_SerialID", "281122");
            // This click is not wrapped in Accept, so the short entry must open no dialog, or the
            // test would block here.
            Ui.Click(form, "button_SerialID");
            Ui.Type(form, "textBox_SerialID", "28112233445566zz");
            // Accept returns the captions of the dialogs it answered, each followed by a
            // semicolon, so exactly one message box is expected.
            Assert.Equal("Not a hex serial ID;", Ui.Accept(() => Ui.Click(form, "button_SerialID")));
            // Gives the window's read loop time to act on any queued change before the checks
            // below.
            Ui.Pump(2);

            Assert.Null(form.theSensor.newRomCode);
            Assert.Single(form.listView_Sensor.Items);
            Assert.NotNull(Ui.Row(form, Ui.DS18B20));
        }
    }
}
