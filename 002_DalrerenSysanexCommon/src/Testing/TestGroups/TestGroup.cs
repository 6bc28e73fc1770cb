/*
 * A group node in the test tree. It holds child tests and nested groups in a TestCollection, walks
 * the tree in pre-order for bulk operations, and runs tests. StartTest clears a test's result,
 * times its InternalStart, and records duration, iterations, success, peripheral id and return
 * code in the result's Results dictionary. DoOnError evaluates OnErrorTestId, finds that handler
 * test and runs it through StartTest. For the root group, GetParameters adds run metadata such as
 * the user, the client and details of the script file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Testing.Tests;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Testing.TestGroups
{
    public class TestGroup : TestBase
    {
        [Category("1. General")]
        [Description("Test to run on error.  Can contain $() expression")]
        public string OnErrorTestId { get; set; }

        [Category("2. Advanced")]
        [Description("Number of children")]
        [JsonIgnore]
        public int TestsCount => this.Tests.Count;

        [Category("2. Advanced")]
        [Description("Test group json file")]
        [JsonIgnore]
        [ReadOnly(true)]
        public string TestGroupFile { get; set; }

        [Browsable(false)] public TestCollection Tests { get; private set; }

        public TestGroup() : this(null)
        {
        }

        /// <summary>
        /// The parameterless constructor passes null, so Description falls back to "Group of
        /// tests". The collection is owned by this group, so the tests added to it get this group
        /// as Parent.
        /// </summary>
        public TestGroup(string description) : base(description)
        {
            this.Description = description ?? "Group of tests";
            this.Tests = new TestCollection(this);
        }

        public override Dictionary<string, object> GetParameters()
        {
            var parameters = base.GetParameters();

            // Only the root group adds these entries, and a missing user, client or peripheral
            // becomes "N/A". Dictionary.Add throws if the base parameters already hold one of
            // these keys.
            if (this.IsRoot)
            {
                parameters.Add("Tester", Manager.Instance?.CurrentUser?.Id ?? "N/A");

                parameters.Add("Client", Manager.Instance?.CurrentClient?.Id ?? "N/A");

                // add a peripheral id
                parameters.Add("Peripheral", this.Result?.PeripheralId ?? "N/A");

                if (this.TestGroupFile is not null && File.Exists(this.TestGroupFile))
                {
                    parameters.Add("Script file name", this.TestGroupFile);
                    var fileInfo = new FileInfo(this.TestGroupFile);
                    // The "u" format writes the UTC time in sortable form ending in "Z".
                    parameters.Add("Script file last write", fileInfo.LastWriteTimeUtc.ToString("u"));

                    // The whole file is read into memory. The checksum is written as lower-case
                    // hex with no padding, so 0x0A3F prints as "a3f".
                    var crc = CRC16Utils.CRC16(File.ReadAllBytes(this.TestGroupFile));
                    parameters.Add("Script file crc", crc.ToString("x"));
                }

                parameters.Add("Date", Result.Created);
            }

            return parameters;
        }

        /// <summary>
        /// An empty OnErrorTestId only logs a trace. Otherwise the handler's return code is stored
        /// on the failing test as both a number and a name, and log lines are added to that test.
        /// </summary>
        protected async Task DoOnError(TestBase test)
        {
            var tid = test.Name + "(" + test.Id + ")";

            if (string.IsNullOrEmpty(this.OnErrorTestId))
            {
                logger.LogTrace("No error handler for {tid}", tid);
                return;
            }

            // The id is evaluated with this group as context before the lookup.
            var oetid = await ConditionEvaluator.Evaluate<string>(this.OnErrorTestId, this);

            var t = this.GetTestById(oetid);

            if (t == null)
            {
                test.AddLog("Unable to find error handler " + oetid);
                logger.LogError("Unable to find error handler {oetid} for {tid}", oetid, tid);
                return;
            }

            logger.LogInformation("Running error handler {oetid} for {tid}", oetid, tid);
            test.AddLog("Running error handler " + oetid);
            // StartTest clears the handler's previous result. A disabled handler reports Passed
            // without running.
            var rc = await this.StartTest(t);
            test.AddTestResult("onErrorRc", (int)rc);
            test.AddTestResult("onErrorRcStr", rc.ToString());
            test.AddLog("Error handler rc=" + rc.ToString());
        }

        /// <summary>
        /// Tests is replaced with a new collection, so the clone does not share the original's
        /// list. Each child is cloned, with nested groups going through this same override, and
        /// added so its Parent becomes the clone.
        /// </summary>
        public override object Clone()
        {
            var clone = (TestGroup)base.Clone();

            clone.Tests = new TestCollection(clone);

            foreach (var t in this.Tests)
            {
                clone.Tests.Add((TestBase)t.Clone());
            }

            return clone;
        }

        /// <summary>
        /// Pre-order walk: fn first gets this group with its own Parent, then each direct Test with
        /// this group, and each nested group recurses in the same way. For root R holding test A
        /// and group G that holds test B, the calls are (R.Parent,R), (R,A), (R,G), (G,B). Children
        /// that are neither a Test nor a TestGroup are skipped.
        /// </summary>
        public void ForAll(Action<TestGroup, TestBase> fn)
        {
            fn(this.Parent, this);

            foreach (var t in this.Tests)
            {
                if (t is Test)
                {
                    fn(this, t);
                }
                else if (t is TestGroup group)
                {
                    group.ForAll(fn);
                }
            }
        }

        public void ForAllTests(Action<TestGroup, Test> fn)
        {
            this.ForAll((tg, t) =>
            {
                if (t is Test stest)
                {
                    fn(tg, stest);
                }
            });
        }

        /// <summary>
        /// This group itself is included, passed with its own Parent.
        /// </summary>
        public void ForAllTestGroups(Action<TestGroup, TestGroup> fn)
        {
            this.ForAll((parent, t) =>
            {
                if (t is TestGroup tg)
                {
                    fn(parent, tg);
                }
            });
        }

        /// <summary>
        /// Clears the result of every node, groups included.
        /// </summary>
        public void Reset()
        {
            this.ForAll((p, t) => { t.Result.Clear(); });
        }

        /// <summary>
        /// The same delegate goes to every Test in the tree. Groups do not get it.
        /// </summary>
        public void SetAllTestPreRunFunc(Func<TestBase, TestReturnCode> fn)
        {
            this.ForAllTests((p, t) => { t.PreRun = fn; });
        }

        public void SetAllTestPostRunFunc(Func<TestBase, TestReturnCode> fn)
        {
            this.ForAllTests((p, t) => { t.PostRun = fn; });
        }

        /// <summary>
        /// Start the test group
        /// </summary>
        /// <returns>rc</returns>
        public virtual Task<TestReturnCode> StartTestGroup()
        {
            // The group runs through StartTest, so it gets the same clearing, timing and result
            // bookkeeping as a single test.
            return this.StartTest(this);
        }

        /// <summary>
        /// Start a specific test in this test group
        /// </summary>
        public virtual async Task<TestReturnCode> StartTest(TestBase test)
        {
            logger.LogDebug("StartTest");

            // A disabled test reports Passed and keeps its previous result, because the clear
            // below is skipped.
            if (!test.Enabled)
            {
                logger.LogDebug("Not enabled.  Will bail");
                return TestReturnCode.Passed;
            }

            // Clearing here means the durationMs and success lookups below see only what
            // InternalStart wrote during this run.
            test.Result.Clear();

            try
            {
                // start the test
                var sw = new System.Diagnostics.Stopwatch();
                var prePid = null as string;
                sw.Start();
                test.Result.ReturnCode = await test.InternalStart();
                sw.Stop();

                var pid = null as string;

                // calculate statistics from data amd add to test result
                test.Result.AddDataPointsStatisticsToTestResult();

                // append run time
                var totalTime = 0L;
                // Any time that InternalStart recorded is added to the measured wall time, for
                // example 200 ms recorded plus 50 ms measured gives 250. A value that is not a
                // boxed long makes the cast throw, and the catch below then marks the test Failed.
                if (test.Result.Results.TryGetValue("durationMs", out var duration))
                {
                    totalTime = (long)duration;
                }

                test.Result.Results["durationMs"] = totalTime + sw.ElapsedMilliseconds;

                // check if previous test run resulted failure
                var lastSuccess = test.Result.ReturnCode == TestReturnCode.Passed;
                // Success stays true only if the code is Passed and any success flag already in
                // Results is true. For example, Passed with a stored false stays false.
                if (test.Result.Results.TryGetValue("success", out var successObj))
                {
                    lastSuccess = lastSuccess && (bool)successObj;
                }

                // append iterations, succeeded and perihpid
                test.Result.Results["iterations"] = test.Result.Iterations + 1L;
                test.Result.Results["success"] = lastSuccess;
                test.Result.PeripheralId = test.Result.PeripheralId ?? prePid ?? pid;
                // Results shows "N/A" when the result has no peripheral id.
                test.Result.Results["peripheralId"] = test.Result.PeripheralId ?? "N/A";
                test.Result.Results["returnCodeString"] = test.Result.ReturnCode.ToString();
                test.Result.Results["returnCode"] = (long)test.Result.ReturnCode;
                test.Result.ApplyRootTestResultData();
            }
            catch (Exception e)
            {
                // Any exception from the run or the bookkeeping is logged and turns the return
                // code into Failed. Entries written to Results before the throw remain.
                logger.LogError(e, "Starting test");
                test.Result.ReturnCode = TestReturnCode.Failed;
            }

            return test.Result.ReturnCode;
        }

        /// <summary>
        /// Virtual hook; this implementation accepts every test.
        /// </summary>
        public virtual bool CanAddTest(TestBase test)
        {
            return true;
        }

        /// <summary>
        /// Starting a group on its own does no work and reports Passed.
        /// </summary>
        public override Task<TestReturnCode> Start()
        {
            return Task.FromResult(TestReturnCode.Passed);
        }
    }
}
