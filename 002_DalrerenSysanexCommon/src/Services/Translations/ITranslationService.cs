/*
 * Inserts or updates a list of translation terms asynchronously.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Translations;

public interface ITranslationService
{
    public Task UpsertTranslationTermsAsync(List<TranslationTerm> translationTerms);
}
