/*
 * Checks integer lists and licence strings. Each public check returns true when the input passes
 * and throws an Exception with a short message when it fails, so callers see failures as
 * exceptions rather than as false.
 */
using System;
using System.Globalization;
using System.Linq;

namespace LicenceTool.Helper
{
    public class Validations
    {
        public static bool Is2Potency(int[] intList)
        {
            return Check2Potency(intList);
        }

        public static bool HasUniqueElements(int[] intList)
        {
            return CheckUniqueness(intList);
        }

        public static bool HasNonPosElements(int[] intList)
        {
            return CheckNonNegElements(intList);
        }

        public static bool CheckFormat(string licence)
        {
            return CheckLicenceFormat(licence);
        }

        private static bool Check2Potency(int[] intList)
        {
            short potency;
            // Math.Log(i, 2) parses as a short only when it prints as a whole number. For example,
            // 8 gives "3" and passes, while 6 gives "2.58…" and fails.
            if (intList.Any(i => !short.TryParse(Math.Log(i, 2).ToString(CultureInfo.InvariantCulture), out potency)))
            {
                throw new Exception("No 2nd potency!");
            }
            return true;
        }

        private static bool CheckUniqueness(int[] intList)
        {
            // Compares every pair of positions, so one repeated value anywhere fails the check; an
            // empty array passes.
            if (intList.Where((t1, i) => intList.Where((t, j) => i != j && t1 == t).Any()).Any())
            {
                throw new Exception("Exists duplex values!");
            }
            return true;
        }

        private static bool CheckNonNegElements(int[] intList)
        {
            if (intList.Any(x => x <= 0))
            {
                throw new Exception("Negativ or zero element!");
            }
            return true;
        }

        private static bool CheckLicenceFormat(string licence)
        {
            var message = "Invalid format!";
            if (licence.Length != 39) throw new Exception(message);
            for (var i = 0; i < 39; i++)
            {
                // Positions 4, 9, …, 34 must be '-' and every other position an uppercase hex
                // digit, which matches eight groups of four.
                if ((i + 1) % 5 == 0 && licence[i] != "-"[0]) throw new Exception(message);
                if ((i + 1) % 5 != 0 && !IsHex(licence[i])) throw new Exception(message);
            }
            return true;
        }

        private static bool IsHex(char c)
        {
            string[] hexs = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F" };
            return hexs.Any(x => x[0] == c);
        }
    }
}
