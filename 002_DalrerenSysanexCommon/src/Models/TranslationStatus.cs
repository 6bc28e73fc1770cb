/*
 * Translation quality stages, rising from NotTranslated at 0 to Verified at 3.
 */
namespace Dalreren.Sysanex.Common.Models;

public enum TranslationStatus
{
    NotTranslated = 0,
    MachineTranslated = 1,
    HumanTranslated = 2,
    Verified = 3
}
