/*
 * Binding validation rule that accepts an empty string or text that parses as a Single in the
 * binding's culture. Any other input gets a localized failure message.
 */
using System.Globalization;
using System.Windows.Controls;
using System;
using Dravenex.Windows.Data;

namespace Dravenex.Windows.Controls
{
    public class FloatValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null or non-string value throws here and is reported as invalid.
            try
            {
                if (((string)value).Length > 0)
                    Single.Parse((String)value, cultureInfo);
            }
            catch (Exception)
            {
                return new ValidationResult(false, Localizer.GetString("FONT_FloatValidationFail"));
            }
            return new ValidationResult(true, null);
        }
    }
}
