using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;


namespace FenvoVik
{
    /// <summary>
    /// Copies sensor options and calibration points between the main form's text boxes, an
    /// in-memory TemplateData and XML template files. Every value stays a string, and nothing is
    /// parsed or range-checked here.
    /// </summary>
    class Template
    {
        /// <summary>
        /// Listed in the same order as the entries of comboBox_LoadOp: All, Calibration, Sensor
        /// options.
        /// </summary>
        public enum LOAD_OP
        {
            ALL,
            CALIBRATION,
            SENSOR_OPTION
        }
        public enum TEMPLATE
        {
            NONE,
            SET_CONF,
            REST_CONF,
            SET_CAL,
            REST_CAL
        }

        //sensor template object
        public TemplateData template = new TemplateData();

        //to access to the controls of the form
        mainForm mainForm;
        public Template(mainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        //TemplateFlag
        public void Template_Process(TEMPLATE template_flag, Config activeConfig)
        {
            // NONE returns at once. SET_CAL copies both the sensor options and the calibration
            // points from the form into the template. REST_CONF copies the options back to the
            // form, and REST_CAL copies the points back.
            if (template_flag == TEMPLATE.NONE)
                return;

            //save sensor options
            if (template_flag == TEMPLATE.SET_CAL)
            {
                template.AD_Name = mainForm.textBox_Name.Text;
                template.AD_Unit = mainForm.textBox_ADUnit.Text;
                template.Exponent = mainForm.textBox_Exponent.Text;
                template.Limit_Min = mainForm.textBox_LimitMin.Text;
                template.Limit_Max = mainForm.textBox_LimitMax.Text;
            }
           

            //restore sensor options
            if (template_flag == TEMPLATE.REST_CONF)
            {
                mainForm.textBox_Name.Text = template.AD_Name;
                mainForm.textBox_ADUnit.Text = template.AD_Unit;
                mainForm.textBox_Exponent.Text = template.Exponent;
                mainForm.textBox_LimitMin.Text = template.Limit_Min;
                mainForm.textBox_LimitMax.Text = template.Limit_Max;
            }
            //restore calibration values
            if (template_flag == TEMPLATE.REST_CAL)
            {
                // Index k fills the text boxes numbered k+1. Point_From and Point_To must each
                // hold at least eight entries, or this throws IndexOutOfRangeException partway
                // with the earlier boxes already overwritten.
                mainForm.textBox_From1.Text = template.Point_From[0];
                mainForm.textBox_From2.Text = template.Point_From[1];
                mainForm.textBox_From3.Text = template.Point_From[2];
                mainForm.textBox_From4.Text = template.Point_From[3];
                mainForm.textBox_From5.Text = template.Point_From[4];
                mainForm.textBox_From6.Text = template.Point_From[5];
                mainForm.textBox_From7.Text = template.Point_From[6];
                mainForm.textBox_From8.Text = template.Point_From[7];
                mainForm.textBox_To1.Text = template.Point_To[0];
                mainForm.textBox_To2.Text = template.Point_To[1];
                mainForm.textBox_To3.Text = template.Point_To[2];
                mainForm.textBox_To4.Text = template.Point_To[3];
                mainForm.textBox_To5.Text = template.Point_To[4];
                mainForm.textBox_To6.Text = template.Point_To[5];
                mainForm.textBox_To7.Text = template.Point_To[6];
                mainForm.textBox_To8.Text = template.Point_To[7];
            }
            if (template_flag == TEMPLATE.SET_CAL)
            {
                //save calibration values
                template.Point_From[0] = mainForm.textBox_From1.Text;
                template.Point_From[1] = mainForm.textBox_From2.Text;
                template.Point_From[2] = mainForm.textBox_From3.Text;
                template.Point_From[3] = mainForm.textBox_From4.Text;
                template.Point_From[4] = mainForm.textBox_From5.Text;
                template.Point_From[5] = mainForm.textBox_From6.Text;
                template.Point_From[6] = mainForm.textBox_From7.Text;
                template.Point_From[7] = mainForm.textBox_From8.Text;
                template.Point_To[0] = mainForm.textBox_To1.Text;
                template.Point_To[1] = mainForm.textBox_To2.Text;
                template.Point_To[2] = mainForm.textBox_To3.Text;
                template.Point_To[3] = mainForm.textBox_To4.Text;
                template.Point_To[4] = mainForm.textBox_To5.Text;
                template.Point_To[5] = mainForm.textBox_To6.Text;
                template.Point_To[6] = mainForm.textBox_To7.Text;
                template.Point_To[7] = mainForm.textBox_To8.Text;
            }
        }
        /// <summary>
        /// Fills the form from a file laid out as SaveTemplate writes it, leaving the template
        /// field untouched. ALL loads both groups, while CALIBRATION and SENSOR_OPTION load one
        /// each.
        /// </summary>
        public void LoadTemplate(string filename, LOAD_OP load_flag)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xmlDoc.XmlResolver = null;

            xmlDoc.Load(filename);
            // Each of these paths must exist. SelectSingleNode returns null for a missing element,
            // so InnerText then throws NullReferenceException after the boxes before it have
            // already changed.
            if (load_flag == LOAD_OP.ALL || load_flag == LOAD_OP.SENSOR_OPTION)
            {
                //sensor options
                mainForm.textBox_Name.Text = xmlDoc.SelectSingleNode("/Template/SensorOptions/AD_Name").InnerText;
                mainForm.textBox_ADUnit.Text = xmlDoc.SelectSingleNode("/Template/SensorOptions/AD_Unit").InnerText;
                mainForm.textBox_Exponent.Text = xmlDoc.SelectSingleNode("/Template/SensorOptions/Exponent").InnerText;
                mainForm.textBox_LimitMin.Text = xmlDoc.SelectSingleNode("/Template/SensorOptions/Limit_Min").InnerText;
                mainForm.textBox_LimitMax.Text = xmlDoc.SelectSingleNode("/Template/SensorOptions/Limit_Max").InnerText;
            }
            

            if (load_flag == LOAD_OP.ALL || load_flag == LOAD_OP.CALIBRATION)
            {
                // Points are matched by their id text, not their position, so their order in the
                // file does not matter. A missing id leaves its two boxes as they were.
                XmlNodeList points = xmlDoc.SelectNodes("/Template/CalibrationPoints/Point");
                foreach (XmlNode point in points)
                {
                    // Ids other than "1" to "8" fall through the switch, and a repeated id
                    // overwrites the earlier one. A Point lacking id, From or To throws
                    // NullReferenceException.
                    switch (point["id"].InnerText)
                    {
                        case "1":
                            //load calibration values
                            mainForm.textBox_From1.Text = point["From"].InnerText;
                            mainForm.textBox_To1.Text = point["To"].InnerText;
                            break;
                        case "2":
                            //load calibration values
                            mainForm.textBox_From2.Text = point["From"].InnerText;
                            mainForm.textBox_To2.Text = point["To"].InnerText;
                            break;
                        case "3":
                            //load calibration values
                            mainForm.textBox_From3.Text = point["From"].InnerText;
                            mainForm.textBox_To3.Text = point["To"].InnerText;
                            break;
                        case "4":
                            //load calibration values
                            mainForm.textBox_From4.Text = point["From"].InnerText;
                            mainForm.textBox_To4.Text = point["To"].InnerText;
                            break;
                        case "5":
                            //load calibration values
                            mainForm.textBox_From5.Text = point["From"].InnerText;
                            mainForm.textBox_To5.Text = point["To"].InnerText;
                            break;
                        case "6":
                            //load calibration values
                            mainForm.textBox_From6.Text = point["From"].InnerText;
                            mainForm.textBox_To6.Text = point["To"].InnerText;
                            break;
                        case "7":
                            //load calibration values
                            mainForm.textBox_From7.Text = point["From"].InnerText;
                            mainForm.textBox_To7.Text = point["To"].InnerText;
                            break;
                        case "8":
                            //load calibration values
                            mainForm.textBox_From8.Text = point["From"].InnerText;
                            mainForm.textBox_To8.Text = point["To"].InnerText;
                            break;

                    }
                }
            }
        }

        //xml
        private void AddXmlValue(XmlTextWriter textWriter, string element, string value)
        {
            // WriteString escapes characters such as < and &, so any text box content still yields
            // well-formed XML.
            textWriter.WriteStartElement(element);
            textWriter.WriteString(value);
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// Writes one &lt;Point&gt; holding &lt;id&gt;, &lt;From&gt; and &lt;To&gt;, and
        /// LoadTemplate looks these child names up exactly.
        /// </summary>
        private void AddXmlCalValue(XmlTextWriter textWriter, int id, string from, string to)
        {
            textWriter.WriteStartElement("Point");
            textWriter.WriteStartElement("id");
            textWriter.WriteString(id.ToString());
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("From");
            textWriter.WriteString(from);
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("To");
            textWriter.WriteString(to);
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// Saves the form's current values, not the template field. Element names and nesting must
        /// match the XPath paths in LoadTemplate. A null encoding makes XmlTextWriter write UTF-8
        /// with no encoding attribute in the declaration.
        /// </summary>
        public void SaveTemplate(string filename)
        {
            //xml
            XmlTextWriter textWriter = new XmlTextWriter(filename, null);
            // writes the xml version number 
            textWriter.WriteStartDocument();
            // Comment for the XML doc
            textWriter.WriteComment("FenvoVik Template Values");
            // root element <template> 
            textWriter.WriteStartElement("Template");

            //sensor options
            textWriter.WriteStartElement("SensorOptions");
            AddXmlValue(textWriter, "AD_Name", mainForm.textBox_Name.Text);
            AddXmlValue(textWriter, "AD_Unit", mainForm.textBox_ADUnit.Text);
            AddXmlValue(textWriter, "Exponent", mainForm.textBox_Exponent.Text);
            AddXmlValue(textWriter, "Limit_Min", mainForm.textBox_LimitMin.Text);
            AddXmlValue(textWriter, "Limit_Max", mainForm.textBox_LimitMax.Text);
            textWriter.WriteEndElement();

            //calibration points
            textWriter.WriteStartElement("CalibrationPoints");
            // Ids are written as 1 to 8, the same strings the switch in LoadTemplate accepts.
            AddXmlCalValue(textWriter, 1, mainForm.textBox_From1.Text, mainForm.textBox_To1.Text);
            AddXmlCalValue(textWriter, 2, mainForm.textBox_From2.Text, mainForm.textBox_To2.Text);
            AddXmlCalValue(textWriter, 3, mainForm.textBox_From3.Text, mainForm.textBox_To3.Text);
            AddXmlCalValue(textWriter, 4, mainForm.textBox_From4.Text, mainForm.textBox_To4.Text);
            AddXmlCalValue(textWriter, 5, mainForm.textBox_From5.Text, mainForm.textBox_To5.Text);
            AddXmlCalValue(textWriter, 6, mainForm.textBox_From6.Text, mainForm.textBox_To6.Text);
            AddXmlCalValue(textWriter, 7, mainForm.textBox_From7.Text, mainForm.textBox_To7.Text);
            AddXmlCalValue(textWriter, 8, mainForm.textBox_From8.Text, mainForm.textBox_To8.Text);
            textWriter.WriteEndElement();
            //Root
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();           
            textWriter.Close();
           }
    }
}
