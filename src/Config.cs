/*
 * Holds per-sensor settings as plain public fields: an eight-pair calibration table, display units
 * and exponents, limits, identity numbers and the text the polling loop shows and logs. Sensor
 * classes fill a Config during init, and the list view and log writer read it.
 */
using System;

namespace FenvoVik
{
    public class CalTable
    {
        /// <summary>
        /// Eight slots match the eight 8-byte records of the device's calibration table;
        /// int.MaxValue stays until a table with a valid CRC is read.
        /// </summary>
        public int[] Point_In = new int[] { int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue };
        public int[] Point_Out = new int[] { int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue,int.MaxValue };
        public int[] Point_Enable = new int[] { 1, 1, 1, 0, 0, 0, 0, 0 };
    }
    
    public class Config
    {
        public string AD_Unit = "";
        public int Type;
        public CalTable CalTable = new CalTable();
        public int Exponent;
        public string InternalAD_Unit = "";
        public int InternalExponent;
        public int Limit_Min = 10;
        public int Limit_Max = 60;
        public int Limit_Hyst = 5;
        public string AD_Name = "";
        public int Crc;
        public int Ver = -1;
        public string Type2 = "";
        public int PeldeZaUNI2_config;
        public bool Menu_Enabled = false;
        public int PeldeZaUNI_Ver = 0;
        public int CalPointNum;
        /// <summary>
        /// "---" is the placeholder the polling loop and log writer test for; any other value ends
        /// in a space and the unit text.
        /// </summary>
        public string formValue = "---";
        public string formADValue = "---";
        public bool ExtCal_Flag = false;
        public bool ReloadDialog_Flag = false;
        public long PT100_Resistance = -1;
        public uint PT100_SaveResistance = int.MaxValue;
        public byte WLD_Resistance_Lo;
        public byte WLD_Resistance_Hi;
        public byte WLD_Resistance_Max;
        public int CalTable_Exponent = -3;
        public string RawSensorValue = "-";
        public uint Oid;
        /// <summary>
        /// Sn and Oid are derived from ROM code bytes 3 to 6, and are zero when their CRC check
        /// fails.
        /// </summary>
        public ulong Sn;
        public byte Sn_Oid_Crc;
    }
}
