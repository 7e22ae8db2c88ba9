/*
 * Drives a one-wire humidity sensor through the adapter on Sensor, addressing every command by
 * RomCode. Its 128-byte configuration memory is read and written page by page through the
 * scratchpad, and of that image only an optional eight-point calibration table in bytes 64–127 is
 * loaded or saved. GetValue runs a step machine kept in sub_action across calls, and Configure
 * rewinds it. SensorInit accepts the device only when its ROM info block passes a CRC8 check.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FenvoVik
{
    class Sensor_Humid : SensorUnit
    {
        private byte VDD = 0x08; // Vdd x 1024 (Range from 0xFF to 0x01)
        /// <summary>
        /// Register value written in step 1 of GetValue, replacing VDD before the second voltage
        /// conversion.
        /// </summary>
        private byte VAD = 0;

        /// <summary>
        /// Raw 16-bit readings stored in step 1 of GetValue from page 0 bytes 1–2 and 3–4.
        /// </summary>
        private double teplota = 0;
        private double napeti = 0;

        /// <summary>
        /// GetValue step: 0 configures and starts conversions, 1 reads page 0 and switches the
        /// register, 2 reads the humidity result; Configure sets it back to 0.
        /// </summary>
        int sub_action;

        
        /// <summary>
        /// Display settings are fixed here, not read from the device; the result of LoadCalTable is
        /// discarded, so a failed read just leaves the calibration fields unchanged.
        /// </summary>
        public Sensor_Humid(Sensor Sensor, ref byte[] RomCode)
        {
            sType = String.Format("Humid");
            SensorSet(Sensor, ref RomCode);

            config.AD_Name = "Humid";
            config.AD_Unit = "%";
            config.Exponent = -1;
            config.InternalAD_Unit = "%";
            config.InternalExponent = -1;
            config.Limit_Max = 0;
            config.Limit_Min = 0;
            config.Menu_Enabled = false;
            LoadCalTable();
        }

        /// <summary>
        /// Commits one 8-byte page: the data go to the scratchpad at that page,
        /// Dallas_Ext_PermWritePage stores it, and the call then waits 50 ms. Any other length
        /// returns false before any bus traffic. With unlock set, pages 3 to 6 first receive the
        /// fill bytes 0x55, 0xFF, 0xAA and 0x00 in that order, and the first failed scratchpad
        /// write returns false.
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
        /// Recalls each of pages 0–15 and copies it to offset page*8 of a 128-byte image; one
        /// failed read returns null and drops the pages already read.
        /// </summary>
        byte[] ReadConfigTable()
        {
            byte[] read_page = new byte[8];
            byte[] config_page = new byte[2 * 8 * 8];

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
            return config_page;

        }

        /// <summary>
        /// Of the 128-byte image only pages 8–15 are written, which is bytes 64–127 since i*(2*4)
        /// is i*8, each with the unlock sequence; it stops at the first failure and leaves earlier
        /// pages committed.
        /// </summary>
        bool WriteConfigTable(byte[] pData)
        {
            if (pData.Length != 8 * 16)
                return false;

            byte[] write_page = new byte[8];
            int i;

            for (i = 8; i < 16; i++)
            {
                Array.Copy(pData, i * (2 * 4), write_page, 0, 8);

                if (!Write_Internal_Config_Page(i, write_page, true))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Byte 12 equal to 8 marks an external table. Eight pairs are then decoded from byte 64
        /// on, each as a little-endian 32-bit In followed by Out, so bytes 10 27 00 00 give 10000,
        /// with table exponent -3. Without the flag the table is untouched and true is still
        /// returned; only a failed read gives false.
        /// </summary>
        public bool LoadCalTable()
        {
            byte[] cData = ReadConfigTable();
            if (cData==null)
                return false;
            
            config.ExtCal_Flag = cData[12] == 8;
            if (config.ExtCal_Flag == true)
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

            return true;
        }

        /// <summary>
        /// Fills only bytes 64–127, using the layout LoadCalTable decodes; the rest stays zero and
        /// is never written. Returns 0 on success and -1 when a page write fails.
        /// </summary>
        public override int SaveSensorConfig(Config pConfig)
        {
            byte[] cData = new byte[8 * 16];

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
        /// newRomCode must be exactly 8 bytes; it is committed to page 125 with the unlock
        /// sequence.
        /// </summary>
        public override int SaveSensorSerialID(ref byte[] newRomCode)
        {
            return Write_Internal_Config_Page(125, newRomCode, true) ? 0 : -1;
        }


        /// <summary>
        /// The one-element array limits the scratchpad write to the configuration register byte.
        /// </summary>
        bool SetConfigReg(byte value)
        {
            byte[] config_reg = new byte[1]; // First byte of scratchpad represents configuration register
            config_reg[0] = value;
            // Update the configuration register on the device.
            return Sensor.theUsbDemoDevice.DallasWriteScratchpad(ref RomCode, ref config_reg, 0);
        }

        /// <summary>
        /// Only rewinds GetValue to step 0; no bus traffic happens here.
        /// </summary>
        public override bool Configure()
        {
            sub_action = 0;
            return true;
        }


        private ushort humiconvert(UInt16 num)
        {

            int a = num;

            a = (a * 10000 / 0x4000);   	// num * 10000 to keep decimals

            a = ((310 * (a + 175) + 800000) * 103) / 1000000;

            return (ushort)a;

        }

        /// <summary>
        /// Returns tenths of a percent, matching exponent -1: os = raw*31-2581 counts hundredths, s
        /// takes the whole part and us the tenths digit. Raw 200 gives os 3619, s 36, us 1 and a
        /// result of 361. A non-positive os gives 0, and anything above 100 percent is clamped to
        /// 1000, as with raw 500 (os 12919).
        /// </summary>
        private int ConvertHumid(int p_value)
        {
            uint us = 0;
            int s = 0;
            int os = p_value * 31 - 2581;


            if (os > 0)
            {
                us = (uint)os % 100 / 10;
                s = os / 100;
                if (s > 100)
                {
                    s = 100;
                    us = 0;
                }

            }
            else
            {
                s = 0;
                us = 0;
            }

            s *= 10;
            s += (int)us;
            return s;
        }

        /// <summary>
        /// The steps fall through within one call. The first call after Configure runs steps 0, 1
        /// and 2, and later calls run only 1 and 2, since step 2 sets sub_action back to 1. Only
        /// step 2 sets value, and ad_value is never assigned. A failed register write or scratchpad
        /// read returns false and keeps the current step, so the next call retries it.
        /// </summary>
        public override bool GetValue(ref int value, ref int ad_value)
        {
            //for debug, create simple pattern in registers
            byte[] pattern = new byte[64];
            byte[] pages = new byte[64];
            byte[] one_page = new byte[8];
            for (byte i = 0; i < 64; i++)
            {
                pattern[i] = i;
                pages[i] = 0;
            }
            
            for (int i = 0; i < 8; i++)
            {
                Array.Copy(pattern, i * 8, one_page, 0, 8);
                Sensor.theUsbDemoDevice.DallasWriteScratchpad(ref RomCode, ref one_page, 0);
            }
            for (int i = 0; i < 8; i++)
            {
                Sensor.theUsbDemoDevice.DallasWriteScratchpad(ref RomCode, ref one_page, i);
                Array.Copy(one_page, 0, pages, i * 8, 8);
            }
         


            if (sub_action == 0)
            {
                if (SetConfigReg(VDD) == false)
                    return false;

                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_Convert_T, -1);
                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_Convert_V, -1);

                sub_action = 1;
            }


            if (sub_action == 1)
            {

                byte[] thdata = new byte[9];

                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 0);
                if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref thdata, 0))
                {
                    teplota = (thdata[1] + (thdata[2] << 8));
                    napeti = (thdata[3] + (thdata[4] << 8));

                    if (SetConfigReg(VAD) == false)
                        return false;

                    Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_Convert_V, -1);

                    sub_action = 2;
                }
                else
                    return false;
            }

            if (sub_action == 2)
            {
                byte[] thdata = new byte[9];

                int val = 0;

                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 0);
                if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref thdata, 0))
                {
                    val =
                        (int)(
                                ((thdata[3] << 0) & 0x000000FF) |
                                ((thdata[4] << 8) & 0x0000FF00));

                    // The result of this conversion is what the next call's step 1 reads from page
                    // 0.
                    Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_Convert_V, -1);

                    value = ConvertHumid(val);

                    sub_action = 1;
                }
                else
                    return false;


                // Page 1 is read into a zeroed buffer. Bytes 0–3 are shown divided by 10 with one
                // decimal, so 1234 becomes 123.4, and bytes 5–6 are shown raw. A failed read here
                // still returns true.
                for (int i = 0; i < thdata.Length; i++)
                    thdata[i] = 0;



                Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_RecallMemory, 1);
                if (Sensor.theUsbDemoDevice.DallasReadScratchpad(ref RomCode, ref thdata, 1))
                {

                    uint pt_res =
                    (uint)(
                    ((thdata[0] << 0) & 0x000000FF) |
                    ((thdata[1] << 8) & 0x0000FF00) |
                    ((thdata[2] << 16) & 0x00FF0000) |
                    ((thdata[3] << 24) & 0xFF000000));
                    config.formADValue = String.Format("{0:0.0}", ((double)(pt_res)) / 10);



                    {
                        UInt16 po = (UInt16)(thdata[5] + (thdata[6] << 8));
                        config.RawSensorValue = po.ToString();
                    }


                }

            }
            return true;
        }

       



       


        /// <summary>
        /// Accepts the 9-byte info block only when the CRC8 computed over it with arguments 0, 8, 0
        /// equals byte 8. Bytes 0–1 give a type index, bytes 2–3 the version and byte 4 Sn_Oid_Crc.
        /// Index 6 renames sType to Humid 1Wire, and other indexes leave sType unchanged. A
        /// mismatch sets Ver to -1, clears Type2 and returns false.
        /// </summary>
        bool DallasGetInfo()
        {
            byte[] info = new byte[9];
            Sensor.theUsbDemoDevice.DallasCommand(ref RomCode, DallasSemiconductorAdapterDemo.Command.Dallas_Ext_ReadROM, -1);
            Sensor.theUsbDemoDevice.Dallas_Read(ref info, 9);
            if ((byte)DalSemi.Utils.CRC8.compute(info, 0, 8, 0) == info[8])
            {
                int index = info[0] + (info[1] << 8);
                config.Ver = info[2] + (info[3] << 8);
                config.Sn_Oid_Crc = info[4];

                if (index == 6)
                {
                    sType = "Humid 1Wire";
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

        public override bool SensorInit()
        {
            return DallasGetInfo();
        }

    }
}
