/*
 * Base for the problem children of a JUnit test case. The element is named after the lower-cased
 * class name, so Failure renders as "failure" and Error as "error". The constructor derives the
 * type attribute and a default message from a TestReturnCode.
 */
using System;
using System.Xml.Linq;
using Dalreren.Sysanex.Common.Testing.TestGroups;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    public abstract class Problem
    {
        public XElement GetElement()
        {
            return new XElement(this.GetType().Name.ToLower(),
                new XAttribute("message", this.Message),
                new XAttribute("type", this.Type),
                this.Text);
        }

        public Problem(TestReturnCode rc)
        {
            // Passed, NotTested, Skipped and InProgress are classed "Information"; every other
            // code is classed "Error".
            switch (rc)
            {
                case TestReturnCode.Passed:
                case TestReturnCode.NotTested:
                case TestReturnCode.Skipped:
                case TestReturnCode.InProgress:
                    this.Type = "Information";
                    break;
                default:
                    this.Type = "Error";
                    break;
            }

            // The message defaults to the enum member's name, for example Failed gives "Failed".
            // Callers can overwrite it, as the report does.
            this.Message = rc.ToString() ?? "";
        }

        public string Message { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
    }

    public class Failure : Problem
    {
        public Failure(TestReturnCode rc) : base(rc)
        {
        }
    }

    public class Error : Problem
    {
        public Error(TestReturnCode rc) : base(rc)
        {
        }
    }
}
