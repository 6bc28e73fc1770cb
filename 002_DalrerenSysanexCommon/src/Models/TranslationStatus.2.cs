/*
 * Translation stages ordered from NotTranslated (0) to Verified (3).
 */
namespace Dalreren.Sysanex.Common.Models;

public enum TranslationStatus
{
    NotTranslated,
    MachineTranslated,
    HumanTranslated,
    Verified
}
