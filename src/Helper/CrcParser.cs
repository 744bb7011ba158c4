/*
 * Extracts the two 32-bit checksums from the device information reply: the firmware one from bytes
 * 8–11 and the parameter one from bytes 13–16.
 */
using System;

namespace ElleRix.Helper
{
    public static class CrcParser
    {
        /// <summary>
        /// Convert firmware crc32 checksum
        /// </summary>
        /// <param name="rawdata"></param>
        /// <returns></returns>
        public static UInt32 ConvertFirmwareCRC(byte[] rawdata)
        {
            byte[] tmp = new byte[4];
            for (int i = 0; i < tmp.Length; i++)
            {
                tmp[i] = rawdata[8 + i];
            }

            // Bytes are read in machine byte order, so 78 56 34 12 become 0x12345678 on
            // little-endian machines and print as "12345678" with X8.
            return BitConverter.ToUInt32(tmp, 0);
        }

        /// <summary>
        /// Convert parameter crc32 checksum
        /// </summary>
        /// <param name="rawdata"></param>
        /// <returns></returns>
        public static UInt32 ConvertParameterCRC(byte[] rawdata)
        {
            byte[] tmp = new byte[4];
            for (int i = 0; i < tmp.Length; i++)
            {
                tmp[i] = rawdata[13 + i];
            }

            return BitConverter.ToUInt32(tmp, 0);
        }
    }
}
