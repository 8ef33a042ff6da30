using System.ComponentModel;
using System.Globalization;

namespace UXDivers.Mirimex;

/// <summary>
/// Markup that gives Then while Condition is true and Else otherwise, converted to ResultType. It
/// returns a binding to its own result, so the target follows the condition, which binds against
/// the target's binding context.
/// </summary>
public class IfExtension : BindableObject, IMarkupExtension<Binding>
{
    public static readonly BindableProperty ConditionProperty = BindableProperty.Create(nameof(Condition), typeof(bool), typeof(IfExtension), false,
        propertyChanged: (b, o, n) => ((IfExtension)b).OnPropertyChanged(nameof(Result)));

    public static readonly BindableProperty ThenProperty = BindableProperty.Create(nameof(Then), typeof(object), typeof(IfExtension), null,
        propertyChanged: (b, o, n) => ((IfExtension)b).OnPropertyChanged(nameof(Result)));

    public static readonly BindableProperty ElseProperty = BindableProperty.Create(nameof(Else), typeof(object), typeof(IfExtension), null,
        propertyChanged: (b, o, n) => ((IfExtension)b).OnPropertyChanged(nameof(Result)));

    public bool Condition { get => (bool)GetValue(ConditionProperty); set => SetValue(ConditionProperty, value); }

    public object Then { get => GetValue(ThenProperty); set => SetValue(ThenProperty, value); }

    public object Else { get => GetValue(ElseProperty); set => SetValue(ElseProperty, value); }

    public Type ResultType { get; set; }

    public object Result
    {
        get
        {
            var value = Condition ? Then : Else;
            if (value == null || ResultType == null || ResultType.IsInstanceOfType(value))
                return value;
            var converter = TypeDescriptor.GetConverter(ResultType);
            return value is string text && converter.CanConvertFrom(typeof(string))
                ? converter.ConvertFromInvariantString(text)
                : System.Convert.ChangeType(value, ResultType, CultureInfo.InvariantCulture);
        }
    }

    public Binding ProvideValue(IServiceProvider serviceProvider)
    {
        // The condition's binding reads the target's binding context, and follows it as it changes.
        if (serviceProvider?.GetService(typeof(IProvideValueTarget)) is IProvideValueTarget { TargetObject: BindableObject target })
        {
            BindingContext = target.BindingContext;
            target.BindingContextChanged += (s, e) => BindingContext = target.BindingContext;
        }

        return new Binding(nameof(Result), source: this);
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
