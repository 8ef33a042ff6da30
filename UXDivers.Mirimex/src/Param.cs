/*
 * Bindable element holding one named argument of an expression, set in XAML as content through
 * Value. Value starts as the shared unset marker. GetFinalValue maps that marker to null when no
 * Type is given, and otherwise converts the raw value, or an empty string when unset, to Type
 * through the supplied converter. Each construction runs the license check for the expressions
 * feature.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex
{
	[ContentProperty(nameof(Value))]
	public class Param : Element
	{
		public object Value
		{
			get => GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		public Type Type { get; set; }

		public string Name { get; set; }

		internal object LastErroneousBindingContext { get; set; }
		internal bool IsInitialized { get; set; }

		internal int ShortParamPosition { get; set; } = Int32.MaxValue;

		public static readonly BindableProperty ValueProperty =
			BindableProperty.Create(
				nameof(Value),
				typeof(object),
				typeof(Param),
				ExpressionBase.UnsetValue);

		public Param()
		{
			LicenseVerifier.VerifyFeature(LicenseFeatures.Expressions);
		}

		internal object GetFinalValue(XamlValueConverterProvider converter)
		{
			if (Type == null)
			{
				return Value == ExpressionBase.UnsetValue ? null : Value;
			}

			var unset = Value == ExpressionBase.UnsetValue;
			return converter.Convert(unset ? "" : Value, Type);
		}
	}
}
