/*
 * Computes the 16-bit checksum of Cop frames with a byte-wise shift-and-XOR update from a 0xFFFF
 * start, leaving out the frame's two checksum slots.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public static class CopCRC
    {
        private const ushort initialValue = 0xFFFF;
        private const ushort polynomial = 0x8408;
        private static ushort[] table;

        public static UInt16 computeChecksum(byte[] data)
        {
            return computeChecksum(data, data.Length);
        }

        public static UInt16 computeChecksum(byte[] buf, int len)
        {
            // Initilize checksum.
            ushort crc = initialValue; // start value

            // Compute the CRC.
            uint da;
            for (int i = 0; i < len; ++i)
            {
                // Skips the bytes at len-3 and len-2, which hold the checksum, but still includes
                // the last byte; for an 8-byte frame, indexes 0 to 4 and 7 are used.
                if (i == len - 3)
                {  // exclude CRC values          
                    i += 2;
                }
                da = buf[i];
                da ^= crc;
                da ^= (da << 4);
                da &= 0xFF;
                crc = (ushort)(((da << 8) | (crc >> 8)) ^ (da >> 4) ^ (da << 3));

            }
            return crc;
        }

    }
}
