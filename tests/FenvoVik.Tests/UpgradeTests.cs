/*
 * Tests the firmware upgrade dialog opened from the main window: uploading a generated SHWG file
 * to the selected sensor, setting and reading a device type, and rejecting bad input. Shwg builds
 * the file with a checksum that can be made wrong on purpose and a tail that can be cut off.
 * Upgrade opens the dialog through Ui.Modal, runs the given steps on it in order and returns the
 * text of textBoxLog before closing it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using FenvoVik;

public class UpgradeTests
{
    // header of 16 bytes, then 4 blocks of 16 data bytes, 2 checksum bytes and a number, less the last cut bytes
    static string Shwg(int checksumFix, int cut = 0)
    {
        // Makes 92 bytes: 16 of header plus 4 blocks of 19.
        byte[] file = new byte[16 + 4 * 19];
        new byte[] { 0x53, 0x48, 0x57, 0x47, 0, 16, 16, 0, 4, 0, 64, 0 }.CopyTo(file, 0);
        int dataSum = 0;
        for (int block = 0; block < 4; block++)
            for (int i = 0; i < 19; i++)
            {
                // Bytes 0 to 15 of a block are data, block*40 + i*7; for example block 1, byte 2
                // gives 54. Bytes 16 and 17 are 0xA5, and byte 18 is the block's number.
                file[16 + block * 19 + i] = (byte)(i < 16 ? block * 40 + i * 7 : i == 18 ? block : 0xA5);
                // Only the 16 data bytes of each block are summed; the 0xA5 bytes and block
                // numbers are left out.
                dataSum += i < 16 ? file[16 + block * 19 + i] : 0;
            }
        BitConverter.GetBytes((ushort)dataSum).CopyTo(file, 12);
        // The cut happens before the checksum below, so the checksum covers the shortened file.
        Array.Resize(ref file, file.Length - cut);
        // Bytes 14 and 15 are still zero here, so the sum covers every other byte, including the
        // data sum written at offset 12. A nonzero checksumFix shifts the stored value away from
        // that sum, which the invalid file test expects to be rejected.
        BitConverter.GetBytes((ushort)(0x1234 + checksumFix + file.Sum(b => b))).CopyTo(file, 14);
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, file);
        return path;
    }

    // opens the upgrade dialog from the main window, does steps in it and returns its log
    static string Upgrade(mainForm form, params Action<Form>[] steps)
    {
        // The log is captured inside the callback, because Modal returns dialog captions, not the
        // dialog's text.
        string log = null;
        Ui.Modal(() => Ui.Click(form, "button_Upgrade"), dialog =>
        {
            foreach (Action<Form> step in steps)
                step(dialog);
            log = Ui.Text(dialog, "textBoxLog");
            // Closing the dialog ends its modal loop, so the Upgrade click returns and Modal can
            // stop its timer.
            dialog.Close();
        });
        return log;
    }

    [Fact]
    public void The_selected_sensor_is_upgraded_from_an_SHWG_file()
    {
        using (mainForm form = Ui.Scanned(Ui.ADUni))
        {
            Ui.Select(form, Ui.ADUni);
            // The first step checks that the dialog was given the ROM code of the row selected in
            // the main window.
            string log = Upgrade(form, dialog => Assert.Equal(Ui.ADUni, Ui.Text(dialog, "textBox_SerID1")),
                dialog => Ui.Type(dialog, "textBoxFwFilename", Shwg(0)), dialog => Ui.Click(dialog, "buttonFwUpgrade"));

            Assert.Equal("Done", log);

            // a last block short of its number is sent filled up with 0xFF
            log = Upgrade(form, dialog => Ui.Type(dialog, "textBoxFwFilename", Shwg(0, 1)), dialog => Ui.Click(dialog, "buttonFwUpgrade"));
            Assert.Equal("Done", log);
        }
    }

    [Fact]
    public void Set_type_then_get_type_and_no_sensor_in_the_bootloader()
    {
        using (mainForm form = Ui.Scanned(Ui.ADUni))
        {
            Ui.Select(form, Ui.ADUni);
            string log = Upgrade(form, dialog => Ui.Type(dialog, "textBoxType", "5"), dialog => Ui.Click(dialog, "buttonSetType"), dialog => Ui.Click(dialog, "buttonGetType"));
            Assert.Equal("Update Device Type OK, current key = 5\r\nDevice Type = 5\r\n", log);

            // With no row selected, the dialog has no sensor to put into program mode. Pump lets
            // the window process the deselection first.
            Ui.Row(form, Ui.ADUni).Selected = false;
            Ui.Pump(1);
            log = Upgrade(form, dialog => Ui.Click(dialog, "buttonGetType"));
            Assert.Equal("Program Mode Init failed, return code = 255\r\n", log);
        }
    }

    [Fact]
    public void An_invalid_or_missing_file_is_not_upgraded()
    {
        using (mainForm form = Ui.Scanned(Ui.ADUni))
        {
            Ui.Select(form, Ui.ADUni);
            // Shwg(1) makes the stored checksum one more than the computed sum.
            string log = Upgrade(form, dialog => Ui.Type(dialog, "textBoxFwFilename", Shwg(1)), dialog => Ui.Click(dialog, "buttonFwUpgrade"));
            Assert.Equal("The source is not a valid SHWG file !", log);

            log = Upgrade(form, dialog => Ui.Type(dialog, "textBoxFwFilename", "/nonexistent/fw.shwg"), dialog => Ui.Click(dialog, "buttonFwUpgrade"));
            Assert.Equal("Firmware file load Error !\r\n", log);

            // a file too short for its header and a type that is no number fail, and the sensors are read on
            string shortFile = Path.GetTempFileName();
            // Eight zero bytes are shorter than the 16-byte header.
            File.WriteAllBytes(shortFile, new byte[8]);
            log = Upgrade(form, dialog => Ui.Type(dialog, "textBoxFwFilename", shortFile), dialog => Ui.Click(dialog, "buttonFwUpgrade"),
                dialog => Ui.Type(dialog, "textBoxType", "x"), dialog => Assert.ThrowsAny<Exception>(() => Ui.Click(dialog, "buttonSetType")));
            Assert.Equal("The source is not a valid SHWG file !", log);
            // Rewrites the bus file the window reads, adding a second sensor, so the scan below
            // proves the window still reads the bus after the failed actions.
            File.WriteAllLines(Ui.BusFile, Ui.Bus(Ui.ADUni, Ui.DS18B20));
            Ui.Click(form, "button_Scan");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, Ui.DS18B20) != null));
        }
    }
}
