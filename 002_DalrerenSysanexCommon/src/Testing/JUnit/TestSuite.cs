/*
 * A suite of test cases whose counters are computed from Children on every read rather than
 * stored. Tests is the number of cases, time is the sum of their times, and failures is the total
 * count of problem elements across all cases. GetElement adds each case element, then the optional
 * system-out and system-err blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    public class TestSuite : TestSuiteBase
    {
        public override int Tests => Children.Count;

        /// <summary>
        /// Optional, the log for the test execution
        /// </summary>
        public List<string> SystemOut { get; internal set; }

        /// <summary>
        /// Optional, the error log for the test execution
        /// </summary>
        public List<string> SystemErr { get; internal set; }

        public override XElement GetElement()
        {
            var el = base.GetElement();

            foreach (var p in Children)
            {
                el.Add(p.GetElement());
            }

            if (SystemOut?.Count > 0)
            {
                el.Add(new XElement("system-out", Environment.NewLine + string.Join(Environment.NewLine, SystemOut) + Environment.NewLine));
            }

            if (SystemErr?.Count > 0)
            {
                el.Add(new XElement("system-err", Environment.NewLine + string.Join(Environment.NewLine, SystemErr) + Environment.NewLine));
            }

            return el;
        }

        public override double Time {
            get
            {
                double t = 0;
                // Example: cases of 0.5 and 1.25 seconds give a suite time of 1.75.
                this.Children.ToList().ForEach(c => { t += c.Time; });
                return t;
            }
        }

        public override int Failures
        {
            get
            {
                var i = 0;
                foreach (var c in Children)
                {
                    // This counts problems, not cases: a case holding two problems adds two. A
                    // disabled case with only a skipped marker adds nothing.
                    i += c.Children.Count;
                }

                return i;
            }
        }

        public IList<TestCase> Children { get; } = new List<TestCase>();
    }
}
