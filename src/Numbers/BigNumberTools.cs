using System;
using System.Globalization;
using System.Numerics;

namespace Dravenex.Numbers
{
    /// <summary>
    /// Computes through BigInteger. A null BigNumber counts as zero and formats as an empty
    /// string.
    /// </summary>
    public class BigNumberTools : INumberTools<BigNumber>
    {
        public BigNumber Add(BigNumber a, BigNumber b)
        {
            return Result(a, BigNumber.ValueOf(a) + BigNumber.ValueOf(b));
        }

        public BigNumber Substract(BigNumber a, BigNumber b)
        {
            return Result(a, BigNumber.ValueOf(a) - BigNumber.ValueOf(b));
        }

        public int Compare(BigNumber a, BigNumber b)
        {
            return BigNumber.ValueOf(a).CompareTo(BigNumber.ValueOf(b));
        }

        public double ToDouble(BigNumber value)
        {
            return (double)BigNumber.ValueOf(value);
        }

        public BigNumber FromDouble(double value)
        {
            return Result(null, new BigInteger(Math.Round(value)));
        }

        public BigNumber Parse(string text, NumberStyles styles, IFormatProvider provider)
        {
            return Result(null, BigInteger.Parse(text, styles, provider));
        }

        public string ToString(BigNumber value, string format, IFormatProvider provider)
        {
            return value == null ? string.Empty : value.ToString(format, provider);
        }

        /// <summary>
        /// The value written plainly, with the Base and Sequence of the first operand; without
        /// one, a Decimal number.
        /// </summary>
        private static BigNumber Result(BigNumber first, BigInteger value)
        {
            BigNumber result = new BigNumber();
            result.Text = value.ToString(CultureInfo.InvariantCulture);
            if (first != null)
            {
                result.Base = first.Base;
                result.Sequence = first.Sequence;
            }
            return result;
        }
    }
}
