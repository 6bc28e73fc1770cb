/*
 * Carries a TestBase instance in the public field self, which starts out null because the
 * constructor sets nothing.
 */
using Dalreren.Sysanex.Common.Testing;
using Dalreren.Sysanex.Common.Utils;
using static Dalreren.Sysanex.Common.Utils.RandomExtensions;

namespace Dalreren.Sysanex.Common.Testing
{
    public class Globals
    {
        public TestBase self;
        public Globals()
        {

        }
    }
}
