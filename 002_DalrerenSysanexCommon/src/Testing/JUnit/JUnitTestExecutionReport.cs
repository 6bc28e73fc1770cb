/*
 * Converts a finished TestGroup tree into the JUnit object graph. That graph has one TestSuites
 * root holding a single TestSuite, with one TestCase for each Test found anywhere under the root;
 * nested groups are flattened. The supplied logs go to the suite's system-out and each test's logs
 * go to its case. SaveAsXml renders the graph through GetElement and writes it to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalreren.Sysanex.Common.Testing.TestGroups;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    /// <summary>
    /// This class is an object graph representation of a JUnit XML file.
    /// https://github.com/junit-team/junit5/blob/main/platform-tests/src/test/resources/jenkins-junit.xsd
    /// </summary>
    public class JUnitTestExecutionReport
    {
        /// <summary>
        /// This is the only way to build a report, since the constructor is private and does all
        /// the mapping.
        /// </summary>
        public static JUnitTestExecutionReport FromTestGroup(TestGroup root, string testResultsId, List<string> logs)
        {
            return new JUnitTestExecutionReport(root, testResultsId, logs);
        }

        public TestSuites TestSuites { get; } = new TestSuites();

        public void SaveAsXml(string file)
        {
            TestSuites.GetElement().Save(file);
        }

        private JUnitTestExecutionReport(TestGroup root, string testResultsId, List<string> logs)
        {
            this.TestSuites.Id = testResultsId;
            // The run name is the current UTC time in year-month-day-hour-minute-second form, an
            // underscore, and then the root group's name.
            this.TestSuites.Name = DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + root.Name;
            var suite = new TestSuite()
            {
                Id = root.Result.Id,
                Name = root.Name,
            };
            this.TestSuites.Children.Add(suite);

            // A null or empty logs list leaves SystemOut null, so no system-out element is written
            // for the suite.
            if (logs?.Count > 0)
            {
                suite.SystemOut = logs;
            }

            root.ForAllTests((tg, t) =>
            {
                // A test without a result id gets a fresh GUID, so every case carries an id
                // attribute.
                var tc = new TestCase()
                {
                    Id = t.Result.Id ?? Guid.NewGuid().ToString(),
                    Name = t.Name,
                    TestTime = 0,
                    Enabled = t.Enabled
                };

                // durationMs holds milliseconds as a boxed long, and dividing by 1000d gives
                // seconds, for example 1500 becomes 1.5. A value of any other boxed type makes the
                // cast throw.
                if (t.Result.Results.ContainsKey("durationMs"))
                {
                    var dms = (long)t.Result.Results["durationMs"];
                    tc.TestTime = dms / 1000d;
                }

                tc.SystemOut = t.Result.Logs;

                // Only return codes other than Passed, Skipped and NotTested produce a failure
                // child. Its text is every log line on its own line, with a newline before and
                // after.
                if (t.Result.ReturnCode != TestReturnCode.Passed &&
                    t.Result.ReturnCode != TestReturnCode.Skipped &&
                    t.Result.ReturnCode != TestReturnCode.NotTested)
                {
                    var failure = new Failure(t.Result.ReturnCode)
                    {
                        Text = "\n" + string.Join("\n", t.Result.Logs) + "\n",
                        Message = t.Result.Logs.Last().Substring(21),
                    };
                    tc.Children.Add(failure);
                }

                suite.Children.Add(tc);
            });
        }
    }
}
