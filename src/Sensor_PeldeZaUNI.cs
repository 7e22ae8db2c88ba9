/*
 * Drives a configurable one-wire converter whose ROM info byte selects a name from TypeTxt, and
 * that name then decides how GetValue reads and shows the device's extra data. LoadConfig, run by
 * SensorInit, replaces config with a new Config and reads the 128-byte configuration image page by
 * page. It then checks the image's CRC and decodes names, units, exponents, limits and calibration
 * points in a layout chosen by config.Type. SaveSensorConfig packs fields back in the type 1/2
 * layout, and WriteConfigTable commits them with a fresh CRC. Some GetValue branches also write a
 * pending PT100_SaveResistance value to page 126.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FenvoVik
{
    //PeldeZa-Uni

    class Sensor_PeldeZaUNI : SensorUnit
    {
        /// <summary>
        /// Indexed by ROM info byte 0; the table has 17 entries and entry 0 is empty. GetValue,
        /// LoadConfig and WriteConfigTable compare sType or Type2 against these exact strings, so
        /// renaming an entry changes which branch runs.
        /// </summary>
        string[] TypeTxt = new string[]{"",
            "AD Uni",
            "Binary Input",
            "PT100",
            "AD Uni 18Bit AD",
            "LuxMeter",            
            "Humid 1Wire",
            "Temp 1Wire",
            "PeldeZa-DZ Water detector",
            "Resistance",
			"Latitude",
			"Longtitude",
            "Altitude",
            "SatNum",
            "Speed",
            "Binary Output",
            "Moto hour meter"
        };

        int file_index = 1;

        /// <summary>
        /// DallasGetInfo replaces this name whenever the ROM index falls inside TypeTxt; index 0
        /// gives an empty name, not this one.
        /// </summary>
        public Sensor_PeldeZaUNI(Sensor Sensor, ref byte[] RomCode)
        {
            SensorSet(Sensor, ref RomCode);
            sType = "PeldeZaUNI";
        }

        /// <summary>
        /// The data must be 8 bytes. With unlock set, pages 3–6 first get 0x55, 0xFF, 0xAA and
        /// 0x00. The page then goes to the scratchpad, Dallas_Ext_PermWritePage commits it, and the
        /// call waits 50 ms.
        /// </summary>
        bool Write_Internal_Config_Page(int page, byte[] pData, bool unlock)
        {
            if (pData.Length != 8)
                return false;

            byte[] unlock_page = new byte[8];
            if (unlock)
            {
                int i;

                for (i = 3; i < 7; i++)
                {
                    if (i == 3)
                        for (int j = 0; j < 8; j++)
                            unlock_page[j] = 0x55;
                    if (i == 4)
                        for (int j = 0; j < 8; j++)
                            unlock_page[j] = 0xFF;
                    if (i == 5)
                        for (int j = 0; j < 8; j++)
                            unlock_page[j] = 0xAA;
                    if (i == 6)
                        for (int j = 0; j < 8; j++)
                            unlock_page[j] = 0x00;

                    if (!Sensor.theUsbDemoDevice.DallasWriteScratchpad(ref this.RomCode, ref unlock_page, i))
                        return false;
                }
            }

            if (!Sensor.theUsbDemoDevice.DallasWriteScratchpad(ref this.RomCode, ref pData, page))
                return false;

            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_PermWritePage, page);
            System.Threading.Thread.Sleep(50);
            return true;
        }

        /// <summary>
        /// Creates or overwrites the file and writes the whole array. Any exception is printed to
        /// the console and reported as false rather than thrown.
        /// </summary>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                // Open file for writing
                using (System.IO.FileStream _FileStream =
                   new System.IO.FileStream(_FileName, System.IO.FileMode.Create,
                                            System.IO.FileAccess.Write))
                {
                    // Writes a block of bytes to this stream using data from
                    // a byte array.
                    _FileStream.Write(_ByteArray, 0, _ByteArray.Length);

                    // close file stream
                    _FileStream.Close();
                }

                return true;
            }
            catch (Exception _Exception)
            {
                // Error
                Console.WriteLine("Exception caught in process: {0}", _Exception.ToString());
            }

            // error occured, return false
            return false;
        }

        /// <summary>
        /// Replaces config with a new Config before reading, so LoadConfig's character-by-character
        /// appends to names and units start on a new object instead of adding to the last load.
        /// This happens even when a page read then fails. Each of pages 0–15 is recalled and copied
        /// to offset page*8, and one failed read returns null.
        /// </summary>
        byte[] ReadConfigTable()
        {
            byte[] read_page = new byte[8];
            byte[] config_page = new byte[2*8*8];

            config = new Config();
            for (int page = 0; page < 16; page++)
            {
                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, page);
                if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref read_page, page))
                {
                    Array.Copy(read_page, 0, config_page, page * 8, 8);
                }
                else
                    return null;
            }
			file_index++;
            return config_page;

         }

        /// <summary>
        /// Stamps byte 63 of the caller's array with CRC8.compute(pData, 24, 39, 0x55), the same
        /// call LoadConfig repeats to validate the image. Pages 3–7 are then committed, or pages
        /// 3–15 when the current config.ExtCal_Flag is set, and only page 3 gets the unlock
        /// sequence. Pages 0–2 are never written, and the first failed page returns false.
        /// </summary>
        bool WriteConfigTable(byte[] pData) 
        {
            if (pData.Length != 8*16)
                return false;
            
            byte crc = (byte)DalSemi.Utils.CRC8.compute(pData, 24, 39, 0x55);
            pData[63] = crc;

            byte[] write_page = new byte[8];
            int i;
            
            i = 3;
            while (i < (config.ExtCal_Flag ? 16 : 8))
            {
                Array.Copy(pData, i * 8, write_page, 0, 8);
                if (!Write_Internal_Config_Page(i, write_page, i == 3))
                    return false;
                i++;
            }

            // For the water detector, page 8 is rewritten with the three WLD resistance bytes and
            // four zeros, with byte 7 holding a CRC8 of the first seven bytes. LoadConfig reads
            // the same three bytes back from image bytes 64–66.
            if (config.Type2 == "PeldeZa-DZ Water detector")
            {

                write_page[0] = config.WLD_Resistance_Lo;
                write_page[1] = config.WLD_Resistance_Hi;
                write_page[2] = config.WLD_Resistance_Max;
                write_page[3] = 0;
                write_page[4] = 0;
                write_page[5] = 0;
                write_page[6] = 0;
                write_page[7] = (byte)DalSemi.Utils.CRC8.compute(write_page, 0, 7, 0x55);
                if (!Write_Internal_Config_Page(8,write_page,true))
                    return false;
            }

            return true;
        
        }

        /// <summary>
        /// Trusts the 9-byte info block only when the CRC8 computed over it with arguments 0, 8, 0
        /// equals byte 8. Byte 0 indexes TypeTxt, byte 1 is PeldeZaUNI_Ver, bytes 2–3 the
        /// little-endian version and byte 4 Sn_Oid_Crc. An index past the table leaves sType and
        /// Type2 as they were, and a byte 0 of 3 sets both to PT100. A mismatch sets Ver to -1,
        /// clears Type2 and returns false.
        /// </summary>
        bool DallasGetInfo()
        {
            byte[] info = new byte[9];
            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_ReadROM, -1);
            Sensor.theUsbDemoDevice.Dallas_Read(ref info, 9);
            if ((byte)DalSemi.Utils.CRC8.compute(info, 0, 8, 0) == info[8])
            {
                int index = info[0];
                config.PeldeZaUNI_Ver = info[1];
                config.Ver = info[2] + (info[3] << 8);
                config.Sn_Oid_Crc = info[4];
                if (index < TypeTxt.Length)
                {
                    sType = TypeTxt[index];
                    config.Type2 = TypeTxt[index];
                }
            }
            else
            {
                config.Ver = -1;
                config.Type2 = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// ReadConfigTable swaps in a new Config, so DallasGetInfo must run after it or its fields
        /// would be lost. Type comes from image byte 24 unless a non-zero PeldeZaUNI_Ver overrides
        /// it. The return value is the info check's result. A CRC mismatch instead returns false
        /// after Type, Menu_Enabled and ExtCal_Flag are set but before any field is decoded. Types
        /// other than 1, 2 and 3 decode no fields.
        /// </summary>
        public bool LoadConfig()
        {
            byte[] cData = ReadConfigTable();
            if (cData == null)
                return false;

            bool info = DallasGetInfo();
            config.Type = cData[24];


            if (config.PeldeZaUNI_Ver != 0)
                config.Type = config.PeldeZaUNI_Ver;

            config.Menu_Enabled = true;

            config.ExtCal_Flag = cData[12] == 8;

            byte crc = (byte)DalSemi.Utils.CRC8.compute(cData, 24, 39, 0x55);
            if (cData[63] != crc)
                return false;


            switch (config.Type)
                {
                    // Types 1 and 2 share one layout: unit 25–29, exponent 30, three calibration
                    // pairs 31–42, internal exponent 43, internal unit 44–48, limits 50–53 and
                    // name 54–62. Text fields stop at the first zero byte, and each byte becomes
                    // the character with that code. Limits are read as signed 16-bit values, so
                    // 0x18, 0xFC gives -1000.
                    case 1:
                        // PeldeZa-Uni AD převodník
                    case 2:
                        // PeldeZa-Uni binarni prevodnik

                        //jednotky prevodu
                        for (int i = 25; i <= 29 && cData[i] != 0; i++)
                        {
                            config.AD_Unit += Char.ConvertFromUtf32(cData[i]);
                        }

                        //exponent prevodu
                        config.Exponent = (sbyte)cData[30];

                        //interní jednotky A/D převodníku
                        for (int i = 44; i <= 48 && cData[i] != 0; i++)
                        {
                            config.InternalAD_Unit += Char.ConvertFromUtf32(cData[i]);
                        }

                        //exponent interních jednotek A/D převodníku
                        config.InternalExponent = (sbyte)cData[43];

                        // With an external table, eight 32-bit little-endian pairs from byte 64
                        // are loaded instead, and CalPointNum 8 makes Calibration return raw
                        // values unchanged.
                        if (config.ExtCal_Flag)
                        {
                            config.CalPointNum = 8;
                            config.CalTable_Exponent = -3;

                            for (int i = 0; i < config.CalPointNum; i++)
                            {
                                int offset = 64 + i * (2 * 4);
                                config.CalTable.Point_In[i] = (int)(cData[offset] & 0x000000FF | ((cData[offset + 1] << 8) & 0x0000FF00) | ((cData[offset + 2] << 16) & 0x00FF0000) | ((cData[offset + 3] << 24) & 0xFF000000));
                                config.CalTable.Point_Out[i] = (int)(cData[offset + 4] & 0x000000FF | ((cData[offset + 5] << 8) & 0x0000FF00) | ((cData[offset + 6] << 16) & 0x00FF0000) | ((cData[offset + 7] << 24) & 0xFF000000));
                            }
                        }
                        else
                        {
                            // Three pairs of unsigned 16-bit little-endian values, In then Out;
                            // these are the points Calibration interpolates.
                            config.CalPointNum = 3;
                            config.CalTable_Exponent = 0;
                            //první kalibrační bod
                            config.CalTable.Point_In[0] = cData[31] + (cData[32] << 8);
                            config.CalTable.Point_Out[0] = cData[33] + (cData[34] << 8);

                            //druhý kalibrační bod
                            config.CalTable.Point_In[1] = cData[35] + (cData[36] << 8);
                            config.CalTable.Point_Out[1] = cData[37] + (cData[38] << 8);

                            //třetí kalibrační bod
                            config.CalTable.Point_In[2] = cData[39] + (cData[40] << 8);
                            config.CalTable.Point_Out[2] = cData[41] + (cData[42] << 8);
                        }

                        // Only for the water detector name, which DallasGetInfo put in Type2;
                        // bytes 64–66 are page 8 as written by WriteConfigTable.
                        if (config.Type2 == "PeldeZa-DZ Water detector")
                        {                            
                            config.WLD_Resistance_Lo = cData[64];
                            config.WLD_Resistance_Hi = cData[65];
                            config.WLD_Resistance_Max = cData[66];
                        }

                        //Název prevodu
                        for (int i = 54; i <= 62 && cData[i] != 0; i++)
                        {
                            config.AD_Name += Char.ConvertFromUtf32(cData[i]);
                        }

                        //Minimální hranice prevodu            
                        config.Limit_Min = (short)(cData[50] + (cData[51] << 8));

                        //Maximální hranice prevodu
                        config.Limit_Max = (short)(cData[52] + (cData[53] << 8));
                   break;
                // PT100 layout: name 25–32, unit 34–37, internal unit 39–42, exponents at 44 and
                // 45, signed 32-bit little-endian limits at 46 and 50, hysteresis at 54 and one
                // config byte at 58. Without an external table CalPointNum is 0, so Calibration
                // leaves values alone, and GetValue does not call it for type 3 anyway.
                case 3:

                   // PeldeZa-Uni PT100


                        //Název prevodu
                        for (int i = 25; i <= 32 && cData[i] != 0; i++)
                        {
                            config.AD_Name += char.ConvertFromUtf32(cData[i]);
                        }

                        //jednotky prevodu
                        for (int i = 34; i <= 37 && cData[i] != 0; i++)
                        {
                            config.AD_Unit += Char.ConvertFromUtf32(cData[i]);
                        }

                        //interní jednotky A/D převodníku
                        for (int i = 39; i <= 42 && cData[i] != 0; i++)
                        {
                            config.InternalAD_Unit += Char.ConvertFromUtf32(cData[i]);
                        }

                        //exponent prevodu
                        config.Exponent = (sbyte)cData[44];

                        //exponent interních jednotek A/D převodníku
                        config.InternalExponent = (sbyte)cData[45];

                        //Minimální hranice prevodu     
                        config.Limit_Min = (int)(cData[46] & 0x000000FF | (cData[47] << 8 & 0x0000FF00)
                            | (cData[48] << 16 & 0x00FF0000) | (cData[49] << 24 & 0xFF000000));

                        //Maximální hranice prevodu

                        config.Limit_Max = (int)(cData[50] & 0x000000FF | (cData[51] << 8 & 0x0000FF00)
                           | (cData[52] << 16 & 0x00FF0000) | (cData[53] << 24 & 0xFF000000));

                        config.Limit_Hyst = (int)(cData[54] & 0x000000FF | (cData[55] << 8 & 0x0000FF00)
                           | (cData[56] << 16 & 0x00FF0000) | (cData[57] << 24 & 0xFF000000));

                        config.PeldeZaUNI2_config = cData[58];

                        if (config.ExtCal_Flag)
                        {
                            config.CalPointNum = 8;
                            config.CalTable_Exponent = -3;

                            for (int i = 0; i < config.CalPointNum; i++)
                            {
                                int offset = 64 + i * (2 * 4);
                                config.CalTable.Point_In[i] = (int)(cData[offset] & 0x000000FF | ((cData[offset + 1] << 8) & 0x0000FF00) | ((cData[offset + 2] << 16) & 0x00FF0000) | ((cData[offset + 3] << 24) & 0xFF000000));
                                config.CalTable.Point_Out[i] = (int)(cData[offset + 4] & 0x000000FF | ((cData[offset + 5] << 8) & 0x0000FF00) | ((cData[offset + 6] << 16) & 0x00FF0000) | ((cData[offset + 7] << 24) & 0xFF000000));
                            }
                        }
                        else
                        {
                            config.CalPointNum = 0;
                        }


                     break;
            }

            return info;
        }

        /// <summary>
        /// Always writes the type 1/2 layout and marks byte 24 as type 1, whatever type was loaded.
        /// Units are cut to 5 characters and the name to 9, each char cast to a byte, and limits
        /// keep only their low 16 bits. The eight external pairs always fill bytes 64–127, but
        /// WriteConfigTable commits them only when config.ExtCal_Flag is set.
        /// </summary>
        public override int SaveSensorConfig(Config pConfig)
        {
            byte[] cData = new byte[128];
                     
            //Type Uni
            cData[24] = 1;

            //jednotky prevodu
            for (int i = 0; i < 5 && i < pConfig.AD_Unit.Length; i++)
                cData[i + 25] = (byte)pConfig.AD_Unit[i];

            cData[30] = (byte)pConfig.Exponent;

            //interní jednotky A/D převodníku
            for (int i = 0; i < 5 && i < pConfig.InternalAD_Unit.Length; i++)
                cData[i + 44] = (byte)pConfig.InternalAD_Unit[i];

            //exponent interních jednotek A/D převodníku
            cData[43] = (byte)pConfig.InternalExponent;

            //kalibracni tabulka
            for (int i = 0; i < 3; i++)
            {
                // This reads the current config.ExtCal_Flag, not pConfig's; with an external table
                // the three-point area is zeroed.
                if (config.ExtCal_Flag)
                {
                    cData[31 + i * 4] = 0;
                    cData[32 + i * 4] = 0;
                    cData[33 + i * 4] = 0;
                    cData[34 + i * 4] = 0;
                }
                else
                {
                    cData[31 + i * 4] = (byte)(pConfig.CalTable.Point_In[i] & 0xFF);
                    cData[32 + i * 4] = (byte)((pConfig.CalTable.Point_In[i] >> 8) & 0xFF);
                    cData[33 + i * 4] = (byte)(pConfig.CalTable.Point_Out[i] & 0xFF);
                    cData[34 + i * 4] = (byte)((pConfig.CalTable.Point_Out[i] >> 8) & 0xFF);
                }
            }

            //Minimální hranice prevodu
            cData[50] = (byte)(pConfig.Limit_Min & 0xFF);
            cData[51] = (byte)((pConfig.Limit_Min >> 8) & 0xFF);

            //Maximální hranice prevodu
            cData[52] = (byte)(pConfig.Limit_Max & 0xFF);
            cData[53] = (byte)((pConfig.Limit_Max >> 8) & 0xFF);

            //Název prevodu
            for (int i = 0; i < 9 && i < pConfig.AD_Name.Length; i++)
                cData[i + 54] = (byte)pConfig.AD_Name[i];

            /* Ext calibration config*/
            for (int i = 0; i < 8; i++)
            {
                int offset = i * (2 * 4) + 64;
                cData[offset] = (byte)(pConfig.CalTable.Point_In[i] & 0x000000FF);
                cData[offset + 1] = (byte)((pConfig.CalTable.Point_In[i] & 0x0000FF00) >> 8);
                cData[offset + 2] = (byte)((pConfig.CalTable.Point_In[i] & 0x00FF0000) >> 16);
                cData[offset + 3] = (byte)((pConfig.CalTable.Point_In[i] & 0xFF000000) >> 24);
                cData[offset + 4] = (byte)(pConfig.CalTable.Point_Out[i] & 0x000000FF);
                cData[offset + 5] = (byte)((pConfig.CalTable.Point_Out[i] & 0x0000FF00) >> 8);
                cData[offset + 6] = (byte)((pConfig.CalTable.Point_Out[i] & 0x00FF0000) >> 16);
                cData[offset + 7] = (byte)((pConfig.CalTable.Point_Out[i] & 0xFF000000) >> 24);
            }

            return WriteConfigTable(cData) ? 0 : -1;
        }

        /// <summary>
        /// Needs an 8-byte ROM code; it is committed to page 125 with the unlock sequence and
        /// returns 0 or -1.
        /// </summary>
        public override int SaveSensorSerialID(ref byte[] newRomCode)
        {
            return Write_Internal_Config_Page(125, newRomCode, true) ? 0 : -1;
        }

        /// <summary>
        /// int.MaxValue in PT100_SaveResistance means nothing is pending, and the method returns
        /// true at once. Otherwise the value goes little-endian to page 126 with the unlock
        /// sequence. The marker is restored even when the write failed, so a failed value is not
        /// retried.
        /// </summary>
        bool Save_PT100Resistance()
        {
            byte[] write_page = new byte[8];
            if (config.PT100_SaveResistance == int.MaxValue)
                return true;

            write_page[0] = (byte)(config.PT100_SaveResistance & 0xFF);
            write_page[1] = (byte)((config.PT100_SaveResistance >> 8) & 0xFF);
            write_page[2] = (byte)((config.PT100_SaveResistance >> 16) & 0xFF);
            write_page[3] = (byte)((config.PT100_SaveResistance >> 24) & 0xFF);

            bool written = Write_Internal_Config_Page(126, write_page, true);

            config.PT100_SaveResistance = int.MaxValue;
            return written;
        }

        /// <summary>
        /// Success needs both a readable configuration image with a matching CRC and a valid ROM
        /// info block.
        /// </summary>
        public override bool SensorInit()
        {
            //Načtena definice převodníku
            if (!LoadConfig())
                return false;

            return true;
        }

        /// <summary>
        /// Quadratic Lagrange interpolation through the three (Point_In, Point_Out) pairs, applied
        /// only when CalPointNum is 3; a table mapping each input to itself returns the value
        /// untouched. A term is skipped when its Out is 0, which adds nothing anyway, or when two
        /// inputs coincide and its denominator is 0. The factor 1000 cancels out, and
        /// Convert.ToInt32 rounds the sum. Points (0,0), (100,200), (200,400) and value 50 give
        /// terms 150 and -50, so the result is 100.
        /// </summary>
        int Calibration(int value)
        {
            double x = value;
            double y1 = 0, y2 = 0, y3 = 0;

            if (config.CalPointNum != 3)
                return value;

            if (config.CalTable.Point_In[0] == config.CalTable.Point_Out[0] &&
                config.CalTable.Point_In[1] == config.CalTable.Point_Out[1] &&
                config.CalTable.Point_In[2] == config.CalTable.Point_Out[2])
                return value;

            if (config.CalTable.Point_Out[0] != 0)
            {
                double s = (config.CalTable.Point_In[0] - config.CalTable.Point_In[1]) * (config.CalTable.Point_In[0] - config.CalTable.Point_In[2]);
                if (s != 0)
                    y1 = ((x - config.CalTable.Point_In[1]) * (x - config.CalTable.Point_In[2])) * 1000 / s * config.CalTable.Point_Out[0];
            }
            if (config.CalTable.Point_Out[1] != 0)
            {
                double s = (config.CalTable.Point_In[1] - config.CalTable.Point_In[0]) * (config.CalTable.Point_In[1] - config.CalTable.Point_In[2]);
                if (s != 0)
                    y2 = ((x - config.CalTable.Point_In[0]) * (x - config.CalTable.Point_In[2])) * 1000 / s * config.CalTable.Point_Out[1];
            }
            if (config.CalTable.Point_Out[2] != 0)
            {
                double s = (config.CalTable.Point_In[2] - config.CalTable.Point_In[0]) * (config.CalTable.Point_In[2] - config.CalTable.Point_In[1]);
                if (s != 0)
                    y3 = ((x - config.CalTable.Point_In[0]) * (x - config.CalTable.Point_In[1])) * 1000 / s * config.CalTable.Point_Out[2];
            }
            return Convert.ToInt32((y1 + y2 + y3) / 1000);
        }

        /// <summary>
        /// value and ad_value come from page 0. Type 3 reads a 32-bit value from bytes 3–6 and
        /// takes sFlag from bit 0 of byte 7. Other types read signed 16-bit bytes 3–4 and pass them
        /// through Calibration, while ad_value keeps the raw number. The extra display data are
        /// then chosen by sType, not Type. The result is false only after a failed page 0 read, a
        /// failed page 1 read in the PT100 group, or a clear bit for type 3.
        /// </summary>
        public override bool GetValue(ref int value, ref int ad_value)
        {

            bool sFlag = true;
            byte[] scratchpad = new byte[9];

            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_Convert_ADC, 0);
            scratchpad[0] = 0;
            Sensor.theUsbDemoDevice.Dallas_Write(ref scratchpad, 1);



            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 0);
            if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 0))
            {
                int mdRes;
                if (config.Type == 3)
                {
                    byte[] bv = new byte[] { scratchpad[3], scratchpad[4], scratchpad[5], scratchpad[6], };
                    // BitConverter.ToInt32 follows the host byte order, which on little-endian
                    // hosts reads byte 3 as the lowest byte.
                    mdRes = BitConverter.ToInt32(bv, 0);
                    value = mdRes;
                    sFlag = (scratchpad[7] & 0x01) == 0x01;
                }
                else
                {
                    // The short cast makes 0xFF, 0xFF read as -1 rather than 65535.
                    mdRes = (short)(scratchpad[3] + (scratchpad[4] << 8));
                    value = Calibration(mdRes);
                }
                ad_value = mdRes;
            }
            else
                return false;


            // With the plain name, only the raw number is shown.
            if (sType == "PeldeZaUNI")
            {
                config.formADValue = ad_value.ToString();
            }

            else if (sType == "PT100" || sType == "AD Uni 18Bit AD" || sType == "LuxMeter")
            {
                // PT100, 18-bit AD and LuxMeter read page 1 into a zeroed buffer, store bytes 0–3
                // as PT100_Resistance, then call Save_PT100Resistance. A failed page 1 read
                // returns false before that save.
                for (int i = 0; i < scratchpad.Length; i++)
                    scratchpad[i] = 0;
                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 1);
                if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 1))
                {
                    uint pt_res =
                        (uint)(
                        ((scratchpad[0] << 0) & 0x000000FF) |
                        ((scratchpad[1] << 8) & 0x0000FF00) |
                        ((scratchpad[2] << 16) & 0x00FF0000) |
                        ((scratchpad[3] << 24) & 0xFF000000));
                    config.PT100_Resistance = pt_res;
                    if (sType == "LuxMeter")
                    {
                        // The exponent is the high nibble of byte 0, and the mantissa is the low
                        // nibble of byte 0 placed above the low nibble of byte 1. Lux is 2^exp *
                        // man * 0.045, so bytes 0x12, 0x05 give exp 1, man 0x25 = 37 and 3.33.
                        int exp = (scratchpad[0] >> 4) & 0xf;
                        int man = ((scratchpad[0] << 4) & 0xf0) | (scratchpad[1] & 0x0f);
                        config.RawSensorValue = String.Format("Reg 0x03 = {0:g}\nReg 0x04 = {1:g}\nExp = {2:g}\nMan = {3:g}\nLux = {4:0.00}",
                            scratchpad[0], scratchpad[1], exp, man, (Math.Pow(2, exp)) * man * 0.045);

                    }
                    else
                    {            
                        if (sType == "AD Uni 18Bit AD")
                        {
                            // The page 1 value is shown raw, and page 2 bytes 0–3 are passed to
                            // mltostre with InternalExponent and followed by the internal unit.
                            config.RawSensorValue = String.Format("{0:g}\n", (int)pt_res);
                            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 2);
                            if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 2))
                            {
                                uint convAd =
                                    (uint)(
                                    ((scratchpad[0] << 0) & 0x000000FF) |
                                    ((scratchpad[1] << 8) & 0x0000FF00) |
                                    ((scratchpad[2] << 16) & 0x00FF0000) |
                                    ((scratchpad[3] << 24) & 0xFF000000));
                                config.formADValue = Sensor.mainForm.mltostre((int)convAd, config.InternalExponent) + " " + config.InternalAD_Unit;
                            }
                        }
                    }
                }
                else
                    return false;

                Save_PT100Resistance();
            }
            else
            {
                if (sType == "Binary Input")
                {
                    Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 1);
                    if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 1))
                    {
                        uint convAd =
                            (uint)(
                            ((scratchpad[0] << 0) & 0x000000FF) |
                            ((scratchpad[1] << 8) & 0x0000FF00) |
                            ((scratchpad[2] << 16) & 0x00FF0000) |
                            ((scratchpad[3] << 24) & 0xFF000000));
                        // Page 1 bytes 0–3 are shown as ohms; 65535 or more is shown as infinity.
                        if (convAd >= 65535)
                            config.formADValue = " ∞";
                        else
                            config.formADValue = convAd.ToString() + " Ω";
                    }

                }
                else
                {
                    if (sType == "PeldeZa-DZ Water detector")
                    {
                        Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 1);
                        if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 1))
                        {
                            uint convAd =
                                (uint)(
                                ((scratchpad[0] << 0) & 0x000000FF) |
                                ((scratchpad[1] << 8) & 0x0000FF00) |
                                ((scratchpad[2] << 16) & 0x00FF0000) |
                                ((scratchpad[3] << 24) & 0xFF000000));

                            config.formADValue = convAd.ToString() + " kΩ";
                        }

                    }
                    else
                    {
                        if (sType == "AD Uni")
                        {
                            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 1);
                            if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 1))
                            {
                                uint convAd =
                                    (uint)(
                                    ((scratchpad[0] << 0) & 0x000000FF) |
                                    ((scratchpad[1] << 8) & 0x0000FF00) |
                                    ((scratchpad[2] << 16) & 0x00FF0000) |
                                    ((scratchpad[3] << 24) & 0xFF000000));
                                config.formADValue = convAd.ToString() + " AD";
                            }
                        }
                        else
                        {
                            // Formatted like the 18-bit AD page 2 value and also stored in
                            // PT100_Resistance; Save_PT100Resistance runs even when the read
                            // failed.
                            if (sType == "Resistance")
                            {
                                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 1);
                                if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref scratchpad, 1))
                                {
                                    uint convAd =
                                        (uint)(
                                        ((scratchpad[0] << 0) & 0x000000FF) |
                                        ((scratchpad[1] << 8) & 0x0000FF00) |
                                        ((scratchpad[2] << 16) & 0x00FF0000) |
                                        ((scratchpad[3] << 24) & 0xFF000000));
                                    config.formADValue = Sensor.mainForm.mltostre((int)convAd, config.InternalExponent) + " " + config.InternalAD_Unit;

                                    config.PT100_Resistance = convAd;
                                }
                                Save_PT100Resistance();
                            }
                            else
                            {
                                // Moto hour meter only writes a pending value. Any other name,
                                // including the empty index 0 name, sets PT100_Resistance to -1.
                                if (sType == "Moto hour meter")
                                {
                                    Save_PT100Resistance();
                                }

                                else
                                    config.PT100_Resistance = -1;
                            }
                        }
                    }
                }
            }
            return sFlag;
        }
    }
}
