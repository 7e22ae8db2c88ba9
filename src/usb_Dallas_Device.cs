/*
 * Drives a USB HID board through 64-byte reports: it keeps a cached copy of four LED flags, two
 * button flags and a 16-bit pot value, reads a short debug string, and runs bus transactions under
 * command byte 0x82. Every operation builds a request report whose first byte selects the command,
 * sends it with writeSingleReportToDevice, then reads one reply with readSingleReportFromDevice,
 * so each call expects the next report read to be the reply to its own request. The property
 * setters change only the cache: setDeviceStatus pushes the LED flags and getDeviceStatus
 * refreshes all fields. The bus methods use subcode 0x01 as in Dallas_Reset, 0x02 plus a bit count
 * as in Dallas_Write, 0x03 plus a bit count as in Dallas_Read, and 0x04 as in DallasSearch and
 * DallasFind; the scratchpad methods chain several of these steps into one report.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DalSemi.Utils;

namespace FenvoVik
{
    public class usbDallasDevice : WFF_GenericHID_Communication_Library.WFF_GenericHID_Communication_Library
    {
        /// <summary>
        /// Value type holding the last known board state; since it is a struct stored in a field,
        /// the properties below write straight into that field rather than into a copy.
        /// </summary>
        struct deviceStateStruct
        {
            public bool led1State;
            public bool led2State;
            public bool led3State;
            public bool led4State;
            public bool button1State;
            public bool button2State;

            /// <summary>
            /// Filled from two reply bytes, so it only ever holds 0 through 65535 after a
            /// getDeviceStatus call.
            /// </summary>
            public long potState;

        }

        /// <summary>
        /// Shared cache read and written by the properties, getDeviceStatus and setDeviceStatus; it
        /// is not synchronised with the board until one of those two methods runs.
        /// </summary>
        deviceStateStruct deviceState;

        /// <summary>
        /// The vid and pid are passed unchanged to the base HID class; the explicit resets only
        /// restate the struct's default values.
        /// </summary>
        public usbDallasDevice(int vid, int pid)
            :base(vid, pid)
        {
            deviceState.led1State = false;
            deviceState.led2State = false;
            deviceState.led3State = false;
            deviceState.led4State = false;
            deviceState.button1State = false;
            deviceState.button2State = false;

            deviceState.potState = 0;
        }

        /// <summary>
        /// The LED setters only update the cache; nothing reaches the board until setDeviceStatus
        /// is called, and a later getDeviceStatus overwrites any unsent change with the board's
        /// reported value.
        /// </summary>
        public bool Led1State
        {
            set
            {
                deviceState.led1State = value;
            }
            get
            {
                return deviceState.led1State;
            }
        }

        public bool Led2State
        {
            set
            {
                deviceState.led2State = value;
            }
            get
            {
                return deviceState.led2State;
            }
        }

        public bool Led3State
        {
            set
            {
                deviceState.led3State = value;
            }
            get
            {
                return deviceState.led3State;
            }
        }

        public bool Led4State
        {
            set
            {
                deviceState.led4State = value;
            }
            get
            {
                return deviceState.led4State;
            }
        }


        /// <summary>
        /// Button and pot setters change only the cache, and setDeviceStatus never sends them, so
        /// their values last only until the next successful getDeviceStatus.
        /// </summary>
        public bool Button1State
        {
            set
            {
                deviceState.button1State = value;
            }
            get
            {
                return deviceState.button1State;
            }
        }

        public bool Button2State
        {
            set
            {
                deviceState.button2State = value;
            }
            get
            {
                return deviceState.button2State;
            }
        }

        public long PotState
        {
            set
            {
                deviceState.potState = value;
            }
            get
            {
                return deviceState.potState;
            }
        }

        /// <summary>
        /// Sends command 0x80 and decodes the reply into the cache; returns false without touching
        /// the cache if either the write or the read fails.
        /// </summary>
        public bool getDeviceStatus()
        {
            byte[] writeData = new byte[64];
            byte[] readData = new byte[64];
            bool success;

            writeData[0] = 0x80;
            success = writeSingleReportToDevice(writeData);

            if (success)
            {
                success = readSingleReportFromDevice(ref readData);
                if (success == false)
                {
                    return false;
                }

                // Reply bytes 0 through 5 map to the four LEDs and two buttons, and only the exact
                // value 1 counts as true, so a byte of 2 or 255 reads as false.
                if (readData[0] == 1)
                {
                    deviceState.led1State = true;
                }
                else
                {
                    deviceState.led1State = false;
                }

                if (readData[1] == 1)
                {
                    deviceState.led2State = true;
                }
                else
                {
                    deviceState.led2State = false;
                }

                if (readData[2] == 1)
                {
                    deviceState.led3State = true;
                }
                else
                {
                    deviceState.led3State = false;
                }

                if (readData[3] == 1)
                {
                    deviceState.led4State = true;
                }
                else
                {
                    deviceState.led4State = false;
                }

                if (readData[4] == 1)
                {
                    deviceState.button1State = true;
                }
                else
                {
                    deviceState.button1State = false;
                }

                if (readData[5] == 1)
                {
                    deviceState.button2State = true;
                }
                else
                {
                    deviceState.button2State = false;
                }

                // Big-endian 16-bit value from bytes 6 and 7, for example 0x03 and 0xFF give 3 *
                // 256 + 255 = 1023.
                deviceState.potState = (readData[6] << 8) + readData[7];

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Sends command 0x81 with the four cached LED flags as 0 or 1; the result is just whether
        /// the write succeeded, since no reply is read.
        /// </summary>
        public bool setDeviceStatus()
        {
            byte[] writeData = new byte[64];
            bool success;

            writeData[0] = 0x81;

            // LED flags sit one byte later than in the getDeviceStatus reply, at bytes 1 through
            // 4, because byte 0 holds the command.
            if (deviceState.led1State)
            {
                writeData[1] = 1;
            }
            else
            {
                writeData[1] = 0;
            }

            if (deviceState.led2State)
            {
                writeData[2] = 1;
            }
            else
            {
                writeData[2] = 0;
            }

            if (deviceState.led3State)
            {
                writeData[3] = 1;
            }
            else
            {
                writeData[3] = 0;
            }

            if (deviceState.led4State)
            {
                writeData[4] = 1;
            }
            else
            {
                writeData[4] = 0;
            }

            success = writeSingleReportToDevice(writeData);

            return success;
        }

        /// <summary>
        /// Sends command 0x10 and treats reply byte 0 as the length of an ASCII string starting at
        /// byte 1; the write and read results are not checked, so a failed exchange leaves the
        /// zeroed buffer and yields an empty string.
        /// </summary>
        public string collectDebug()
        {
            byte[] readData = new byte[64];
            byte[] writeData = new byte[64];
            string result=string.Empty;

            writeData[0] = 0x10;

            //Send command
            writeSingleReportToDevice(writeData);

            //Read response
            readSingleReportFromDevice(ref readData);

            if (readData[0] == 0)
            {
                return string.Empty;
            }
            // A length above 63 would run past the 64-byte report once the offset of 1 is added,
            // so only lengths 1 through 63 are decoded; for example a length of 5 reads bytes 1
            // through 5.
            if (readData[0] > 63)
            {
                return string.Empty;
            }

            result = System.Text.Encoding.ASCII.GetString(readData, 1, (int)readData[0]);           

            return result;
        }

        /// <summary>
        /// Sends subcode 0x04 with zeroed bytes 2 through 9, then repeatedly sends back the reply
        /// buffer itself as the next request, stopping when reply byte 2 read as a signed byte is
        /// zero or negative. Returns false as soon as any write or read fails, and true once the
        /// loop ends.
        /// </summary>
        public bool DallasSearch(mainForm form)
        {
            byte[] data = new byte[64];
            
            //Send search
            data[0] = 0x82;
            data[1] = 0x04;

            data[2] = 0;
            data[3] = 0;
            data[4] = 0;
            data[5] = 0;
            data[6] = 0;
            data[7] = 0;
            data[8] = 0;
            data[9] = 0;

            do
            {
                //Send command
                if (!writeSingleReportToDevice(data)) return false;
                //Read response
                if (!readSingleReportFromDevice(ref data)) return false;
            } while ((sbyte)data[2] >= 0 && (sbyte)data[2] > 0);

            return true;
        }

        /// <summary>
        /// Sends subcode 0x01 alone and returns true when reply byte 2 is nonzero; the write and
        /// read results are not checked.
        /// </summary>
        public bool Dallas_Reset()
        {
            byte[] data = new byte[64];

            //Send command
            data[0] = 0x82;
            data[1] = 0x01;
            writeSingleReportToDevice(data);

            //Read response
            readSingleReportFromDevice(ref data);

            if (data[2] != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the low 8 bits of Value are sent, so 0x1CC goes out as 0xCC.
        /// </summary>
        public int Dallas_Write(int Value)
        {
            byte[] writeData = new byte[1];
            writeData[0] = (byte)Value;

            return Dallas_Write(ref writeData, 1);
        }

        /// <summary>
        /// Sends ByteNum bytes from Value under subcode 0x02, with byte 2 holding the bit count and
        /// the payload from byte 3. ByteNum must be at most 31 for ByteNum * 8 to fit in a byte,
        /// and Value must hold at least ByteNum bytes. The return value is reply byte 2 as a signed
        /// byte, so 0x80 through 0xFF come back negative.
        /// </summary>
        public int Dallas_Write(ref byte[] Value, byte ByteNum)
        {
            byte[] data = new byte[64];

            //Send command
            data[0] = 0x82;
            data[1] = 0x02;
            data[2] = (byte)(ByteNum * 8);
            for (int i = 0; i < ByteNum; i++)
            {
                data[i + 3] = Value[i];
            }
            writeSingleReportToDevice(data);

            //Read response
            readSingleReportFromDevice(ref data);
            
            return (sbyte)data[2];
        }

        /// <summary>
        /// Mirror of Dallas_Write under subcode 0x03: only the bit count is sent, and ByteNum reply
        /// bytes from offset 3 are copied into Value, which must be at least that long. Returns
        /// reply byte 2 as a signed byte.
        /// </summary>
        public int Dallas_Read(ref byte[] Value, byte ByteNum)
        {
            byte[] data = new byte[64];

            //Send command
            data[0] = 0x82;
            data[1] = 0x03;
            data[2] = (byte)(ByteNum * 8);
            writeSingleReportToDevice(data);

            //Read response
            readSingleReportFromDevice(ref data);

           
            for (int i = 0; i < ByteNum; i++)
            {
                Value[i] = data[i + 3];
            }

            return (sbyte)data[2];
        }

        /// <summary>
        /// Packs a whole transaction into one report: subcode 0x01, then either the single byte
        /// 0xCC or 0x55 followed by a 64-bit RomCode, then the command byte and an optional page
        /// byte, each write step framed as 0x02 and its bit count (0x08 or 0x40). A negative page
        /// leaves out the page step. RomCode, when not null, must hold at least 8 bytes; command
        /// and page are truncated to their low 8 bits.
        /// </summary>
        public bool DallasCommand(ref byte[] RomCode, int command, int page)
        {
            byte[] readData = new byte[64];
            byte[] writeData = new byte[64];
            int receivedOffset = 0;

            //Clearing arrays
            for (int i = 0; i < writeData.Length; i++)
            {
                writeData[i] = 0;
            }
            for (int i = 0; i < readData.Length; i++)
            {
                readData[i] = 0;
            }

            writeData[receivedOffset++] = 0x82;
            writeData[receivedOffset++] = 0x01;

            if (RomCode == null)
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;

                writeData[receivedOffset++] = 0xCC;
            }
            else
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;

                writeData[receivedOffset++] = 0x55;


                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x40;

                for (int i = 0; i < 8; i++)
                {
                    writeData[receivedOffset++] = RomCode[i];
                }
            }

            writeData[receivedOffset++] = 0x02;
            writeData[receivedOffset++] = 0x08;
            writeData[receivedOffset++] = (byte)command;

            if (page >= 0)
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;
                writeData[receivedOffset++] = (byte)page;
            }


            //Write
            writeSingleReportToDevice(writeData);
            //read
            readSingleReportFromDevice(ref readData);

            //CHECK ANSWER STRING
            receivedOffset = 0;
            // Only the first three reply bytes are checked, and the third must be exactly 1, a
            // narrower test than the nonzero check in Dallas_Reset.
            if (readData[receivedOffset++] != 130) //0x82
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x01)
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x01)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the same prefix as DallasCommand with the command fixed at 0xBE, then appends a
        /// read step of data.Length * 8 bits, and copies the bytes read into data. For example,
        /// with a null RomCode, no page and a 9-byte buffer the request is 0x82 0x01, 0x02 0x08
        /// 0xCC, 0x02 0x08 0xBE, 0x03 0x48.
        /// </summary>
        public bool DallasReadScratchpad(ref byte[] RomCode, ref byte[] data, int page)
        {
            byte[] readData = new byte[64];
            byte[] writeData = new byte[64];
            int receivedOffset = 0;

            //Clearing arrays
            for (int i = 0; i < writeData.Length; i++)
            {
                writeData[i] = 0;
            }
            for (int i = 0; i < readData.Length; i++)
            {
                readData[i] = 0;
            }

            writeData[receivedOffset++] = 0x82;
            writeData[receivedOffset++] = 0x01;

            if (RomCode == null)
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;

                writeData[receivedOffset++] = 0xCC;
            }
            else
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;

                writeData[receivedOffset++] = 0x55;


                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x40;

                for (int i = 0; i < 8; i++)
                {
                    writeData[receivedOffset++] = RomCode[i];
                }
            }

            writeData[receivedOffset++] = 0x02;
            writeData[receivedOffset++] = 0x08;
            writeData[receivedOffset++] = 0xBE; //Read scratchpad command

            if (page >= 0)
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;
                writeData[receivedOffset++] = (byte)page;
            }

            writeData[receivedOffset++] = 0x03;
            // data.Length must be at most 31 for the bit count to fit in one byte; the echo check
            // further down compares against the unwrapped int, so a longer buffer always returns
            // false.
            writeData[receivedOffset++] = (byte)(data.Length * 8);

            //Write
            writeSingleReportToDevice(writeData);
            //read
            readSingleReportFromDevice(ref readData);

            //CHECK ANSWER STRING
            receivedOffset = 0;
            if (readData[receivedOffset++] != 130) //0x82
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x01)
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x01)
            {
                return false;
            }
            // The reply is expected to repeat each step's two header bytes but not the bytes
            // written, so the ROM branch skips four bytes and the other branch two; with a null
            // RomCode and no page the read header sits at offsets 7 and 8 and data starts at
            // offset 9.
            if (RomCode == null)
            {
                if (readData[receivedOffset++] != 0x02)
                {
                    return false;
                }
                if (readData[receivedOffset++] != 0x08)
                {
                    return false;
                }
            }
            else
            {

                if (readData[receivedOffset++] != 0x02)
                {
                    return false;
                }
                if (readData[receivedOffset++] != 0x08)
                {
                    return false;
                }
                if (readData[receivedOffset++] != 0x02)
                {
                    return false;
                }
                if (readData[receivedOffset++] != 0x40)
                {
                    return false;
                }
            }
            if (readData[receivedOffset++] != 0x02)
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x08)
            {
                return false;
            }
            if (page >= 0)
            {
                if (readData[receivedOffset++] != 0x02)
                {
                    return false;
                }
                if (readData[receivedOffset++] != 0x08)
                {
                    return false;
                }
            }
            if (readData[receivedOffset++] != 0x03)
            {
                return false;
            }
            if (readData[receivedOffset++] != data.Length * 8)
            {
                return false;
            }

            Array.Copy(readData, receivedOffset, data, 0, data.Length);

            // Only a 9-byte read is checked: CRC8.compute runs over bytes 0 through 7 and must
            // equal byte 8, otherwise false is returned even though data has already been
            // overwritten.
            if (data.Length == 9)
            {
                byte crc = (byte)CRC8.compute(data, 0, 8, 0);
                if (data[8] != crc)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same prefix as DallasCommand with the command fixed at 0x4E, followed by a write step
        /// framed as 0x02 and data.Length * 8 with the bytes of data. The caller's data is only
        /// read, the same 31-byte limit on the bit count applies, and only the first three reply
        /// bytes are checked, as in DallasCommand.
        /// </summary>
        public bool DallasWriteScratchpad(ref byte[] RomCode, ref byte[] data, int page)
        {
            byte[] readData = new byte[64];
            byte[] writeData = new byte[64];
            int receivedOffset = 0;

            //Clearing arrays
            for (int i = 0; i < writeData.Length; i++)
            {
                writeData[i] = 0;
            }
            for (int i = 0; i < readData.Length; i++)
            {
                readData[i] = 0;
            }

            writeData[receivedOffset++] = 0x82;
            writeData[receivedOffset++] = 0x01;

            if (RomCode == null)
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;

                writeData[receivedOffset++] = 0xCC;
            }
            else
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;

                writeData[receivedOffset++] = 0x55;


                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x40;

                for (int i = 0; i < 8; i++)
                {
                    writeData[receivedOffset++] = RomCode[i];
                }
            }

            writeData[receivedOffset++] = 0x02;
            writeData[receivedOffset++] = 0x08;
            writeData[receivedOffset++] = 0x4E; //Write scratchpad command

            if (page >= 0)
            {
                writeData[receivedOffset++] = 0x02;
                writeData[receivedOffset++] = 0x08;
                writeData[receivedOffset++] = (byte)page;
            }

            writeData[receivedOffset++] = 0x02;
            writeData[receivedOffset++] = (byte)(data.Length * 8);

            for (int i = 0; i < data.Length; i++)
            {
                writeData[receivedOffset++] = data[i];
            }

            //Write
            writeSingleReportToDevice(writeData);
            //read
            readSingleReportFromDevice(ref readData);

            //CHECK ANSWER STRING
            receivedOffset = 0;
            if (readData[receivedOffset++] != 130) //0x82
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x01)
            {
                return false;
            }
            if (readData[receivedOffset++] != 0x01)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Sends an 8-byte RomCode under subcode 0x04 at bytes 3 through 10, then overwrites
        /// RomCode in place with reply bytes 3 through 10. A RomCode that is not 8 bytes long
        /// returns -1 without any I/O, which a caller cannot tell apart from a reply byte 2 of
        /// 0xFF, since that byte is also returned as a signed value.
        /// </summary>
        public SByte DallasFind(ref Byte[] RomCode)
        {
            if (RomCode.Length != 8)
            {
                return -1;
            }

            byte[] data = new byte[64];

            //Send command
            data[0] = 0x82;
            data[1] = 0x04;
            for (int i = 0; i < 8; i++)
            {
                data[i + 3] = RomCode[i];
            }
            writeSingleReportToDevice(data);

            //Read response
            readSingleReportFromDevice(ref data);

            for (int i = 0; i < 8; i++)
            {
                RomCode[i] = data[i + 3];
            }
            return (sbyte)data[2];
        }

    }
}
