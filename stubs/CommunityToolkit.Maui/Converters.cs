// Stand-in for CommunityToolkit.Maui's value converters (namespace CommunityToolkit.Maui.Converters).
using System.Collections;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Converters;

public interface ICommunityToolkitValueConverter : IValueConverter
{
    object? DefaultConvertReturnValue { get; }
    object? DefaultConvertBackReturnValue { get; }
    Type FromType { get; }
    Type ToType { get; }
}

/// <summary>A converter that XAML can also use as a markup extension ({toolkit:InvertedBoolConverter}).</summary>
[AcceptEmptyServiceProvider]
public abstract class BaseConverter : IValueConverter, IMarkupExtension<IValueConverter>
{
    public abstract object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);

    public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException($"{GetType().Name} converts one way only.");

    public IValueConverter ProvideValue(IServiceProvider serviceProvider) => this;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;

    internal static bool IsNumber(object? value) =>
        value is IConvertible c && c.GetTypeCode() is >= TypeCode.SByte and <= TypeCode.Decimal;

    /// <summary>Equal values, or equal numbers of different types (an int 100 equals a double 100).</summary>
    internal static bool AreEqual(object? a, object? b) =>
        Equals(a, b) || (IsNumber(a) && IsNumber(b) && System.Convert.ToDecimal(a) == System.Convert.ToDecimal(b));

    /// <summary>Compares a value with a bound given in XAML, after bringing the bound to the value's type.</summary>
    internal static int Compare(object value, object bound) =>
        Comparer.Default.Compare(value, bound.GetType() == value.GetType() ? bound : System.Convert.ChangeType(bound, value.GetType(), CultureInfo.InvariantCulture));
}

public class InvertedBoolConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}

public class IsNullConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is null;
}

public class IsNotNullConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not null;
}

public class IsStringNullOrEmptyConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => string.IsNullOrEmpty(value as string);
}

public class IsStringNotNullOrEmptyConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);
}

public class IsStringNotNullOrWhiteSpaceConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value as string);
}

/// <summary>True when the value differs from the ConverterParameter.</summary>
public class IsNotEqualConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !AreEqual(value, parameter);
}

/// <summary>True when the enum value equals the enum given as ConverterParameter.</summary>
public class EnumToBoolConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is Enum && Equals(value, parameter);
}

/// <summary>Enum to its number; back, the number to the enum type given as ConverterParameter (or the target type).</summary>
public class EnumToIntConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => System.Convert.ToInt32(value, culture);
    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        Enum.ToObject(parameter as Type ?? targetType, System.Convert.ToInt32(value, culture));
}

/// <summary>The item of the ConverterParameter array at the index given by the value.</summary>
public class IndexToArrayItemConverter : BaseConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        ((Array)parameter!).GetValue(System.Convert.ToInt32(value, culture));
}

public class BoolToObjectConverter : BaseConverter
{
    public object? TrueObject { get; set; }
    public object? FalseObject { get; set; }

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? TrueObject : FalseObject;
    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Equals(value, TrueObject);
}

public enum OperatorType { NotEqual, Smaller, SmallerOrEqual, Equal, Greater, GreaterOrEqual }

/// <summary>Compares the value with ComparingValue; gives TrueObject/FalseObject, or the bool result when both are null.</summary>
public class CompareConverter : BaseConverter
{
    public object? ComparingValue { get; set; }
    public OperatorType ComparisonOperator { get; set; }
    public object? TrueObject { get; set; }
    public object? FalseObject { get; set; }

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var result = Compare(value!, ComparingValue!);
        var isTrue = ComparisonOperator switch
        {
            OperatorType.NotEqual => result != 0,
            OperatorType.Smaller => result < 0,
            OperatorType.SmallerOrEqual => result <= 0,
            OperatorType.Equal => result == 0,
            OperatorType.Greater => result > 0,
            _ => result >= 0
        };
        return TrueObject is null && FalseObject is null ? isTrue : isTrue ? TrueObject : FalseObject;
    }
}

/// <summary>True when the value lies between MinValue and MaxValue (a missing bound is open).</summary>
public class IsInRangeConverter : BaseConverter
{
    public object? MinValue { get; set; }
    public object? MaxValue { get; set; }

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is not null && (MinValue is null || Compare(value, MinValue) >= 0) && (MaxValue is null || Compare(value, MaxValue) <= 0);
}

public enum TextCaseType { None, Upper, Lower }

public class TextCaseConverter : BaseConverter
{
    public TextCaseType Type { get; set; }

    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Type switch
    {
        TextCaseType.Upper => value?.ToString()?.ToUpper(culture),
        TextCaseType.Lower => value?.ToString()?.ToLower(culture),
        _ => value
    };
}

/// <summary>Names, for one converter of a MultiConverter, the parameter it gets.</summary>
public class MultiConverterParameter
{
    public Type? ConverterType { get; set; }
    public object? Value { get; set; }
}

/// <summary>Runs its converters in order; each gets the Value of the MultiConverterParameter (from the ConverterParameter list) of its type.</summary>
public class MultiConverter : List<IValueConverter>, IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var parameters = (parameter as IEnumerable)?.OfType<MultiConverterParameter>().ToList();
        foreach (var converter in this)
            value = converter.Convert(value, targetType, parameters?.FirstOrDefault(p => p.ConverterType == converter.GetType())?.Value, culture);
        return value;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException($"{nameof(MultiConverter)} converts one way only.");
}
