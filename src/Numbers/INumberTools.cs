using System;
using System.Globalization;

namespace Dravenex.Numbers
{
    /// <summary>
    /// Arithmetic, comparison, conversion and text handling for one number type, so that a
    /// NumberTextBox works the same way over each type it stores.
    /// </summary>
    public interface INumberTools<T>
    {
        T Add(T a, T b);
        T Substract(T a, T b);
        int Compare(T a, T b);
        double ToDouble(T value);
        T FromDouble(double value);
        /// <summary>
        /// Throws when the text is not a number under the given styles and provider.
        /// </summary>
        T Parse(string text, NumberStyles styles, IFormatProvider provider);
        /// <summary>
        /// A null format or provider means the type's default.
        /// </summary>
        string ToString(T value, string format, IFormatProvider provider);
    }
}
