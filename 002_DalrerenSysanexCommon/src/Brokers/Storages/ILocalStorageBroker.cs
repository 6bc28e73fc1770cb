/*
 * Reads and writes the cut-off date used for translation retrieval.
 */
namespace Dalreren.Sysanex.Common.Brokers.Storages;

public interface ILocalStorageBroker
{
    DateTime RetrieveTranslationCutOffDate();
    void StoreTranslationCutOffDate(DateTime translationCutOffDate);
}
