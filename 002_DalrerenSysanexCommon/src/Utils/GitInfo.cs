/*
 * Formats version text from a caller-supplied key-value map at three levels of detail, each
 * extending the shorter one.
 */
namespace Dalreren.Sysanex.Common.Utils;

public class GitInfo
{
    private readonly Dictionary<string, string> info;

    public GitInfo(Dictionary<string, string> info)
    {
        this.info = info;
    }

    public Dictionary<string, string> Info => info;

    public override string ToString()
    {
        return ToStringShort();
    }
    public string ToStringShort()
    {
        return info["BaseVersion_Major"] + "." + info["BaseVersion_Minor"] + "." + info["BaseVersion_Patch"];
    }

    public string ToStringMedium()
    {
        return ToStringShort() + "-" + info["Commits"];

    }
    public string ToStringLong()
    {
        // Example: Major 1, Minor 2, Patch 3, Commits 5, Branch dev and Commit abc give
        // 1.2.3-5-dev-abc; a missing key throws.
        return ToStringMedium() + "-" + info["Branch"] + "-" + info["Commit"];
    }
}
