using System;
using System.Globalization;

namespace Dravenex.Numbers
{
    /// <summary>
    /// Range, step, units and text format of the value a NumberTextBox edits. Storage value
    /// times FactorStorage, converted from UnitStorage to UnitDisplay and divided by
    /// FactorDisplay, is what the box shows.
    /// </summary>
    public class NumericValueDescriptor<TValue>
    {
        public NumericValueDescriptor()
        {
            FactorStorage = 1.0;
            FactorDisplay = 1.0;
            NumberStyles = NumberStyles.Float;
        }

        public TValue Minimum { get; set; }
        public TValue Maximum { get; set; }
        public TValue StepSmall { get; set; }
        public double StepSmallDisplay { get; set; }
        public double FactorStorage { get; set; }
        public double FactorDisplay { get; set; }
        public string Format { get; set; }
        public IFormatProvider FormatProvider { get; set; }
        public NumberStyles NumberStyles { get; set; }
        public NumberMeasure Measure { get; set; }
        public object UnitStorage { get; set; }
        public object UnitDisplay { get; set; }
    }
}
