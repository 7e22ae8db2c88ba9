/*
 * Updates a sensor's firmware and device type through the Dallas_* calls of
 * theSensor.theUsbDemoDevice. Each button handler takes sensor_mutex, sends the active unit a
 * command through Jump2Bootloader, and then runs a command sequence. Every command begins with
 * bytes 0x11 0x22 0x33 and then a command byte: 0x44 init, 0x55 block, 0x66 finish and 0x77 set
 * key. SensorUpgrade loads and checks the file header, calls program_init, sends one program_block
 * per record, and ends with program_finish.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;


namespace FenvoVik
{
    public partial class UpgradeF : Form
    {
        private Sensor theSensor;

        /// <summary>
        /// The serial box is filled only when the sensor already has an active unit.
        /// </summary>
        public UpgradeF(mainForm theForm)
        {
            this.theSensor = theForm.theSensor;

            InitializeComponent();

            if (theSensor.ActiveSensorUnit != null)
            {
                textBox_SerID1.Text = theSensor.ActiveSensorUnit.sRomCode;
            }
        }
        

        /// <summary>
        /// Reads the whole file with a single Read call into a buffer sized to the stream length.
        /// FileStream errors reach the caller, and SensorUpgrade catches them.
        /// </summary>
        public byte[] ReadAllBytes(string fileName)
        {
            byte[] buffer = null;
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            buffer = new byte[fs.Length];
            fs.Read(buffer, 0, (int)fs.Length);
            fs.Close();
            return buffer;
        }

        /// <summary>
        /// Sends 0xD7 with 0x02 to the active unit's ROM code. It returns true even when no unit is
        /// active, so callers go on either way.
        /// </summary>
        private bool Jump2Bootloader()
        {

            if (theSensor.ActiveSensorUnit != null)
                theSensor.theUsbDemoDevice.DallasCommand(ref theSensor.ActiveSensorUnit.RomCode, 0xD7, 0x02);

            return true;
        }

        /// <summary>
        /// Retries the bus reset up to 1000 times, writes the four-byte init command and reads one
        /// reply byte. It returns -1 if no reset succeeds or the reply is 0xFF, and otherwise
        /// returns the reply (0..254).
        /// </summary>
        private int program_init()
        {
            byte[] buffer = new byte[4];

            buffer[0] = 0x11;
            buffer[1] = 0x22;
            buffer[2] = 0x33;
            buffer[3] = 0x44;

            bool ret = false;
            for (int i = 0; i < 1000; i++)
            {
                ret = theSensor.theUsbDemoDevice.Dallas_Reset();
                if (ret == true) break;
            }
            if (!ret) return -1;

            theSensor.theUsbDemoDevice.Dallas_Write(ref buffer, 0x04);
            theSensor.theUsbDemoDevice.Dallas_Read(ref buffer, 1);

            if (buffer[0] == 0xFF)
            {
                textBoxLog.Text += "Program Mode Init failed, return code = " + buffer[0].ToString() +"\r\n";
                return -1;
            }

            return buffer[0];
        }

        /// <summary>
        /// Sends header (4) + options (1) + block in chunks of at most 24 bytes, passing only the
        /// used length. For example, a 67-byte block gives len 72, which is sent as 24 + 24 + 24.
        /// </summary>
        private bool program_block(byte[] buffer, byte options)
        {
            if (theSensor.theUsbDemoDevice.Dallas_Reset() == false) return false;

            //prepare packet
            int len = buffer.Length + 5; //message size length (4) + options (1) + block
            byte[] packet;
            packet = new byte[len];
            packet[0] = 0x11;
            packet[1] = 0x22;
            packet[2] = 0x33;
            packet[3] = 0x55;
            packet[4] = options;
            Buffer.BlockCopy(buffer, 0, packet, 5, buffer.Length);
            byte[] write_buffer = new byte[24];
            int count = 0;
            do
            {
                int what;
                what = len > write_buffer.Length ? write_buffer.Length : len;
                Buffer.BlockCopy(packet, count, write_buffer, 0, what);
                theSensor.theUsbDemoDevice.Dallas_Write(ref write_buffer, Convert.ToByte(what));
                len -= what;
                count += what;
            } while (len != 0);

            Thread.Sleep(20);

            return true;
        }

        /// <summary>
        /// Sends only the low 16 bits of size and checksum, low byte first. After 50 ms it reads
        /// two bytes back as a little-endian value and succeeds only if that value equals
        /// fw_checksum.
        /// </summary>
        private bool program_finish(int fw_size, int fw_checksum)
        {
            if (theSensor.theUsbDemoDevice.Dallas_Reset() == false) return false;

            byte[] buffer = new byte[8];
            buffer[0] = 0x11;
            buffer[1] = 0x22;
            buffer[2] = 0x33;
            buffer[3] = 0x66;
            buffer[4] = (byte)(fw_size & 0xFF);
            buffer[5] = (byte)(fw_size >> 8);
            buffer[6] = (byte)(fw_checksum & 0xFF);
            buffer[7] = (byte)(fw_checksum >> 8);

            theSensor.theUsbDemoDevice.Dallas_Write(ref buffer, 0x08);

            Thread.Sleep(50);

            theSensor.theUsbDemoDevice.Dallas_Read(ref buffer, 2);
            int checksum = (buffer[1] << 8) | buffer[0];
            if (checksum == fw_checksum)
                return true;
            else
            {
                textBoxLog.Text += "Programing Failed, checksum failed\r\n";
                return false;
            }
        }

        /// <summary>
        /// Starts at 0x1234 and adds every byte except offsets 14 and 15, where the file stores
        /// this sum. The ushort wraps modulo 65536.
        /// </summary>
        private ushort GetFwChecksum(byte[] buffer)
        {
            int i;
            ushort checksum = 0x1234;
            for (i = 0; i < (buffer.Length); i++)
            {
                if (i != 14 && i != 15) checksum += buffer[i];
            }
            return checksum;
        }

        private void SensorUpgrade()
        {
		    byte[] buffer;
            uint flash_key = 0x53485747;
            uint ram_key = 0x53485744;
            textBoxLog.Text = "";
            try
            {
		        buffer = ReadAllBytes(textBoxFwFilename.Text);
            }
            catch
            {
                textBoxLog.Text +=  "Firmware file load Error !\r\n";
                return;
            }

		    int fw_size = buffer.Length;
		    if (fw_size < 16)
		    {
			    textBoxLog.Text +="The source is not a valid SHWG file !";
			    return;
		    }

		    // Builds the key from the first four bytes, most significant first.
		    uint key = (((uint)buffer[3]) & 0xFF) | ((((uint)buffer[2]) << 8) & 0xFF00)
			    | ((((uint)buffer[1]) << 16) & 0xFF0000) | ((((uint) buffer[0])<<24)&0xFF000000);

		
		    byte options = 0;

		    if (key == flash_key) //programming flash
		    {
			    options |= 0x01;
		    }

		    int header_length;
		    int block_size;
		    int file_size;
		    int block_count;
		    int fw_checksum;
		    int firmware_length;
		    int checksum;

		
            // Byte 5 is the header length. Offsets 6..15 hold four little-endian 16-bit fields,
            // and byte 4 is not read.
            header_length = buffer[5] & 0xFF;
		    block_size = (buffer[6] & 0xFF) | ((buffer[7] << 8) & 0xFF00);
            block_count = (buffer[8] & 0xFF) | ((buffer[9] << 8) & 0xFF00);
            file_size = (buffer[10] & 0xFF) | ((buffer[11] << 8) & 0xFF00);
            fw_checksum = (buffer[12] & 0xFF) | ((buffer[13] << 8) & 0xFF00);
            firmware_length = (buffer[14] & 0xFF) | ((buffer[15] << 8) & 0xFF00);
        
		    checksum = GetFwChecksum(buffer);


		    // A file is accepted only when block_size * block_count equals file_size (for example
		    // 64 * 10 = 640), the field at 14..15 matches GetFwChecksum, and the key is one of the
		    // two known keys.
		    if (block_size*block_count != file_size || (ushort)firmware_length != checksum  ||
			    (key != flash_key && key != ram_key))
		    {
            
			    textBoxLog.Text +="The source is not a valid SHWG file !";
			    return;
		    }

		    // A failed init stops the upgrade before any block is sent. program_init has already
		    // logged a 0xFF reply.
		    if (program_init() < 0) return ;

		    // Each record in the file is block_size data bytes, 2 checksum bytes and 1 number
		    // byte, and it is sent as stored.
		    byte[] write_block_buffer = new byte[block_size + 2 + 1];  //block size + 2 Checksum + 1 Number

		    int i = header_length;

		    // The bar maximum counts whole records in the file, header included. For example, 688
		    // bytes with 64-byte blocks gives 688 / 67 = 10.
		    progressBarFw.Maximum = fw_size / (block_size + 2 + 1);

		    while (i < fw_size)
		    {
			    int j;


			    // Filling with 0xFF pads a short final record, because only the remaining bytes
			    // are copied over it.
			    for (j = 0; j < write_block_buffer.Length; j++)
				    write_block_buffer[j] = 0xFF;

			    int count = buffer.Length - i < write_block_buffer.Length ? buffer.Length - i : write_block_buffer.Length;

			    Buffer.BlockCopy(buffer, i, write_block_buffer, 0, count); //copy block size + 2 Checksum + 1 Number, or the bytes left
	
			    if (program_block(write_block_buffer, options) == false) return;

			    // i starts at header_length, so this value also counts the header.
			    progressBarFw.Value = i / (block_size + 2 + 1);

			    i += (block_size + 2 + 1); //increment with block size + 2 checksum + 1 number
		    }
		    // Sends file_size from the header, not the file length.
		    program_finish(file_size, fw_checksum);
            progressBarFw.Value = 0;
            textBoxLog.Text += "Done" ;
        }


        /// <summary>
        /// Uses the same reset retry as program_init, sends the key low byte first, and waits 100
        /// ms. It then reads the key back through program_init, which returns one byte, so only
        /// keys 0..254 can match.
        /// </summary>
        public void SetKey(ushort key)
        {
            byte[] buffer = new byte[6];

            buffer[0] = 0x11;
            buffer[1] = 0x22;
            buffer[2] = 0x33;
            buffer[3] = 0x77;
            buffer[4] = (byte)(key & 0xFF);
            buffer[5] = (byte)(key >> 8);

            bool ret = false;
            for (int i = 0; i < 1000; i++)
            {
                ret = theSensor.theUsbDemoDevice.Dallas_Reset();
                if (ret == true) break;
            }
            if (!ret) return;

		    theSensor.theUsbDemoDevice.Dallas_Write(ref buffer, 0x06);
            Thread.Sleep(100);
            if (program_init() == key) textBoxLog.Text += string.Format("Update Device Type OK, current key = {0}\r\n", key);
            else textBoxLog.Text += "Update Device Type Error\r\n";
        }

        /// <summary>
        /// The controls are disabled and enabled again within the same handler.
        /// </summary>
        private void buttonFwLoad_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                buttonFwUpgrade.Enabled = false;
                buttonFwLoad.Enabled = false;
                textBoxFwFilename.Enabled = false;
                textBoxFwFilename.Text = openFileDialog1.FileName;
                buttonFwUpgrade.Enabled = true;
                buttonFwLoad.Enabled = true;
                textBoxFwFilename.Enabled = true;
            }
        }

        /// <summary>
        /// Holds sensor_mutex for the whole bootloader sequence. The finally block releases it even
        /// if SensorUpgrade throws.
        /// </summary>
        private void buttonFwUpgrade_Click(object sender, EventArgs e)
        {
            theSensor.sensor_mutex.WaitOne();
            try
            {
                Jump2Bootloader();
                SensorUpgrade();
            }
            finally
            {
                theSensor.sensor_mutex.ReleaseMutex();
            }
        }

        private void buttonSetType_Click(object sender, EventArgs e)
        {
            theSensor.sensor_mutex.WaitOne();
            try
            {
                Jump2Bootloader();
                // Convert.ToUInt16 throws on empty, non-numeric or over-65535 text. The finally
                // block still releases the mutex.
                SetKey(Convert.ToUInt16(textBoxType.Text));
            }
            finally
            {
                theSensor.sensor_mutex.ReleaseMutex();
            }
        }

        private void buttonGetType_Click(object sender, EventArgs e)
        {
            theSensor.sensor_mutex.WaitOne();
            Jump2Bootloader();
            // A result of -1 means the reset or init failed, and nothing is logged in that case.
            int type = program_init();
            if(type>-1)
                textBoxLog.AppendText(String.Format("Device Type = {0}\r\n", type));
            theSensor.sensor_mutex.ReleaseMutex();
        }
    }
}
