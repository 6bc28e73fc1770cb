/*
 * Marks whether a preset change came from the user or from cloud synchronization.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

public enum ChangeOrigin
{
    User,
    CloudSync
}
