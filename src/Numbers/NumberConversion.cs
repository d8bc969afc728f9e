using System;

namespace Dravenex.Numbers
{
    public static class NumberConversion
    {
        // Size of each unit in the measure's smallest or base unit, in the order of its enum.
        private static readonly double[] MillimetersPerLengthUnit = { 1.0, 25.4, 10.0, 1000.0 };
        private static readonly double[] MillisecondsPerTimeUnit = { 1.0, 1000.0, 60000.0 };
        private static readonly double[] DegreesPerAngleUnit = { 1.0, 180.0 / Math.PI };
        private static readonly double[] PointsPerFontSizeUnit = { 72.0 / 25.4, 12.0, 1.0 };

        /// <summary>
        /// Converts between two units of the measure. None and Percentage have no units and give
        /// the value back unchanged.
        /// </summary>
        public static double Convert(double value, NumberMeasure measure, object fromUnit, object toUnit)
        {
            return value * UnitSize(measure, fromUnit) / UnitSize(measure, toUnit);
        }

        private static double UnitSize(NumberMeasure measure, object unit)
        {
            switch (measure)
            {
                case NumberMeasure.Length:
                    return MillimetersPerLengthUnit[(int)(LengthUnit)unit];
                case NumberMeasure.Time:
                    return MillisecondsPerTimeUnit[(int)(TimeUnit)unit];
                case NumberMeasure.Angle:
                    return DegreesPerAngleUnit[(int)(AngleUnit)unit];
                case NumberMeasure.FontSize:
                    return PointsPerFontSizeUnit[(int)(FontSizeUnit)unit];
                default:
                    return 1.0;
            }
        }
    }
}
