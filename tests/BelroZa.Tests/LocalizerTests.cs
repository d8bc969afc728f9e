using System;
using System.Resources;
using Dravenex.Windows;

namespace BelroZa.Tests
{
    /// <summary>
    /// The built-in texts that Localizer falls back to. They are read straight from the
    /// assembly: a ResourceManager reads its attributes too, and ThemeInfo is a WPF type.
    /// </summary>
    public class LocalizerTests
    {
        private static readonly ResourceSet BuiltInTexts = new ResourceSet(
            typeof(GenericItemData<int>).Assembly.GetManifestResourceStream("Dravenex.Windows.Properties.Resources.resources"));

        [Fact]
        public void EveryTextTheCodeAsksForHasABuiltInValue()
        {
            string[] keys =
            {
                "COLPIC_Other", "COLPIC_Transparent", "CVE_WarningApprovalMsg", "FONT_FloatValidationFail",
                "NTB_Measurement_Centimeter", "NTB_Measurement_Degree", "NTB_Measurement_Inch", "NTB_Measurement_Meter",
                "NTB_Measurement_Millimeter", "NTB_Measurement_Millisecond", "NTB_Measurement_Minute",
                "NTB_Measurement_Percent", "NTB_Measurement_Pica", "NTB_Measurement_Point", "NTB_Measurement_Radian",
                "NTB_Measurement_Second", "NTB_NumberNotValidSpecified", "NTB_NumberOutOfRange",
            };
            foreach (string key in keys)
            {
                Assert.False(string.IsNullOrEmpty(BuiltInTexts.GetString(key)), key);
            }
        }

        [Fact]
        public void RangeMessageShowsMinimumMaximumAndUnit()
        {
            // NumberTextBox formats the text with {0} minimum, {1} maximum and {2} unit.
            string message = String.Format(BuiltInTexts.GetString("NTB_NumberOutOfRange"), "2", "8", "cm");

            Assert.True(message.IndexOf("2") >= 0 && message.IndexOf("2") < message.IndexOf("8"), message);
            Assert.Contains("8 cm", message);
        }
    }
}
