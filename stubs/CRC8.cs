// Stand-in for DalSemi.Utils.CRC8 of Maxim's 1-Wire library (not served by any registry),
// written from its callers: the 1-Wire CRC8, polynomial x^8 + x^5 + x^4 + 1, bit-reflected.
namespace DalSemi.Utils
{
    public class CRC8
    {
        public static int compute(byte[] data, int offset, int count, int seed)
        {
            int crc = seed & 0xFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0x8C : crc >> 1;
            }
            return crc;
        }
    }
}
