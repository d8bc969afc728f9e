/*
 * A numeric text box that is generic over the value type and over a tools object that parses,
 * formats, adds, subtracts and compares values. The Value dependency property and Text are kept in
 * step in both directions. OnValueChanged formats Value into Text, and OnTextChanged parses Text
 * back into Value; the flags _bSettingText and _bSettingValue stop each side from re-triggering
 * the other. A NumericValueDescriptor supplies bounds, step sizes, format and number styles. When
 * its Measure is set, it also supplies factors and units that convert between the stored value and
 * the displayed double. Text that is out of range or cannot be parsed marks the Value binding
 * invalid instead of changing Value.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Dravenex.Windows.Data;
using System.Globalization;
using System.Data;
using Dravenex.Numbers;

namespace Dravenex.Windows.Controls
{
	[TemplatePart(Name = "PART_Decrement", Type = typeof(RepeatButton))]
	[TemplatePart(Name = "PART_Increment", Type = typeof(RepeatButton))]
	public class NumberTextBox<TValue, TTools> : NumberTextBoxBase
		where TValue : IComparable<TValue>, IFormattable, new()
		where TTools : INumberTools<TValue>
	{
		#region Public properties

		/// <summary>
		/// Binds two-way by default and pushes to the source only on LostFocus. Every value written
		/// here first passes through CoerceValue, which clamps it to the descriptor's range.
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value",
			typeof(TValue),
			typeof(NumberTextBox<TValue, TTools>),
			new FrameworkPropertyMetadata(
				default(TValue),
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				OnValueChanged,
				CoerceValue, false,
				UpdateSourceTrigger.LostFocus));

		/// <summary>
		/// Changing the descriptor re-coerces Value against the new bounds and reformats Text with
		/// the new format and units.
		/// </summary>
		public static readonly DependencyProperty ValueDescriptorProperty =
			DependencyProperty.Register("ValueDescriptor",
			typeof(NumericValueDescriptor<TValue>),
			typeof(NumberTextBox<TValue, TTools>),
			new FrameworkPropertyMetadata(
				null,
				OnValueDescriptorChanged));

		public TValue Value
		{
			set
			{
				SetValue(ValueProperty, value);
			}

			get
			{
				return (TValue)GetValue(ValueProperty);
			}
		}

		public NumericValueDescriptor<TValue> ValueDescriptor
		{
			set
			{
				SetValue(ValueDescriptorProperty, value);
			}

			get
			{
				return (NumericValueDescriptor<TValue>)GetValue(ValueDescriptorProperty);
			}
		}
		#endregion

		#region Constructors/overrides

		/// <summary>
		/// The tools instance passed here performs all arithmetic, parsing and comparison on
		/// TValue. PreviewKeyDown is used so that Up and Down reach the stepping logic.
		/// </summary>
		public NumberTextBox(INumberTools<TValue> numTools)
		{
			_numTools = numTools;
			this.PreviewKeyDown += new KeyEventHandler(NumberTextBox_PreviewKeyDown);
		}

		/// <summary>
		/// Up and Down step the value and are marked handled. Every other key is left to normal
		/// TextBox processing.
		/// </summary>
		void NumberTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.IsDown)
			{
				switch (e.Key)
				{
					case Key.Up:
						this.Increment();
						e.Handled = true;
						break;
					case Key.Right:
						// go next; don't process as CTRL+Right
						break;
					case Key.Down:
						this.Decrement();
						e.Handled = true;
						break;
				}
			}
		}

		/// <summary>
		/// With a Measure, the step is applied in display units: Value is converted to a display
		/// double, StepSmallDisplay is added, and the sum is converted back. Without a Measure,
		/// StepSmall is added in the storage type. Example: with Value 9, StepSmall 2 and Maximum
		/// 10, the sum 11 is clamped to 10 and bValid is false. The binding source is then pushed
		/// at once.
		/// </summary>
		public virtual void Increment()
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			if (numDesc != null)
			{
				bool bValid = false;
				TValue newVal = default(TValue);
				if (numDesc.Measure != NumberMeasure.None)
				{
					double dblVal = GetDisplayValueFromStorage(Value);
					newVal = GetStorageValueFromDisplay(dblVal + numDesc.StepSmallDisplay);
				}
				else
				{
					newVal = _numTools.Add(Value, numDesc.StepSmall);
				}

				Value = ValidateValue(newVal, out bValid);
				// When the step was clamped, any existing invalid mark is left in place.
				if (bValid) ClearValueInvalid();
				
				ForceUpdateValueBindingSource();
			}
		}

		/// <summary>
		/// Mirrors Increment, subtracting the step. A result below Minimum is clamped to Minimum.
		/// </summary>
		public virtual void Decrement()
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			if (numDesc != null)
			{
				bool bValid = false;
				TValue newVal = default(TValue);
				if (numDesc.Measure != NumberMeasure.None)
				{
					double dblVal = GetDisplayValueFromStorage(Value);
					newVal = GetStorageValueFromDisplay(dblVal - numDesc.StepSmallDisplay);
				}
				else
				{
					newVal = _numTools.Substract(Value, numDesc.StepSmall);
				}

				Value = ValidateValue(newVal, out bValid);
				if (bValid) ClearValueInvalid();

				ForceUpdateValueBindingSource();
			}
		}

		#endregion

		#region static members

		/// <summary>
		/// Formats and parses display values, which are always doubles, independently of TValue.
		/// </summary>
		protected static DoubleNumberTools _doubleTools = new DoubleNumberTools();

		/// <summary>
		/// Skipped while TextBoxToValue is storing a parsed value, so the text the user is typing
		/// is not reformatted mid-edit.
		/// </summary>
		static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			NumberTextBox<TValue, TTools> ntb = sender as NumberTextBox<TValue, TTools>;
			if (ntb != null && !ntb._bSettingValue)
			{
				ntb.ValueToTextBox();
			}
		}

		/// <summary>
		/// Returns the value clamped to [Minimum, Maximum]. Null or a value of another type becomes
		/// default(TValue). The validity flag is discarded here.
		/// </summary>
		static object CoerceValue(DependencyObject d, object value)
		{
			NumberTextBox<TValue,TTools> ntb = (NumberTextBox<TValue,TTools>) d;
			bool bValid = false;

			return ntb.ValidateValue(value, out bValid);
		}

		/// <summary>
		/// Coercion must run before formatting so that Text shows the value already clamped to the
		/// new range.
		/// </summary>
		static void OnValueDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			NumberTextBox<TValue, TTools> ntb = (NumberTextBox<TValue, TTools>)d;

			ntb.CoerceValue(NumberTextBox<TValue, TTools>.ValueProperty);
			ntb.ValueToTextBox();
		}
		#endregion

		#region Instance members

		protected INumberTools<TValue> _numTools;
		protected RepeatButton _btnIncrement;
		protected RepeatButton _btnDecrement;

		/// <summary>
		/// Handlers are removed from the previous template's buttons before the new parts are
		/// fetched, so a re-applied template leaves no old buttons stepping the value. A missing
		/// part is simply left null.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (_btnIncrement != null)
			{
				_btnIncrement.Click -= new RoutedEventHandler(BtnIncrement_Click);
			}
			if (_btnDecrement != null)
			{
				_btnDecrement.Click -= new RoutedEventHandler(BtnDecrement_Click);
			}

			_btnIncrement = this.GetTemplateChild("PART_Increment") as RepeatButton;
			_btnDecrement = this.GetTemplateChild("PART_Decrement") as RepeatButton;

			if (_btnIncrement != null)
			{
				_btnIncrement.Click += new RoutedEventHandler(BtnIncrement_Click);
			}
			if (_btnDecrement != null)
			{
				_btnDecrement.Click += new RoutedEventHandler(BtnDecrement_Click);
			}
		}

		void BtnIncrement_Click(object sender, RoutedEventArgs e)
		{
			Increment();
		}

		void BtnDecrement_Click(object sender, RoutedEventArgs e)
		{
			Decrement();
		}

		#endregion

		#region Value Get/Set

		protected bool _bSettingText;
		/// <summary>
		/// Text changes made by ValueToTextBox are skipped through _bSettingText; every other
		/// change is parsed into Value.
		/// </summary>
		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			if (!_bSettingText)
			{
				TextBoxToValue();
			}
		}
		protected bool _bSettingValue;

		/// <summary>
		/// Measures other than Percentage are shown as converted doubles formatted by the double
		/// tools. None and Percentage format the stored value directly with the descriptor's
		/// format, or with a null format when there is no descriptor. The invalid mark is cleared
		/// because Text now reflects a valid Value. The flag is reset in finally even when
		/// formatting throws.
		/// </summary>
		protected virtual void ValueToTextBox()
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			try
			{
				_bSettingText = true;
				if (numDesc != null && numDesc.Measure != NumberMeasure.None && numDesc.Measure != NumberMeasure.Percentage)
				{
					double dblVal = GetDisplayValueFromStorage(Value);
					this.Text = _doubleTools.ToString(dblVal, numDesc.Format, numDesc.FormatProvider);
				}
				else
				{
					this.Text = _numTools.ToString(this.Value, numDesc != null ? numDesc.Format : null, numDesc != null ? numDesc.FormatProvider : null);
				}

				ClearValueInvalid();
			}
			finally
			{
				_bSettingText = false;
			}
		}

		/// <summary>
		/// Uses the same formatting choice as ValueToTextBox but for any value, without touching
		/// Text. It returns an empty string if formatting throws. TextBoxToValue uses it to render
		/// the bounds in range messages.
		/// </summary>
		protected virtual string FormatValue(TValue value)
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			string strResult = string.Empty;

			try
			{
				if (numDesc != null && numDesc.Measure != NumberMeasure.None && numDesc.Measure != NumberMeasure.Percentage)
				{
					double dblVal = GetDisplayValueFromStorage(value);
					strResult = _doubleTools.ToString(dblVal, numDesc.Format, numDesc.FormatProvider);
				}
				else
				{
					strResult = _numTools.ToString(value, numDesc != null ? numDesc.Format : null, numDesc != null ? numDesc.FormatProvider : null);
				}
			}
			catch(Exception)
			{ }
			return strResult;
		}

		/// <summary>
		/// With any Measure, including Percentage, Text is parsed as a double in display units and
		/// converted to storage. Otherwise the tools parse it directly, using NumberStyles.Float
		/// when there is no descriptor. The result is then range-checked. A parse error, or a
		/// failed character check for BigNumber values, goes to the outer catch.
		/// </summary>
		protected virtual void TextBoxToValue()
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			try
			{
				_bSettingValue = true;

				TValue valueToSet;
				if (numDesc != null && numDesc.Measure != NumberMeasure.None)
				{
					// convert from display value to storage
					double dblVal = _doubleTools.Parse(this.Text, numDesc.NumberStyles, numDesc.FormatProvider);
					valueToSet = GetStorageValueFromDisplay(dblVal);
				}
				else
				{
					// convert to storage 
					valueToSet = _numTools.Parse(this.Text, numDesc != null ? numDesc.NumberStyles : NumberStyles.Float, numDesc != null ? numDesc.FormatProvider : null);
				}

				bool bValid = true;
				// When bValid is false, valueToSet holds the clamped bound, but it is never
				// stored.
				valueToSet = ValidateValue(valueToSet, out bValid);

				// validate big numbers SEQUENCE
				if ((object)valueToSet is BigNumber)
				{
					// For BigNumber values, the parsed number takes the Base and Sequence of the
					// current Value. Its digits must then come from that Sequence.
					BigNumber bigNum = (object)valueToSet as BigNumber;
					// A new BigNumber stands in when Value is null, so the copies below never
					// dereference null.
					BigNumber curBigNum = (object)Value as BigNumber ?? new BigNumber();
					// With a Custom base, if the raw text differs from the parsed number's string
					// form, the raw text is kept in a new BigNumber that uses the current
					// Sequence.
					if (curBigNum.Base == NumberBase.Custom && Text != valueToSet.ToString())
					{
						bigNum = new BigNumber()
						{
							Base = NumberBase.Custom,
							Sequence = curBigNum.Sequence,
							Text = Text
						};
						valueToSet = (TValue)(object)bigNum;
					}
					// just copy other properties to new big number
					bigNum.Base = curBigNum.Base;
					bigNum.Sequence = curBigNum.Sequence;

					// A '-' is skipped while no other character has been checked yet, and only
					// when the text is longer than one character. Example: in "--1" both minus
					// signs are skipped and only '1' is checked. For "-" alone, the '-' itself
					// must be in Sequence.
					int posMinus = 0;
					foreach (char ch in bigNum.Text)
					{
						if (posMinus == 0 && ch == '-' && bigNum.Text.Length > 1)
						{ }
						else
						{
							if (!bigNum.Sequence.Contains(ch.ToString()))
							{
								// This is caught below and reported with the generic not-valid
								// message.
								throw new DataException("Incorrect value was entered");
							}
							posMinus++;
						}
					}
				}

				if (bValid)
				{
					this.Value = valueToSet;
					ClearValueInvalid();
				}
				else
				{
					// The localized template is filled with the minimum, the maximum and the unit.
					// If either bound formats to an empty string, or formatting throws, the
					// unformatted template is shown instead.
					string strValidationMessage = Localizer.GetString("NTB_NumberOutOfRange");
					try
					{
						string strMin = FormatValue(numDesc.Minimum);
						string strMax = FormatValue(numDesc.Maximum);
						string strUnit = GetMeasureUnit();
						if (strMin.Length > 0 && strMax.Length > 0)
							strValidationMessage = String.Format(strValidationMessage, strMin, strMax, strUnit);
					}
					catch (Exception)
					{ }

					// Value is left unchanged, so the bound source keeps the last accepted value.
					MarkValueInvalid(strValidationMessage);
				}
			}
			catch (Exception)
			{
				MarkValueInvalid(Localizer.GetString("NTB_NumberNotValidSpecified"));
			}
			finally
			{
				_bSettingValue = false;
			}
		}

		/// <summary>
		/// Returns the localized label for the descriptor's display unit, or an empty string for a
		/// Measure with no label. The descriptor must not be null because it is dereferenced here.
		/// </summary>
		protected string GetMeasureUnit()
		{
			NumericValueDescriptor<TValue> desc = this.ValueDescriptor;
			string MeasureUnit = string.Empty;

			//length units
			if (desc.Measure == NumberMeasure.Length)
			{
				MeasureUnit = GetLengthMeasure(desc);
			}
			//time units
			else if (desc.Measure == NumberMeasure.Time)
			{
				MeasureUnit = GetTimeMeasure(desc);
			}
			//angle units
			else if (desc.Measure == NumberMeasure.Angle)
			{
				MeasureUnit = GetAngleMeasure(desc);
			}
			//font size unit
			else if (desc.Measure == NumberMeasure.FontSize)
			{
				MeasureUnit = GetFontSizeMeasure(desc);
			}
			//percent measure
			else if (desc.Measure == NumberMeasure.Percentage)
			{
				MeasureUnit = Localizer.GetString("NTB_Measurement_Percent");
			}

			return MeasureUnit;
		}

		/// <summary>
		/// Each of these unit helpers returns an empty string when UnitDisplay is not of that enum
		/// type or holds an unlisted value.
		/// </summary>
		private string GetFontSizeMeasure(NumericValueDescriptor<TValue> desc)
		{
			string MeasureUnit = string.Empty;
			//font size unit
			if (desc.UnitDisplay is FontSizeUnit)
			{
				switch ((FontSizeUnit)desc.UnitDisplay)
				{
					case FontSizeUnit.Millimeter:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Millimeter");
						break;
					case FontSizeUnit.Pica:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Pica");
						break;
					case FontSizeUnit.Point:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Point");
						break;
				}
			}
			return MeasureUnit;
		}

		private string GetAngleMeasure(NumericValueDescriptor<TValue> desc)
		{
			string MeasureUnit = string.Empty;
			//angle units
			if (desc.UnitDisplay is AngleUnit)
			{
				switch ((AngleUnit)desc.UnitDisplay)
				{
					case AngleUnit.Degree:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Degree");
						break;
					case AngleUnit.Radian:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Radian");
						break;
				}
			}
			return MeasureUnit;
		}

		private string GetTimeMeasure(NumericValueDescriptor<TValue> desc)
		{
			string MeasureUnit = string.Empty;
			//time units
			if (desc.UnitDisplay is TimeUnit)
			{
				switch ((TimeUnit)desc.UnitDisplay)
				{
					case TimeUnit.Millisecond:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Millisecond");
						break;
					case TimeUnit.Second:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Second");
						break;
					case TimeUnit.Minute:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Minute");
						break;
				}
			}
			return MeasureUnit;
		}

		private string GetLengthMeasure(NumericValueDescriptor<TValue> desc)
		{
			string MeasureUnit = string.Empty;
			//length units
			if (desc.UnitDisplay is LengthUnit)
			{
				switch ((LengthUnit)desc.UnitDisplay)
				{
					case LengthUnit.Millimeter:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Millimeter");
						break;
					case LengthUnit.Inch:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Inch");
						break;
					case LengthUnit.Centimeter:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Centimeter");
						break;
					case LengthUnit.Meter:
						MeasureUnit = Localizer.GetString("NTB_Measurement_Meter");
						break;
				}
			}
			return MeasureUnit;
		}

		/// <summary>
		/// The stored value is multiplied by FactorStorage, converted from the storage unit to the
		/// display unit, and then divided by FactorDisplay. Example: with FactorStorage 0.1, a
		/// stored 250 enters the unit conversion as 25. A descriptor is required.
		/// </summary>
		protected virtual double GetDisplayValueFromStorage(TValue valStor)
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			double dblResult = _numTools.ToDouble(valStor) * numDesc.FactorStorage;
			dblResult = NumberConversion.Convert(dblResult, numDesc.Measure, numDesc.UnitStorage, numDesc.UnitDisplay);
			dblResult = dblResult / numDesc.FactorDisplay;
			return dblResult;
		}

		/// <summary>
		/// Applies the exact reverse order of GetDisplayValueFromStorage, so a value should
		/// round-trip apart from the rounding done in FromDouble.
		/// </summary>
		protected virtual TValue GetStorageValueFromDisplay(double valDisp)
		{
			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			double dblResult = valDisp * numDesc.FactorDisplay;
			dblResult = NumberConversion.Convert(dblResult, numDesc.Measure, numDesc.UnitDisplay, numDesc.UnitStorage);
			dblResult = dblResult / numDesc.FactorStorage;

			return _numTools.FromDouble(dblResult);
		}

		/// <summary>
		/// Null or a non-TValue gives default(TValue) and bValid false. A value below Minimum
		/// returns Minimum, and one above Maximum returns Maximum, both with bValid false. Example:
		/// with a range of 0 to 100, 150 returns 100 and is invalid. Without a descriptor, every
		/// TValue is valid.
		/// </summary>
		protected virtual TValue ValidateValue(object oVal, out bool bValid)
		{
			bValid = true;
			if (oVal == null || !(oVal is TValue))
			{
				bValid = false;
				return default(TValue);
			}

			TValue val = (TValue)oVal;

			NumericValueDescriptor<TValue> numDesc = this.ValueDescriptor;
			if (numDesc != null)
			{
				if (_numTools.Compare(val, numDesc.Minimum) < 0)
				{
					bValid = false;
					return numDesc.Minimum;
				}
				else if (_numTools.Compare(val, numDesc.Maximum) > 0)
				{
					bValid = false;
					return numDesc.Maximum;
				}
			}

			return val;
		}

		protected void ForceUpdateValueBindingSource()
		{
			// force updating Value source, since it's bound with LostFocus event
			// on click, 
			BindingExpression beVal = GetBindingExpression(ValueProperty);
			if (beVal != null)
			{
				beVal.UpdateSource();
			}
		}

		/// <summary>
		/// Attaches a ValidationError under an ExceptionValidationRule to Value's binding so WPF
		/// shows the error state, and records the message in ValidationString. Any exception is
		/// swallowed, and ValidationString is then left unchanged.
		/// </summary>
		protected void MarkValueInvalid(string errorMessage)
		{
			try
			{
				BindingExpression beVal = GetBindingExpression(ValueProperty);
				ExceptionValidationRule evr = new ExceptionValidationRule();
				ValidationError error = new ValidationError(evr, beVal, errorMessage, null);
				Validation.MarkInvalid(beVal, error);
				ValidationString = errorMessage;
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Removes the error from Value's binding and empties ValidationString. Exceptions are
		/// swallowed in the same way.
		/// </summary>
		public void ClearValueInvalid()
		{
			try
			{
				BindingExpression beVal = GetBindingExpression(ValueProperty);
				Validation.ClearInvalid(beVal);
				ValidationString = String.Empty;
			}
			catch (Exception)
			{ }
		}
		#endregion
	}
	#region Simple concretizations

	/// <summary>
	/// Each concrete box overrides DefaultStyleKey in a static constructor so that the theme style
	/// keyed by its own type is applied. It also passes a matching tools instance to the base
	/// constructor.
	/// </summary>
	public class DoubleTextBox : NumberTextBox<double, INumberTools<double>>
	{
		static DoubleTextBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(DoubleTextBox),
				new FrameworkPropertyMetadata(typeof(DoubleTextBox)));
		}
		public DoubleTextBox()
			: base(new DoubleNumberTools())
		{ }
	}

	public class Int32TextBox : NumberTextBox<Int32, INumberTools<Int32>>
	{
		static Int32TextBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(Int32TextBox),
				new FrameworkPropertyMetadata(typeof(Int32TextBox)));
		}
		public Int32TextBox()
			: base(new Int32NumberTools())
		{ }
	}

	public class BigNumberTextBox : NumberTextBox<BigNumber, INumberTools<BigNumber>>
	{
		static BigNumberTextBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(BigNumberTextBox),
				new FrameworkPropertyMetadata(typeof(BigNumberTextBox)));
		}
		public BigNumberTextBox()
			: base(new BigNumberTools())
		{ }
	}
	#endregion
}
