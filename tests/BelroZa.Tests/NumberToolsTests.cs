/*
 * Exercises the double, int and BigNumber number tools and the unit conversion with fixed values.
 * These include a culture with comma decimals, text that the parsers must reject, and numbers
 * beyond the range of long.
 */
using System;
using System.Globalization;
using Dravenex.Numbers;

namespace BelroZa.Tests
{
    public class NumberToolsTests
    {
        // Comma for decimals and dot for groups, as in many European cultures.
        private static readonly NumberFormatInfo CommaDecimals =
            new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        [Fact]
        public void DoubleToolsParseWithTheGivenStylesAndProviderAndRejectBadText()
        {
            DoubleNumberTools tools = new DoubleNumberTools();

            // NumberStyles.Number accepts the group separator, so with dot groups and comma
            // decimals the text reads as 1234.5.
            Assert.Equal(1234.5, tools.Parse("1.234,5", NumberStyles.Number, CommaDecimals));
            // NumberStyles.None allows no sign, so even -1 is rejected.
            Assert.Throws<FormatException>(() => tools.Parse("-1", NumberStyles.None, CultureInfo.InvariantCulture));
            // A descriptor that sets no styles still takes a sign and a decimal point.
            Assert.Equal(-1.5, tools.Parse("-1.5", new NumericValueDescriptor<double>().NumberStyles, CultureInfo.InvariantCulture));
            Assert.Throws<FormatException>(() => tools.Parse("12a", NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void DoubleToolsComputeCompareAndFormat()
        {
            DoubleNumberTools tools = new DoubleNumberTools();

            Assert.Equal(3.75, tools.Add(2.5, 1.25));
            Assert.Equal(1.25, tools.Substract(2.5, 1.25));
            Assert.True(tools.Compare(1.0, 2.0) < 0);
            Assert.Equal(0, tools.Compare(2.0, 2.0));
            // N1 adds group separators and one decimal, written with this culture's dot and comma.
            Assert.Equal("1.234,5", tools.ToString(1234.5, "N1", CommaDecimals));
            Assert.Equal(2.5, tools.ToDouble(tools.FromDouble(2.5)));
        }

        [Fact]
        public void Int32ToolsParseComputeRoundAndFormat()
        {
            Int32NumberTools tools = new Int32NumberTools();

            Assert.Equal(-12, tools.Parse("(12)", NumberStyles.AllowParentheses, CultureInfo.InvariantCulture));
            Assert.Throws<FormatException>(() => tools.Parse("1.5", NumberStyles.Integer, CultureInfo.InvariantCulture));
            Assert.Equal(7, tools.Add(4, 3));
            Assert.Equal(1, tools.Substract(4, 3));
            Assert.True(tools.Compare(4, 3) > 0);
            // 2.6 rounds up to 3 and -2.6 down to -3: to the nearest integer, not toward zero.
            Assert.Equal(3, tools.FromDouble(2.6));
            Assert.Equal(-3, tools.FromDouble(-2.6));
            Assert.Equal(42.0, tools.ToDouble(42));
            Assert.Equal("00042", tools.ToString(42, "D5", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void BigNumbersWorkPastTheRangeOfLong()
        {
            BigNumberTools tools = new BigNumberTools();

            BigNumber big = tools.Parse("99999999999999999999", NumberStyles.Integer, CultureInfo.InvariantCulture);
            BigNumber sum = tools.Add(big, new BigNumber { Text = "1" });

            Assert.Equal("100000000000000000000", sum.Text);
            // Parse builds its result with no first operand to copy from, so big is Decimal, and
            // Add copies big's Base.
            Assert.Equal(NumberBase.Decimal, sum.Base);
            Assert.Equal("99999999999999999999", tools.Substract(sum, new BigNumber { Text = "1" }).Text);
            Assert.True(tools.Compare(big, sum) < 0);
            // Values are compared, not text: minus 10^20 is the smaller, although its text is
            // longer.
            Assert.True(big.CompareTo(new BigNumber { Text = "-100000000000000000000" }) > 0);
            // 10^20 is exact as a double, since 5^20 fits in its 53-bit mantissa, so the
            // conversion compares equal.
            Assert.Equal(1e20, tools.ToDouble(sum));
            Assert.Equal("100000000000000000000", tools.FromDouble(1e20).Text);
            Assert.Equal("100.000.000.000.000.000.000", tools.ToString(sum, "N0", CommaDecimals));
        }

        [Fact]
        public void BigNumberParseWritesTheNumberPlainlyAndRejectsBadText()
        {
            BigNumberTools tools = new BigNumberTools();

            // Number styles allow the surrounding spaces, the sign, and the dot as the group
            // separator here. The result's Text is written plainly in the invariant culture,
            // without the separator.
            Assert.Equal("-1234", tools.Parse(" -1.234 ", NumberStyles.Number, CommaDecimals).Text);
            Assert.Throws<FormatException>(() => tools.Parse("12x", NumberStyles.Integer, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void NullBigNumberCountsAsZeroAndFormatsEmpty()
        {
            BigNumberTools tools = new BigNumberTools();

            Assert.Equal(string.Empty, tools.ToString(null, null, null));
            // A null operand counts as zero: 0 + 5 = 5.
            Assert.Equal("5", tools.Add(null, new BigNumber { Text = "5" }).Text);
            Assert.Equal(0, tools.Compare(null, new BigNumber()));
        }

        [Fact]
        public void CustomBigNumberKeepsItsTextAndThroughAddItsBaseAndSequence()
        {
            BigNumberTools tools = new BigNumberTools();
            BigNumber code = new BigNumber { Base = NumberBase.Custom, Sequence = "01", Text = "0011" };

            // A Custom number ignores the N0 format and gives its text as typed.
            Assert.Equal("0011", tools.ToString(code, "N0", CultureInfo.InvariantCulture));
            // Its value is the decimal 11 that 0011 spells, whatever Sequence holds.
            Assert.Equal(0, tools.Compare(code, new BigNumber { Text = "11" }));

            BigNumber next = tools.Add(code, new BigNumber { Text = "99" });
            // 11 + 99 = 110, written plainly, and Base and Sequence come from code, the first
            // operand.
            Assert.Equal("110", next.Text);
            Assert.Equal(NumberBase.Custom, next.Base);
            Assert.Equal("01", next.Sequence);
        }

        [Fact]
        public void NumberConversionConvertsBetweenTheUnitsOfEachMeasure()
        {
            // 1 inch is 25.4 mm and 1 cm is 10 mm, so 25.4 / 10 = 2.54. Values are compared to 12
            // decimal places to allow for rounding in the divisions.
            Assert.Equal(2.54, NumberConversion.Convert(1.0, NumberMeasure.Length, LengthUnit.Inch, LengthUnit.Centimeter), 12);
            Assert.Equal(0.5, NumberConversion.Convert(500.0, NumberMeasure.Length, LengthUnit.Millimeter, LengthUnit.Meter), 12);
            Assert.Equal(1.5, NumberConversion.Convert(90000.0, NumberMeasure.Time, TimeUnit.Millisecond, TimeUnit.Minute), 12);
            Assert.Equal(120.0, NumberConversion.Convert(2.0, NumberMeasure.Time, TimeUnit.Minute, TimeUnit.Second), 12);
            // 180 degrees divided by the 180/π degrees in a radian gives π.
            Assert.Equal(Math.PI, NumberConversion.Convert(180.0, NumberMeasure.Angle, AngleUnit.Degree, AngleUnit.Radian), 12);
            Assert.Equal(24.0, NumberConversion.Convert(2.0, NumberMeasure.FontSize, FontSizeUnit.Pica, FontSizeUnit.Point), 12);
            // A millimetre is 72/25.4 points, so 72 points are 25.4 mm.
            Assert.Equal(25.4, NumberConversion.Convert(72.0, NumberMeasure.FontSize, FontSizeUnit.Point, FontSizeUnit.Millimeter), 12);
        }

        [Fact]
        public void NumberConversionLeavesUnitlessMeasuresUnchanged()
        {
            // None and Percentage have no unit enum, so the null units are never read and both
            // unit sizes are 1.
            Assert.Equal(42.5, NumberConversion.Convert(42.5, NumberMeasure.None, null, null));
            Assert.Equal(42.5, NumberConversion.Convert(42.5, NumberMeasure.Percentage, null, null));
        }
    }
}
