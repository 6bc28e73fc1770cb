/*
 * Upserts translation terms, and each term's per-language translations, into storage through the
 * broker. Languages are reconciled first. Any language id used by an incoming translation but
 * missing from storage is built from .NET culture data and inserted, so new translations can refer
 * to it. Each term is then inserted if its id is absent. Its translations are split into inserts
 * and updates, and those are written as two batches per term. Every language id comparison ignores
 * case.
 */
using Microsoft.EntityFrameworkCore;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Services.Translations
{
    public class TranslationService : ITranslationService
    {
        /// <summary>
        /// Broker through which every storage read and write of this service goes.
        /// </summary>
        private ISysaNexStorageBroker sv;

        public TranslationService(ISysaNexStorageBroker storageBroker)
        {
            this.sv = storageBroker;
        }

        /// <summary>
        /// Updates or inserts translation terms to storage.
        /// </summary>
        /// <param name="translationTerms">Translation terms to insert or update.</param>
        public async Task UpsertTranslationTermsAsync(List<TranslationTerm> translationTerms)
        {
            // An empty list returns before any storage query is made.
            if (translationTerms.Count == 0)
            {
                return;
            }

            // Example: storage holds "en-US", and incoming translations use "EN-us" and "de-DE".
            // Distinct and Except both ignore case, so only "de-DE" is treated as new.
            var supportedLanguageIds = await this.sv.SelectAllLanguages().Select(l => l.Id).ToListAsync().ConfigureAwait(false);

            var newLanguages = translationTerms.SelectMany(tt => tt.Translations.Select(tr => tr.LanguageId)).Distinct(StringComparer.OrdinalIgnoreCase)
                .Except(supportedLanguageIds, StringComparer.OrdinalIgnoreCase)
                .Select(CreateLanguageFromId)
                .ToList();

            if (newLanguages.Count != 0)
            {
                await this.sv.InsertLanguagesAsync(newLanguages).ConfigureAwait(false);
                // Appending keeps supportedLanguageIds in step with storage, so the
                // per-translation lookup below finds the new languages without another query.
                supportedLanguageIds.AddRange(newLanguages.Select(nl => nl.Id));
            }

            foreach (var incomingTranslationTerm in translationTerms)
            {
                // A missing term is inserted before its translations are written. A term that
                // already exists is left unchanged; only its translations are touched.
                var existingTranslationTerm = await this.sv.SelectTranslationTermByIdAsync(incomingTranslationTerm.Id).ConfigureAwait(false);
                if (existingTranslationTerm is null)
                {
                    await this.sv.InsertTranslationTermAsync(incomingTranslationTerm).ConfigureAwait(false);
                }

                var translationsToInsert = new List<Translation>();
                var translationsToUpdate = new List<Translation>();
                foreach (var incomingTranslation in incomingTranslationTerm.Translations)
                {
                    var existingTranslation = await this.sv.SelectTranslationByIdAsync(incomingTranslation.Id).ConfigureAwait(false);
                    // New translations are inserted only when their language id is in the list,
                    // under the id as stored. Existing ones get Text and Modified overwritten
                    // whatever their language.
                    var storedLanguageId = supportedLanguageIds.FirstOrDefault(id => string.Equals(id, incomingTranslation.LanguageId, StringComparison.OrdinalIgnoreCase));
                    if (existingTranslation is null && storedLanguageId is not null)
                    {
                        // Rewriting the incoming object's LanguageId to the stored spelling, for
                        // example "EN-us" to "en-US", makes the inserted row match the language
                        // row exactly.
                        incomingTranslation.LanguageId = storedLanguageId;
                        translationsToInsert.Add(incomingTranslation);
                    }
                    else if (existingTranslation is not null)
                    {
                        // Only Modified and Text are copied. The stored row keeps its own language
                        // and all other fields.
                        existingTranslation.Modified = incomingTranslation.Modified;
                        existingTranslation.Text = incomingTranslation.Text;
                        translationsToUpdate.Add(existingTranslation);
                    }
                }

                // Both batch calls run once for every term, even when a list is empty.
                await this.sv.InsertTranslationsAsync(translationsToInsert).ConfigureAwait(false);
                await this.sv.UpdateTranslationsAsync(translationsToUpdate).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// new CultureInfo can throw for a name .NET does not recognise. Because ToList runs this
        /// before any insert, such an id stops the whole upsert before anything is written. The Id
        /// takes the culture's canonical casing, so "de-de" becomes "de-DE".
        /// </summary>
        private static Language CreateLanguageFromId(string languageId)
        {
            var cultureInfo = new CultureInfo(languageId);
            return new Language
            {
                Id = cultureInfo.Name,
                NativeName = cultureInfo.NativeName,
                Name = cultureInfo.EnglishName,
                TwoLetterISOLanguageName = cultureInfo.TwoLetterISOLanguageName
            };
        }
    }
}
