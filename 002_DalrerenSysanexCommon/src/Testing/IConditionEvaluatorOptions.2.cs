/*
 * Settings for a condition evaluator: default namespaces and assemblies, source search paths and
 * the last script path.
 */
namespace Dalreren.Sysanex.Common.Testing;

public interface IConditionEvaluatorOptions
{
    string[] DefaultNamespaces { get; }

    string[] DefaultAssemblies { get; }

    string[] SourceSearchPaths { get; }

    string LastScriptPath { get; }
}
