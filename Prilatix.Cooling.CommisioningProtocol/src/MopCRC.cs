/*
 * Provides three checksums: a table-driven 16-bit CRC for Mop frames, a table-driven 32-bit CRC
 * over bytes, and a 32-bit CRC over four-byte little-endian words that uses a 16-entry nibble
 * table. The 256-entry tables are filled on the first call that needs them and kept in static
 * fields. Both 32-bit variants start from 0xFFFFFFFF and apply no final inversion.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public static class MopCRC
    {
        private const ushort crc_poly_16 = 0xA001;
        private const ushort crc_start_modbus = 0xFFFF;

        private const uint crc_poly_32 = 0x04C11DB7;
        private const uint crc_start_crc32 = 0xFFFFFFFF;

        private static void Crc32SwInit_p(ref uint crc32Sw_p)
        {
            crc32Sw_p = crc_start_crc32;
        }


        /// <summary>
        /// XORs a whole 32-bit word into the register, then runs eight 4-bit steps. Each step
        /// shifts out the top nibble and XORs in the table entry it selects, so 8 x 4 steps cover
        /// all 32 bits, most significant first.
        /// </summary>
        private static void Crc32SwAdd_p(uint data, ref uint crc32Sw_p)
        {
            crc32Sw_p = crc32Sw_p ^ data;
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
            crc32Sw_p = (crc32Sw_p << 4) ^ CrcTable[crc32Sw_p >> 28];
        }

        public static uint NorvirenComputeChecksum32(byte[] data)
        {
            return NorvirenComputeChecksum32(data, data.Length);
        }

        public static uint NorvirenComputeChecksum32(byte[] d, int len)
        {
            byte[] data = d;
            
            // A length that is not a multiple of 4 is padded with 0xFF up to the next multiple: 6
            // bytes become 8 with the last two set to 0xFF, and both words are processed.
            if (len % 4 != 0)
            {
                data = new byte[(int)Math.Ceiling(len / 4d) * 4];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = 0xFF;
                }
                System.Array.Copy(d, data, len);
            }

            uint crc = 0;
            Crc32SwInit_p(ref crc); // always 0xFFFFFFFF
            for (int i = 0; i < data.Length && i < len; i += 4)
            {
                // Bytes are packed little-endian, so 01 02 03 04 forms the word 0x04030201.
                Crc32SwAdd_p(data[i] | (uint)data[i + 1] << 8 | (uint)data[i + 2] << 16 | (uint)data[i + 3] << 24, ref crc);
            }

            return crc;
        }

        private static uint[] CrcTable = new uint[]
        {
        0x00000000, 0x04C11DB7, 0x09823B6E, 0x0D4326D9, 0x130476DC, 0x17C56B6B,0x1A864DB2, 0x1E475005,
        0x2608EDB8, 0x22C9F00F, 0x2F8AD6D6, 0x2B4BCB61, 0x350C9B64, 0x31CD86D3,0x3C8EA00A, 0x384FBDBD,
        };

        private static bool crc_tab16_init = false;
        private static ushort[] crc_tab16 = new ushort[256];


        /* flag: is the CRC-32 lookup table filled? */
        private static bool crc_tab32_init = false;

        /* The extended Cyclic Redundancy Code lookup table. */
        private static uint[] crc_tab32 = new uint[256];

        public static uint ComputeChecksum32(byte[] data)
        {
            return ComputeChecksum32(data, data.Length);
        }

        public static uint ComputeChecksum32(byte[] input_str, int len)
        {
            /* Initialize the CRC. */
            uint crc32 = crc_start_crc32;

            /* Initialize the lookup table. */
            if (!crc_tab32_init) Init_crc32_tab();

            /* Accumulate crc32 for buffer. */
            int tmp = 0;
            for (int idx = 0; idx < len; idx++)
            {
                // Reflected update: the low byte of the register XOR the input byte selects the
                // entry, and the register shifts right by 8.
                crc32 = (crc32 >> 8) ^ crc_tab32[(crc32 ^ input_str[tmp]) & 0xFF];
                tmp++;
            }
            return crc32;
        }

        /// <summary>
        /// Builds each entry bit by bit, shifting right and XORing crc_poly_32 whenever the low bit
        /// of crc XOR the remaining input is set.
        /// </summary>
        private static void Init_crc32_tab()
        {
            uint crc;
            uint c;
            /* fill the crc table */
            for (ushort i = 0; i < 256; i++)
            {
                crc = 0;
                c = i;
                for (byte j = 0; j < 8; j++)
                {
                    if (((crc ^ c) & 1) == 1)
                        crc = (crc >> 1) ^ crc_poly_32;
                    else
                        crc >>= 1;
                    c = (byte)(c >> 1);
                }
                crc_tab32[i] = crc;
            }
            crc_tab32_init = true;
        }

        public static UInt16 ComputeChecksum(byte[] data)
        {
            return ComputeChecksum(data, data.Length);
        }

        public static UInt16 ComputeChecksum(byte[] input_str, int len)
        {
            /* Initialize the CRC. */
            UInt16 crc = crc_start_modbus;

            if (!crc_tab16_init) Init_crc16_tab();

            /* Accumulate crc for buffer. */
            int tmp = 0;
            for (int idx = 0; idx < len; idx++)
            {
                crc = (ushort)(((crc >> 8) ^ crc_tab16[(crc ^ input_str[tmp]) & 0xFF]));
                tmp++;
            }

            // Swaps the two result bytes, so 0x1234 is returned as 0x3412; Mop writes and compares
            // the CRC in this swapped form.
            return (ushort)(0 | (ushort)(crc >> 8) | (ushort)(crc << 8));
        }

        private static void Init_crc16_tab()
        {
            UInt16 crc;
            UInt16 c;

            /* fill the crc table */
            for (UInt16 i = 0; i < 256; i++)
            {
                crc = 0;
                c = i;
                for (byte j = 0; j < 8; j++)
                {
                    if (((crc ^ c) & 1) == 1)
                        crc = (UInt16)((crc >> 1) ^ crc_poly_16);
                    else
                        crc >>= 1;

                    c = (byte)(c >> 1);
                }
                crc_tab16[i] = crc;
            }
            crc_tab16_init = true;
        }
    }
}
