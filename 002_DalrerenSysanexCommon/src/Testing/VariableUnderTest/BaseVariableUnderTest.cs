using System.Globalization;

namespace Dalreren.Sysanex.Common.Testing.VariableUnderTest;

/// <summary>
/// A named value with its expected range. TestResult stores the three values as text
/// (ObjectToString) and the factory reads them back (StringToObject).
/// </summary>
public abstract class BaseVariableUnderTest
{
    public string? Name { get; set; }
    public object? ExpectedMin { get; set; }
    public object? ExpectedMax { get; set; }
    public object? Actual { get; set; }

    public virtual string? ObjectToString(object? value) => value switch
    {
        null => null,
        IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString()
    };

    public abstract object? StringToObject(string? value);
}

/// <summary>
/// Holds a test return code; Actual is set from the test's result after each run.
/// </summary>
public class TestReturnCodeVariableUnderTest : BaseVariableUnderTest
{
    public override object? StringToObject(string? value) =>
        Enum.TryParse<TestReturnCode>(value, out var code) ? code : value;
}

