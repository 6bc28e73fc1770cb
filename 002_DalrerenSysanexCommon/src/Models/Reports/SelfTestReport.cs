/*
 * Self-test report that stores its bulk as given, with no decoding beyond the base class.
 */
using Microsoft.Extensions.Logging;

using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class SelfTestReport : Report
    {
	    readonly ILogger logger;

	    public SelfTestReport() : base("DEVICE_REPORTS.SELF_TEST")
	    {
		    logger = Manager.Instance.LoggerFactory.CreateLogger(GetType());
		    // Replaces the description the base constructor copied from the report constant.
		    Description = "Self test";
	    }

        protected override void UpdateWithBulk(byte[] buffer)
        {
	        base.UpdateWithBulk(buffer);
	        logger.LogInformation("What should we do");
        }
	}
}
