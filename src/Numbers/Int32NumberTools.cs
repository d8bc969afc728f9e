/*
 * Implements INumberTools<int> through int arithmetic, parsing and formatting. Only FromDouble has
 * to round.
 */
using System;
using System.Globalization;

namespace Dravenex.Numbers
{
    public class Int32NumberTools : INumberTools<int>
    {
        public int Add(int a, int b)
        {
            return a + b;
        }

        public int Substract(int a, int b)
        {
            return a - b;
        }

        public int Compare(int a, int b)
        {
            return a.CompareTo(b);
        }

        public double ToDouble(int value)
        {
            // Exact for every int, since a double holds integers up to 2^53.
            return value;
        }

        /// <summary>
        /// Rounds to the nearest integer, a half to the even one; out of the Int32 range throws.
        /// </summary>
        public int FromDouble(double value)
        {
            // For example, 2.5 gives 2, 3.5 gives 4 and 2.6 gives 3.
            return Convert.ToInt32(value);
        }

        public int Parse(string text, NumberStyles styles, IFormatProvider provider)
        {
            // The styles decide which forms are accepted: with AllowParentheses, (12) reads as
            // -12.
            return int.Parse(text, styles, provider);
        }

        public string ToString(int value, string format, IFormatProvider provider)
        {
            return value.ToString(format, provider);
        }
    }
}
