/*
 * Formats counts compactly with at most three significant digits, cutting off the lower digits
 * rather than rounding, and adds a K, M or B suffix from a thousand upward.
 */
using System;
using UnityEngine;

namespace Util
{
    public static class NumberUtil
    {
        public const string ADD_COMMAS = "N0";

        /// <summary>
        /// In .NET custom formats, each comma placed right before the decimal point divides the
        /// value by 1,000.
        /// </summary>
        private const string THOUSAND = "{0:#,.##}K";
        private const string MILLION = "{0:#,,.##}M";
        private const string BILLION = "{0:#,,,.##}B";

        public static string FormatNumber(int number)
        {
            return FormatNumber((long)number);
        }

        public static string FormatNumber(long number)
        {

            // we want at most 3 sig digits: 123T, 89.4M, 21.4K, 671.
            long numberOfDigits = number > 0 ? (long)Math.Log10(number) + 1 : 1;

            // Example: 21,437 has 5 digits, so scale is 100 and number becomes 21,400, which the K
            // pattern prints as "21.4K".
            long scale = (long)Math.Pow(10, Math.Max(0, numberOfDigits - 3));
            //This is to limit the number of digits, even if it's not formatted.
            number = number / scale * scale;

            if (number >= (long)(1000000000))
            {

                return String.Format(BILLION, number);
            }

            if (number >= 1000000)
            {
                return String.Format(MILLION, number);
            }

            if (number >= 1000)
            {
                return String.Format(THOUSAND, number);
            }

            return number.ToString(ADD_COMMAS);
        }

	}
}
