/*
 * Tests that a template of sensor options and eight calibration points can be stored and restored
 * in memory, and saved to and loaded from an XML file. Fill writes a value into each field that is
 * its own name plus a prefix. Hold then checks which fields carry which prefix, so any field
 * restored from the wrong source shows up.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using FenvoVik;

public class TemplateTests
{
    static readonly string[] Options = { "textBox_Name", "textBox_ADUnit", "textBox_Exponent", "textBox_LimitMin", "textBox_LimitMax" };
    /// <summary>
    /// Holds 16 names, interleaved as textBox_From1, textBox_To1, through textBox_To8.
    /// </summary>
    static readonly string[] Points = Enumerable.Range(1, 8).SelectMany(i => new[] { "textBox_From" + i, "textBox_To" + i }).ToArray();

    static void Fill(mainForm form, string[] fields, string prefix)
    {
        foreach (string field in fields)
            Ui.Type(form, field, prefix + field);
    }

    static bool Hold(mainForm form, string[] fields, string prefix)
    {
        return fields.All(field => Ui.Text(form, field) == prefix + field);
    }

    [Fact]
    public void Restore_options_and_restore_calibration_bring_back_their_own_fields()
    {
        using (mainForm form = Ui.Start())
        {
            // Fills all fields, stores them as the template, then overwrites them, so each restore
            // below must bring back the "set " values.
            Fill(form, Options.Concat(Points).ToArray(), "set ");
            Ui.Click(form, "button_SetTemplate");
            Fill(form, Options.Concat(Points).ToArray(), "changed ");

            // Restoring options alone leaves the calibration points at their changed values.
            Ui.Click(form, "button_RestoreOptions");
            Assert.True(Hold(form, Options, "set ") && Hold(form, Points, "changed "));
            Ui.Click(form, "button_RestoreCalibration");
            Assert.True(Hold(form, Options.Concat(Points).ToArray(), "set "));
        }
    }

    [Fact]
    public void Saved_template_loads_all_points_or_options()
    {
        using (mainForm form = Ui.Start())
        {
            // Reserves a unique temporary path, then deletes the file, so it exists only if the
            // save dialog writes it.
            string file = Path.GetTempFileName();
            File.Delete(file);
            Fill(form, Options.Concat(Points).ToArray(), "saved ");
            Ui.Accept(() => Ui.Click(form, "button_SaveTemplate"), file);

            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            // Field values go under element names that differ from the control names, here
            // Limit_Max for textBox_LimitMax.
            Assert.Equal("saved textBox_LimitMax", xml.SelectSingleNode("/Template/SensorOptions/Limit_Max").InnerText);
            // Index 7 is the eighth Point node, whose id is "8", so it carries the From8 and To8
            // values.
            XmlNode point = xml.SelectNodes("/Template/CalibrationPoints/Point")[7];
            Assert.Equal(new[] { "8", "saved textBox_From8", "saved textBox_To8" }, new[] { point["id"].InnerText, point["From"].InnerText, point["To"].InnerText });

            System.Windows.Forms.ComboBox choice = Ui.Get<System.Windows.Forms.ComboBox>(form, "comboBox_LoadOp");
            // comboBox_LoadOp index 0 loads both groups, 1 only the points, and 2 only the
            // options; the other group must keep its changed values.
            foreach (var load in new[] { new { Choice = 0, Loaded = Options.Concat(Points), Kept = new string[0] },
                new { Choice = 1, Loaded = Points.AsEnumerable(), Kept = Options }, new { Choice = 2, Loaded = Options.AsEnumerable(), Kept = Points } })
            {
                // Each pass first overwrites every field, so values loaded on an earlier pass
                // cannot make a later check pass.
                Fill(form, Options.Concat(Points).ToArray(), "changed ");
                choice.SelectedIndex = load.Choice;
                Ui.Accept(() => Ui.Click(form, "button_LoadTemplate"), file);
                // The selected combo box text is passed as the failure message, to show which load
                // choice failed.
                Assert.True(Hold(form, load.Loaded.ToArray(), "saved ") && Hold(form, load.Kept, "changed "), choice.Text);
            }
        }
    }
}
