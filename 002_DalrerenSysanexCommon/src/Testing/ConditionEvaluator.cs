/*
 * Expands expressions and scripts embedded in test text and converts the results to a requested
 * type. Each public entry point finds the embedded code with a regular expression and passes it to
 * EvaluateInline or EvaluateScript. Those two build a fresh evaluator on every call through
 * GetExpressionEvaluator, which gives it the given test as context. The evaluator also gets
 * assemblies and namespaces from the IConditionEvaluatorOptions service that Manager supplies.
 * Results are computed synchronously and wrapped in completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CodingSeb.ExpressionEvaluator;
using Microsoft.Extensions.Logging;

namespace Dalreren.Sysanex.Common.Testing
{
    /// <summary>
    /// Options that add the System namespace and two named assemblies to every evaluator built with
    /// them.
    /// </summary>
    public class DefaultConditionEvaluatorOptions : IConditionEvaluatorOptions
    {
        public string[] DefaultNamespaces => ["System"];
        public string[] DefaultAssemblies => ["Dalreren.Sysanex.Common", "Dalreren.Sysanex.Common.Testing"];
        public string[] SourceSearchPaths => [];

        public string LastScriptPath => "";
    }

    public class ConditionEvaluator
    {

        // "$(...)" with balanced brackets inside, so "$(a) and $(b)" captures "a" alone.
        private const string InlineExpressionPattern = @"\$\(((?:(?>[^()]+)|\((?<d>)|\)(?<-d>))+(?(d)(?!)))\)";

        private static readonly ILogger slogger = Manager.Instance.LoggerFactory.CreateLogger<ConditionEvaluator>();

        /// <summary>
        /// Adds ".dll" unless the name already ends with it, ignoring case, so
        /// "Dalreren.Sysanex.Common" is loaded as "Dalreren.Sysanex.Common.dll". A name that fails
        /// to load is logged and skipped, so the list returned can be shorter than the input, or
        /// empty.
        /// </summary>
        private static List<Assembly> ResolveAssemblies(string[] asses)
        {
            var log = Manager.Instance.LoggerFactory.CreateLogger<ConditionEvaluator>();
            List<Assembly> ret = [];
            foreach (var item in asses)
            {
                var thisass = item + (item.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? "" : ".dll");
                try
                {
                    ret.Add(Assembly.LoadFrom(thisass));
                }
                catch (Exception ex)
                {
                    log.LogWarning(ex, "Unable to add assembly:{thisass}", thisass);
                }
            }
            return ret;
        }

        /// <summary>
        /// The evaluator context wraps self, which may be null. The Contains checks keep an
        /// assembly or namespace the evaluator already has from being added a second time.
        /// </summary>
        public static ExpressionEvaluator GetExpressionEvaluator(TestBase self = null)
        {
            var opts = Manager.Instance.GetService<IConditionEvaluatorOptions>();
            var e = new ExpressionEvaluator()
            {
                Context = new EvaluatorContext<TestBase>(self)
            };
            var assesresolved = ResolveAssemblies(opts.DefaultAssemblies);
            //now add assemblies
            if (assesresolved.Count > 0)
            {
                foreach (var item in assesresolved)
                {
                    if (!e.Assemblies.Contains(item))
                    {
                        e.Assemblies.Add(item);
                    }
                }
            }
            var ns = opts.DefaultNamespaces;
            if (ns.Length > 0)
            {
                foreach (var item in ns)
                {
                    if (!e.Namespaces.Contains(item))
                    {
                        e.Namespaces.Add(item);
                    }
                }
            }
            return e;
        }

        /// <summary>
        /// Strips comments, evaluates one expression and converts the result with
        /// Convert.ChangeType. For example, "1+2" evaluates to 3, and with T as string it becomes
        /// "3".
        /// </summary>
        public static Task<T> EvaluateInline<T>(string txt, TestBase tb)
        {
            var expr = GetExpressionEvaluator(tb);
            var t = expr.RemoveComments(txt);
            return Task.FromResult((T)Convert.ChangeType(expr.Evaluate(t), typeof(T)));
        }
        /// <summary>
        /// ScriptEvaluate accepts multi-statement scripts and returns the script's result as T.
        /// </summary>
        public static Task<T> EvaluateScript<T>(string txt, TestBase tb)
        {
            var expr = GetExpressionEvaluator(tb);
            var t = expr.RemoveComments(txt);
            return Task.FromResult(expr.ScriptEvaluate<T>(t));
        }

        /// <summary>
        /// Only the first "$(...)" is evaluated, and any text around it is dropped: "x $(1+1) y"
        /// yields 2. Text without a match is converted as a whole, so "5" with T as int gives 5.
        /// </summary>
        public static async Task<T> Evaluate<T>(string txt, TestBase tb)
        {
            try
            {
                var m = new StackTrace().GetFrame(1).GetMethod().Name;

                if (txt.Contains("$("))
                {
                    var match = Regex.Match(txt, InlineExpressionPattern);
                    if (match.Success)
                    {
                        return await EvaluateInline<T>(match.Groups[1].Value, tb);
                    }
                }
                if (!String.IsNullOrEmpty(txt))
                {
                    return (T)Convert.ChangeType(txt, typeof(T));
                }
                else
                {
                    // Empty text yields default(T) and no conversion is attempted.
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the target type, then rethrown unchanged.
                slogger.LogError(ex, "Evaluating to {tt}", typeof(T));
                throw;
            }
        }

        /// <summary>
        /// Replaces every "$(...)" in the line with the string value of its expression.
        /// </summary>
        public static async Task<string> EvaluateStringLine(string txt, TestBase tb)
        {
            return await EvaluateCodeBlocks("$(", InlineExpressionPattern, txt, tb, false);
        }

        public static async Task<string> EvaluateStringBlocks(string txt, TestBase tb)
        {
            // The block pattern also matches CR and LF, so a script between "<$" and "$>" may span
            // lines. Being lazy, it runs from a "<$" to the nearest following "$>".
            return await EvaluateCodeBlocks("<$", @"<\$((.|\r|\n|\r\n)*?)\$>", txt, tb, true);
        }

        /// <summary>
        /// Each pass searches the updated text again from its start. string.Replace swaps every
        /// copy of the matched block, so identical blocks are evaluated once. For example, "a
        /// $(1+1) b $(1+1)" becomes "a 2 b 2" in one pass, and the next pass finds no match and
        /// ends the loop.
        /// </summary>
        private static async Task<string> EvaluateCodeBlocks(string prefix, string mch, string txt, TestBase tb, bool multiLine)
        {
            try
            {
                // Text without the prefix is returned unchanged, and no evaluator is built.
                if (txt.Contains(prefix))
                {
                    while (true)
                    {
                        var match = Regex.Match(txt, mch);
                        if (!match.Success)
                        {
                            break;
                        }
                        var p1 = match.Groups[1].Value;

                        string rval = multiLine ? await EvaluateScript<string>(p1, tb) : await EvaluateInline<string>(p1, tb);
                        txt = txt.Replace(match.Value, rval);
                    }
                    return txt;
                }
                else
                {
                    return txt;
                }
            }
            catch (Exception ex)
            {
                slogger.LogError(ex, "EvaluateCodeBlocks");
                throw;
            }
        }
    }
}
