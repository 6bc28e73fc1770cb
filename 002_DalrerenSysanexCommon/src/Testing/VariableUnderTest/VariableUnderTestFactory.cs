namespace Dalreren.Sysanex.Common.Testing.VariableUnderTest;

/// <summary>
/// Rebuilds a variable under test from the Vut* text columns of a TestResult. An unknown or empty
/// class name gives a TestReturnCodeVariableUnderTest.
/// </summary>
public static class VariableUnderTestFactory
{
    public static BaseVariableUnderTest Create(string? vutClass, string? name, string? expectedMax, string? expectedMin, string? actual)
    {
        var type = string.IsNullOrEmpty(vutClass) ? null : typeof(BaseVariableUnderTest).Assembly.GetType(vutClass);
        var vut = type != null && typeof(BaseVariableUnderTest).IsAssignableFrom(type) && !type.IsAbstract
            ? (BaseVariableUnderTest)Activator.CreateInstance(type)!
            : new TestReturnCodeVariableUnderTest();

        vut.Name = name;
        vut.ExpectedMax = vut.StringToObject(expectedMax);
        vut.ExpectedMin = vut.StringToObject(expectedMin);
        vut.Actual = vut.StringToObject(actual);
        return vut;
    }
}
