/*
 * Converts a licence value between its forms: distinct powers of two and their sum, the sum with
 * its decimal digits reversed, five bytes of two-digit chunks, and 16 bytes written as eight
 * dash-separated groups of four uppercase hex digits. Each conversion has an inverse in this
 * class, and the inverses expect exactly the shapes the forward steps produce.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LicenceTool.Helper
{
    public class Trafos
    {
        private const string HexDigits = "0123456789ABCDEF";

        public static byte[] DigitsToBytes(long value)
        {
            return GetDigitsToBytes(value);
        }

        public static long BytesToDigits(byte[] bytes)
        {
            return GetBytesToDigits(bytes);
        }

        public static long Reflex(long value)
        {
            return GetReflection(value);
        }

        public static long PotenciesToSum(int[] value)
        {
            return Sum(value);
        }

        public static int[] SumTo2Potencies(long value)
        {
            return Potencies(value);
        }

        public static byte[] Bytes(string[] value)
        {
            return GetBytes(value);
        }

        public static string[] Hex(byte[] bytes)
        {
            return GetHex(bytes);
        }

        public static string Licence(string[] value)
        {
            return LicenceFormat(value);
        }

        public static string[] Hex(string value)
        {
            return GetHex(value);
        }

        private static long GetReflection(long value)
        {
            // Reverses the decimal text, so 13 becomes 31. A negative value leaves '-' at the end
            // of the text, which long.Parse rejects.
            var reversed = value.ToString().Aggregate(string.Empty, (current, c) => c + current);
            return long.Parse(reversed);
        }

        private static long Sum(int[] value)
        {
            return value.Aggregate(0L, (current, i) => current + i);
        }

        private static int[] Potencies(long value)
        {
            // Takes the largest power of two not above the value, then the largest not above each
            // remainder. For 13 that is 8, then 4 (rest 5), then 1 (rest 1), returned reversed as
            // [1,4,8]. Values of 2^31 or more throw OverflowException in the Int32 conversions.
            var potencies = new List<int>();
            var maxExponent = GetMaxExponent(value);
            var highest = Convert.ToInt32(Math.Pow(2, maxExponent));
            potencies.Add(highest);
            var rest = Convert.ToInt32(value - highest);
            for (var exponent = maxExponent; exponent >= 1; exponent--)
            {
                if (rest <= 0) break;
                var potency = Convert.ToInt32(Math.Pow(2, GetMaxExponent(rest)));
                potencies.Add(potency);
                rest -= potency;
            }
            return GetIntArray(potencies);
        }

        private static int[] GetIntArray(List<int> list)
        {
            var array = new int[list.Count];
            for (var i = 0; i < list.Count; i++)
            {
                array[list.Count - 1 - i] = list[i];
            }
            return array;
        }

        private static int GetMaxExponent(long value)
        {
            // The floor of log2 is read from the leading digits of the logarithm's text, so
            // log2(13)=3.70… gives 3. For zero the text is "-Infinity", no digits are collected,
            // and short.Parse throws.
            var log = Math.Log(value, 2).ToString(CultureInfo.InvariantCulture);
            var integral = log.TakeWhile(char.IsNumber).Aggregate(string.Empty, (current, c) => current + c);
            return short.Parse(integral);
        }

        private static byte[] GetBytes(string[] value)
        {
            var bytes = new byte[16];
            for (var i = 0; i < 16; i++)
            {
                bytes[i] = GetByte(value[i]);
            }
            return bytes;
        }

        private static string[] GetHex(string value)
        {
            var hex = new string[16];
            // Group b of a licence starts at offset 5*b, with its dash at 5*b+4. Each group yields
            // two pairs; for example, group 1 gives characters 5–6 and 7–8.
            for (var block = 0; block < 8; block++)
            {
                hex[2 * block] = value.Substring(5 * block, 2);
                hex[2 * block + 1] = value.Substring(5 * block + 2, 2);
            }
            return hex;
        }

        private static string[] GetHex(byte[] bytes)
        {
            var hex = new string[16];
            for (var i = 0; i < 16; i++)
            {
                hex[i] = GetHex(bytes[i]);
            }
            return hex;
        }

        private static string LicenceFormat(string[] hex)
        {
            var licence = string.Empty;
            for (var block = 0; block < 8; block++)
            {
                licence = licence + hex[2 * block] + hex[2 * block + 1] + "-";
            }
            // Drops the trailing dash, so 8 groups of 4 plus 7 dashes make 39 characters.
            return licence.Substring(0, licence.Length - 1);
        }

        private static byte GetByte(string hex)
        {
            // Lowercase letters and any other characters count as 0.
            var high = CharToByte(hex[0].ToString());
            var low = CharToByte(hex[1].ToString());
            return Convert.ToByte(low + 16 * high);
        }

        private static string GetHex(byte b)
        {
            // For example, 171 splits into low 11 and high 10, written "AB".
            var low = b % 16;
            var high = (b - low) / 16 % 16;
            return CharToHex(Convert.ToByte(high)) + CharToHex(Convert.ToByte(low));
        }

        private static int CharToByte(string chex)
        {
            var index = chex.Length == 1 ? HexDigits.IndexOf(chex[0]) : -1;
            return index < 0 ? 0 : index;
        }

        private static string CharToHex(byte cb)
        {
            return cb < 16 ? HexDigits[cb].ToString() : "0";
        }

        private static byte[] GetDigitsToBytes(long value)
        {
            // Cuts the decimal text into five two-digit chunks from the left. A single last digit
            // stands alone, and chunks past the end hold 100, a value no two digits produce. For
            // example, 1205 gives [12,5,100,100,100]. Only the first ten digits are packed.
            var bytes = new byte[5];
            for (var i = 0; i < 5; i++)
            {
                bytes[i] = Convert.ToByte(Convert.ToInt16(Get2Digits(2 * i, value)));
            }
            return bytes;
        }

        private static string Get2Digits(int j, long value)
        {
            var digits = value.ToString();
            if (digits.Length > j + 1) return digits.Substring(j, 2);
            if (digits.Length == j + 1) return digits.Substring(j, 1);
            return "100";
        }

        private static long GetBytesToDigits(byte[] bytes)
        {
            // Pads bytes below 10 with a zero and turns 100 into nothing, so [12,5,100,100,100]
            // gives "1205". Convert.ToInt32 throws OverflowException when the text exceeds the
            // Int32 range.
            var digits = string.Empty;
            foreach (var b in bytes)
            {
                digits += Get2Digits(b);
            }
            return Convert.ToInt32(digits);
        }

        private static string Get2Digits(byte i)
        {
            if (i < 10) return "0" + Convert.ToInt16(i);
            if (i != 100) return Convert.ToInt16(i).ToString();
            return "";
        }
    }
}
