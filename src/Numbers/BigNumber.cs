using System;
using System.Globalization;
using System.Numerics;

namespace Dravenex.Numbers
{
    /// <summary>
    /// Integer of any size, held as its text: the digits with an optional leading '-'. Sequence
    /// lists the characters the text may hold. A Custom number keeps its text as typed (leading
    /// zeros, say), while its value is still the decimal integer that the text spells.
    /// </summary>
    public class BigNumber : IComparable<BigNumber>, IFormattable
    {
        public BigNumber()
        {
            Text = "0";
            Sequence = "0123456789";
        }

        public string Text { get; set; }
        public NumberBase Base { get; set; }
        public string Sequence { get; set; }

        /// <summary>
        /// A null number counts as zero.
        /// </summary>
        internal static BigInteger ValueOf(BigNumber number)
        {
            return number == null ? BigInteger.Zero : BigInteger.Parse(number.Text, CultureInfo.InvariantCulture);
        }

        public int CompareTo(BigNumber other)
        {
            return ValueOf(this).CompareTo(ValueOf(other));
        }

        /// <summary>
        /// A Custom number formats as its text, as typed; any other formats its value.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            return Base == NumberBase.Custom ? Text : ValueOf(this).ToString(format, provider);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
