namespace Dalreren.Sysanex.Common.Testing;

/// <summary>
/// Evaluator context: expressions reach the test as "self", for example "self.Repeat".
/// </summary>
public class EvaluatorContext<T>(T self)
{
    public T self { get; set; } = self;
}
