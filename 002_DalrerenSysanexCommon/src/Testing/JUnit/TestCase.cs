/*
 * Renders one test case element. It starts with the base id, name and time attributes, followed by
 * any problem children, a skipped marker for a disabled test, and the output and error logs as
 * text blocks. Time is TestTime in seconds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    public class TestCase : TestElementBase
    {
        public override XElement GetElement()
        {
            var el = base.GetElement();

            // problem can be a failure or an error
            foreach (var p in Children)
            {
                el.Add(p.GetElement());
            }

            // A disabled test gets an empty skipped child, placed after any problem elements.
            if (!Enabled)
            {
                el.Add(new XElement("skipped"));
            }

            // A null or empty log list adds no element. Otherwise the lines are joined with the
            // platform newline, with one extra newline at each end.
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

        public double TestTime { get; set; }

        public override double Time => this.TestTime;

        public bool Enabled { get; internal set; }

        /// <summary>
        /// Optional, the log for the test execution
        /// </summary>
        public List<string> SystemOut { get; internal set; }

        /// <summary>
        /// Optional, the error log for the test execution
        /// </summary>
        public List<string> SystemErr { get; internal set; }

        /// <summary>
        /// TestSuite sums the size of this list across its cases to produce its failures attribute.
        /// </summary>
        public IList<Problem> Children { get; } = new List<Problem>();
    }
}
