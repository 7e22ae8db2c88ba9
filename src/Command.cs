namespace DallasSemiconductorAdapterDemo
{
    // 1-Wire function command codes for usbDallasDevice.DallasCommand (DS2438 command set of family 0x26;
    // the DS18B20 shares ReadROM, the info read, and Convert_T)
    class Command
    {
        public const int Dallas_Ext_ReadROM = 0xD8;
        public const int Dallas_Ext_RecallMemory = 0xB8;
        public const int Dallas_Ext_PermWritePage = 0x48;
        public const int Dallas_Ext_Convert_T = 0x44;
        /// <summary>
        /// Convert_V and Convert_ADC share 0xB4, so either name sends the same command.
        /// </summary>
        public const int Dallas_Ext_Convert_V = 0xB4;
        public const int Dallas_Ext_Convert_ADC = 0xB4;
    }
}
