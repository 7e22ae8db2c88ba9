/*
 * Implements the SensorUnit hooks for family 0x28 devices. SensorInit reads an info block and an
 * eight-point calibration table, Conv starts a conversion, and GetValue reads the scratchpad and
 * converts it to thousandths. SaveSensorConfig and SaveSensorSerialID write a table or a new ROM
 * code back. Every transfer is addressed by this unit's RomCode through the Sensor's
 * usbDallasDevice, and info and table reads are checked with CRC8.
 */
using System;


using DalSemi.Utils;

namespace FenvoVik
{
    class Sensor_DS18B20:SensorUnit
    {
        /// <summary>
        /// Exponent -3 matches the thousandths that GetValue produces; both limits are zeroed.
        /// </summary>
        public Sensor_DS18B20(Sensor Sensor, ref byte[] RomCode)
        {
            this.sType = "Temp";
            this.SensorSet(Sensor, ref RomCode);
            this.config.AD_Name = "Temp";
            this.config.AD_Unit = "C";
            this.config.InternalAD_Unit = "C";
            this.config.Exponent = -3;
            this.config.Limit_Max = 0;
            this.config.Limit_Min = 0;
            this.config.Menu_Enabled = false;
            return;
        }
        /// <summary>
        /// Reads 9 bytes: 8 data bytes and their CRC8 in byte 8. On a match, bytes 0-1 give a
        /// little-endian index, bytes 2-3 the version, and byte 4 the CRC that RomCode2SN checks;
        /// index 7 relabels sType. On a mismatch, Ver becomes -1, false is returned and Sn_Oid_Crc
        /// keeps its old value.
        /// </summary>
        private bool DallasGetInfo()
        {
            byte[] Info = new byte[9];
            byte crc;

            this.Sensor.theUsbDemoDevice.DallasCommand(ref this.RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_ReadROM, -1);
            this.Sensor.theUsbDemoDevice.Dallas_Read(ref Info, 9);
            crc = (byte)CRC8.compute(Info, 0, 8, 0);
            if (crc == Info[8])
            {
                int index = Info[0x00] | (Info[0x01] << 8);
                this.config.Ver = Info[0x02] | (Info[0x03] << 8);
                this.config.Sn_Oid_Crc = Info[0x04];
                if (index == 7)
                    this.sType = "Temp 1Wire";
            }
            else
            {
                this.config.Ver = -1;
                this.config.Type2 = "";
                return false;
            }
            return true;
        }
        /// <summary>
        /// After command 0xd9 it reads a count byte, then eight 8-byte records, then a CRC8 seeded
        /// with 0x55 over all 64 bytes.
        /// </summary>
        private void ReadCalTable()
        {
            byte[] CalTable = new byte[64];
            byte[] CalTableCrc = new byte[1];
            byte[] Crc = new byte[1];

            this.Sensor.theUsbDemoDevice.DallasCommand(ref this.RomCode, 0xd9, 1);
            this.Sensor.theUsbDemoDevice.Dallas_Read(ref CalTableCrc, 1);
            // A count other than 8 returns before CalPointNum and the exponents are set, so they
            // keep their earlier values.
            if (CalTableCrc[0] != 8)
                return;
            for (int i = 0; i < 8; i++)
            {
                byte[] t = new byte[8];
                this.Sensor.theUsbDemoDevice.Dallas_Read(ref t, 8);
                Array.Copy(t, 0, CalTable, i * 8, 8);
            }
            byte crc = (byte)CRC8.compute(CalTable, 0, 64, 0x55);
            this.Sensor.theUsbDemoDevice.Dallas_Read(ref Crc, 1);
            if (crc == Crc[0])
            {
                for (int i = 0; i < 8; i++)
                {
                    int j = i * 8;
                    // Each record is Point_In then Point_Out, each a little-endian 32-bit int;
                    // bytes 01 00 00 00 give 1.
                    this.config.CalTable.Point_In[i] = ((CalTable[j]) & 0xff) | ((CalTable[j + 1] << 8) & 0xff00) | ((CalTable[j + 2] << 16) & 0xff0000) | ((CalTable[j + 3] << 24) & unchecked((int)0xff000000));
                    this.config.CalTable.Point_Out[i] = ((CalTable[j + 4]) & 0xff) | ((CalTable[j + 5] << 8) & 0xff00) | ((CalTable[j + 6] << 16) & 0xff0000) | ((CalTable[j + 7] << 24) & unchecked((int)0xff000000));
                }
            }
            // On a CRC mismatch the points keep earlier values, but CalPointNum becomes 0, and
            // GetValue decodes the extra scratchpad fields only when it is 8.
            this.config.CalPointNum = crc == Crc[0] ? 8 : 0;
            this.config.CalTable_Exponent = -3;
            this.config.InternalExponent = -3;
        }
        /// <summary>
        /// The info block is read before the table; the result reflects only the info CRC.
        /// </summary>
        public override bool SensorInit()
        {
            bool info = this.DallasGetInfo();
            this.ReadCalTable();
            return info;
        }
        /// <summary>
        /// Uses the layout ReadCalTable expects: command 0xda with argument 1, count byte 8, eight
        /// 8-byte little-endian records, then the same CRC8 seeded with 0x55.
        /// </summary>
        private void WriteCalTable(Config pConfig)
        {
            byte[] CalTable = new byte[64];
            byte[] CalTableCrc = new byte[1];
            int i;
            int index;
            for (i = 0; i < 8; i++)
            {
                index = i * 8;
                CalTable[index] = (byte)((pConfig.CalTable.Point_In[i]) & 0xff);
                CalTable[index + 1] = (byte)((pConfig.CalTable.Point_In[i] >> 8) & 0xff);
                CalTable[index + 2] = (byte)((pConfig.CalTable.Point_In[i] >> 16) & 0xff);
                CalTable[index + 3] = (byte)((pConfig.CalTable.Point_In[i] >> 24) & 0xff);
                CalTable[index + 4] = (byte)((pConfig.CalTable.Point_Out[i]) & 0xff);
                CalTable[index + 5] = (byte)((pConfig.CalTable.Point_Out[i] >> 8) & 0xff);
                CalTable[index + 6] = (byte)((pConfig.CalTable.Point_Out[i] >> 16) & 0xff);
                CalTable[index + 7] = (byte)((pConfig.CalTable.Point_Out[i] >> 24) & 0xff);
            }
            this.Sensor.theUsbDemoDevice.DallasCommand(ref this.RomCode, 0xda, 1);
            CalTableCrc[0] = 8;
            this.Sensor.theUsbDemoDevice.Dallas_Write(ref CalTableCrc, 1);
            for (i = 0; i < 8; i++)
            {
                byte[] t = new byte[8];
                Array.Copy(CalTable, i * 8, t, 0, 8);
                this.Sensor.theUsbDemoDevice.Dallas_Write(ref t, 8);
            }
            byte[] Crc = new byte[1];
            Crc[0] = (byte)CRC8.compute(CalTable, 0, 64, 0x55);
            this.Sensor.theUsbDemoDevice.Dallas_Write(ref Crc, 1);
        }
        /// <summary>
        /// Overwrites byte 0 with 0x28 and byte 7 with the CRC8 of bytes 0-6 in the caller's array,
        /// so only bytes 1-6 of the requested code survive. It then sends all 8 bytes after command
        /// 0xda with argument 2.
        /// </summary>
        public override int SaveSensorSerialID(ref byte[] newRomCode)
        {
            newRomCode[0] = 0x28;
            newRomCode[7] = (byte)CRC8.compute(newRomCode, 0, 7, 0);
            this.Sensor.theUsbDemoDevice.DallasCommand(ref this.RomCode, 0xda, 2);
            this.Sensor.theUsbDemoDevice.Dallas_Write(ref newRomCode, 0x08);
            return 0;
        }
        public override int SaveSensorConfig(Config pConfig)
        {
            this.WriteCalTable(pConfig);
            return 0;
        }
        public override bool Conv()
        {
            this.Sensor.theUsbDemoDevice.DallasCommand(ref this.RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_Convert_T, -1);
            return true;
        }
        /// <summary>
        /// Bytes 0-1 are a signed 16-bit count in sixteenths: 0x0191 = 401 gives 25.0625, stored as
        /// 25062 after truncation, and 0xFFF8 gives -500. ad_value returns the raw count. With a
        /// valid table, bytes 2-3 are decoded the same way into formADValue and bytes 5-6 as an
        /// unsigned raw reading. A successful read starts the next conversion before returning.
        /// </summary>
        public override bool GetValue(ref int value, ref int ad_value)
        {
            byte[] readdata = new byte[9];
            if (this.Sensor.theUsbDemoDevice.DallasReadScratchpad(ref this.RomCode, ref readdata, -1))
            {
                ad_value = (Int16)(readdata[0] + (readdata[1] << 8));
                double value_f = ad_value;
                value = (int)((value_f / 16) * 1000);
                if (this.config.CalPointNum == 8)
                {
                    int value2 = (Int16)(readdata[2] + (readdata[3] << 8));
                    value_f = value2;
                    value2 = (int)((value_f / 16) * 1000);
                    this.config.formADValue = this.Sensor.mainForm.mltostre(value2, config.Exponent) + " " + this.config.AD_Unit;

                    UInt16 readvalue = (UInt16)(readdata[5] + (readdata[6] << 8));
                    this.config.RawSensorValue = readvalue.ToString();
                }
            }
            else
                return false;
            this.Conv();
            return true;
        }
    }
}
