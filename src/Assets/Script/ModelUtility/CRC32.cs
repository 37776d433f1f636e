/*
 * Table-driven, reflected CRC-32 built on HashAlgorithm, so it is driven through ComputeHash or
 * TransformBlock like any .NET hash. The 256-entry table is built once and shared by all
 * instances; each instance keeps its running value in crc, which Initialize resets to all ones and
 * the constructor calls before first use.
 */
using System.Security.Cryptography;

namespace Sentai
{
    /// <summary>
    /// CRC-32 (ISO-HDLC, 多項式 0xEDB88320). ハッシュはビッグエンディアンの4バイト.
    /// </summary>
    public class CRC32 : HashAlgorithm
    {
        private const uint Polynomial = 0xEDB88320u;
        private static readonly uint[] table = CreateTable();

        private uint crc;

        public CRC32()
        {
            HashSizeValue = 32;
            Initialize();
        }

        public override void Initialize()
        {
            crc = 0xFFFFFFFFu;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (int i = ibStart; i < ibStart + cbSize; ++i)
            {
                // Each byte indexes the table with the low 8 bits of crc xor the byte, and the
                // entry is combined with crc shifted right by 8.
                crc = (crc >> 8) ^ table[(crc ^ array[i]) & 0xFF];
            }
        }

        protected override byte[] HashFinal()
        {
            // Final xor with all ones, then the 32-bit value is written most significant byte
            // first.
            uint value = ~crc;
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint[] CreateTable()
        {
            uint[] result = new uint[256];
            for (uint i = 0; i < 256; ++i)
            {
                uint entry = i;
                for (int j = 0; j < 8; ++j)
                {
                    // One bit per step, eight steps per entry: shift right, and xor in the
                    // polynomial when the bit shifted out was 1.
                    entry = ((entry & 1) != 0) ? (Polynomial ^ (entry >> 1)) : (entry >> 1);
                }
                result[i] = entry;
            }
            return result;
        }
    }
}
