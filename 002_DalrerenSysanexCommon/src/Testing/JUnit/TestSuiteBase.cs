/*
 * Adds the tests and failures counts, supplied by each subclass, to the common id, name and time
 * attributes for both the root and single suites.
 */
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    public abstract class TestSuiteBase : TestElementBase
    {
        public abstract int Tests { get; }
        public abstract int Failures { get; }

        public override XElement GetElement()
        {
            var el = base.GetElement();
            el.Add(new XAttribute("tests", this.Tests.ToString() ?? ""),
                new XAttribute("failures", this.Failures.ToString() ?? ""));
            return el;
        }
    }
}
