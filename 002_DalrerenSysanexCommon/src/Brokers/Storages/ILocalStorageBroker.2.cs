/*
 * Reads and stores a single DateTime value, the translation cut-off date.
 */
namespace Dalreren.Sysanex.Common.Brokers.Storages;

public interface ILocalStorageBroker
{
    DateTime RetrieveTranslationCutOffDate();
    void StoreTranslationCutOffDate(DateTime translationCutOffDate);
}
