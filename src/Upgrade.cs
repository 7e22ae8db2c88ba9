/*
 * Validates a firmware image file and streams it to a device through the sensor's Dallas_ read and
 * write calls. SensorUpgrade loads the file, parses and checks its 16-byte header, then calls
 * program_init once, program_block for each fixed-size record after the data start, and
 * program_finish last. Every device command begins with bytes 0x11 0x22 0x33, and a fourth byte
 * selects init, block or finish. Any failure stops the sequence early, so finish is reached only
 * after every block returned true.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace FenvoVik
{
    class Upgrade
    {
        Sensor theSensor;

        public Upgrade(Sensor theSensor)
        {
            this.theSensor = theSensor;
        }

        /// <summary>
        /// Sizes the array from the stream length and fills it with one Read call; the using block
        /// closes the stream.
        /// </summary>
        public byte[] ReadAllBytes(string fileName)
        {
            byte[] buffer = null;

            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, (int)fs.Length);
            }
            return buffer;
        }

        private bool program_init()
        {
            byte[] buffer = new byte[4];

            buffer[0] = 0x11; buffer[1] = 0x22; buffer[2] = 0x33; buffer[3] = 0x44;

            if (!theSensor.theUsbDemoDevice.Dallas_Reset()) return false;

            // The one-byte reply overwrites buffer[0], and the session starts only if the device
            // answers 1.
            theSensor.theUsbDemoDevice.Dallas_Write(ref buffer, 4);
            theSensor.theUsbDemoDevice.Dallas_Read(ref buffer, 1);

            if (buffer[0] != 1) return false;

            return true;
        }

        /// <summary>
        /// Expects a record of at least 66 bytes. The header carries the record length low byte
        /// first plus the record's first two bytes, then four 16-byte writes send bytes 2 through
        /// 65. A shorter buffer makes Buffer.BlockCopy throw. Returns false only when the reset
        /// fails.
        /// </summary>
        private bool program_block(byte[] buffer)
        {
            byte[] localBuffer = new byte[16];

            if (!theSensor.theUsbDemoDevice.Dallas_Reset()) return false;

            localBuffer[0] = 0x11;
            localBuffer[1] = 0x22;
            localBuffer[2] = 0x33;
            localBuffer[3] = 0x55;
            localBuffer[4] = (byte)(buffer.Length);
            localBuffer[5] = (byte)(buffer.Length >> 8);
            localBuffer[6] = buffer[0];
            localBuffer[7] = buffer[1];

            theSensor.theUsbDemoDevice.Dallas_Write(ref localBuffer, 8);

            Buffer.BlockCopy(buffer, 2, localBuffer, 0, 16);

            theSensor.theUsbDemoDevice.Dallas_Write(ref localBuffer, 16);

            Buffer.BlockCopy(buffer, 18, localBuffer, 0, 16);
            theSensor.theUsbDemoDevice.Dallas_Write(ref localBuffer, 16);

            Buffer.BlockCopy(buffer, 34, localBuffer, 0, 16);
            theSensor.theUsbDemoDevice.Dallas_Write(ref localBuffer, 16);

            Buffer.BlockCopy(buffer, 50, localBuffer, 0, 16);
            theSensor.theUsbDemoDevice.Dallas_Write(ref localBuffer, 16);

            // Pauses 10 ms before the caller moves on to the next record.
            Thread.Sleep(10);

            return true;
        }

        private void program_finish(int fw_size, int fw_checksum)
        {

            byte[] buffer = new byte[8];

            buffer[0] = 0x11;
            buffer[1] = 0x22;
            buffer[2] = 0x33;
            buffer[3] = 0x66;
            // Only the low 16 bits of size and checksum are sent, low byte first.
            buffer[4] = (byte)fw_size;
            buffer[5] = (byte)(fw_size >> 8);
            buffer[6] = (byte)fw_checksum;
            buffer[7] = (byte)(fw_checksum >> 8);

            theSensor.theUsbDemoDevice.Dallas_Write(ref buffer, 8);
        }

        /// <summary>
        /// Starts at 0x1234 and adds every byte except 14 and 15, where the header stores the
        /// expected sum; the UInt16 wraps modulo 65536. Example: bytes 01 02 give 0x1237.
        /// </summary>
        private UInt16 GetFwChecksum(byte[] buffer)
        {
            int i;
            UInt16 checksum = 0x1234;

            for (i = 0; i < buffer.Length; i++)
            {
                if (i != 14 && i != 15)
                {
                    checksum += buffer[i];
                }
            }

            return checksum;
        }

        public void SensorUpgrade(string fileName)
        {
            uint SHWG_HEADER_KEY_1 = 0x53485747; /* SHWG*/
            uint SHWG_HEADER_KEY_2 = 0x53485744; /* SHWD*/
            int i;
            int j;
            int sze;

            byte[] bufferAllBytes = ReadAllBytes(fileName);

            int fileLength = bufferAllBytes.Length;

            UInt32 magicCode;
            int fwSize;
            int fwBlockSize;
            int fwBlockCount;
            int fwChecksum;
            UInt16 headerChecksum;
            UInt16 localChecksum;

            // The magic is big-endian in bytes 0–3, while the 16-bit fields that follow are
            // little-endian. Byte 4 is not read, and byte 5 gives the data start offset. A file
            // under 16 bytes throws here.
            magicCode = bufferAllBytes[3];
            magicCode |= (UInt32)bufferAllBytes[2] << 8;
            magicCode |= (UInt32)bufferAllBytes[1] << 16;
            magicCode |= (UInt32)bufferAllBytes[0] << 24;

            fwBlockSize = bufferAllBytes[6] | (bufferAllBytes[7] << 8);

            fwBlockCount = bufferAllBytes[8] | (bufferAllBytes[9] << 8);

            fwSize = bufferAllBytes[10] | (bufferAllBytes[11] << 8);

            fwChecksum = bufferAllBytes[12] | (bufferAllBytes[13] << 8);

            headerChecksum = (UInt16)(bufferAllBytes[14] | (bufferAllBytes[15] << 8));

            localChecksum = GetFwChecksum(bufferAllBytes);

            // Example: block size 64 and count 4 require size 256. The checksum covers the whole
            // file, not just the header.
            if ((fwBlockSize * fwBlockCount != fwSize) || (headerChecksum != localChecksum) || (magicCode != SHWG_HEADER_KEY_1 && magicCode != SHWG_HEADER_KEY_2))
            {
                MessageBox.Show("The source is not a valid SHWG file", "Firmware Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Start sending all file data      
            if (!program_init()) return;

            // Each record is the block size plus two leading bytes.
            byte[] localBuffer = new byte[fwBlockSize + 2];

            i = bufferAllBytes[5]; //dataStart;

            // Runs to the end of the file rather than for fwBlockCount records; a short last
            // record is padded with 0xff.
            while (i < fileLength)
            {
                for (j = 0; j < localBuffer.Length; j++) localBuffer[j] = 0xff;

                sze = ((fileLength - i) < localBuffer.Length) ? fileLength - i : localBuffer.Length;
                Buffer.BlockCopy(bufferAllBytes, i, localBuffer, 0, sze);

                // A failed reset abandons the upgrade without sending the finish command.
                if (!program_block(localBuffer))
                {
                    return;
                }

                i += fwBlockSize + 2;
            }

            // Sends the header's size and checksum, not values recomputed from the data.
            program_finish(fwSize, fwChecksum);
        }
    }
}
