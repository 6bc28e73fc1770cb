/*
 * Records whether a preset change came from the user or from cloud synchronization.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

public enum ChangeOrigin
{
    User = 0,
    CloudSync = 1
}
