/*
 * Root element of the report, holding the suites. Its tests, failures and time are sums over the
 * child suites and are computed on demand, so cases added before GetElement runs are counted. For
 * example, suites of 3 and 2 tests give tests="5".
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    public class TestSuites : TestSuiteBase
    {
        public override XElement GetElement()
        {
            var el = base.GetElement();
            foreach (var suite in Children)
            {
                el.Add(suite.GetElement());
            }

            return el;
        }

        public override int Tests
        {
            get
            {
                var i = 0;
                foreach (var c in Children)
                {
                    i += c.Tests;
                }

                return i;
            }
        }

        public override int Failures
        {
            get
            {
                var i = 0;
                foreach (var c in Children)
                {
                    i += c.Failures;
                }

                return i;
            }
        }

        public override double Time
        {
            get
            {
                double t = 0;
                foreach (var c in Children)
                {
                    t += c.Time;
                }

                return t;
            }
        }

        public IList<TestSuite> Children { get; } = new List<TestSuite>();
    }
}
