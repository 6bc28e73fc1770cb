/*
 * Persistence contract with per-entity CRUD groups for twelve model types, all identified by
 * string ids. Reads come either as an IQueryable for the whole set or as a single lookup by id.
 * Inserts, updates and deletes take the entity and return one, which lets callers keep using the
 * returned object. Several entity types also offer list-based bulk insert and update, and Language
 * offers only read-all and inserts. Every single-item operation returns a ValueTask, so each
 * result should be awaited once and not stored for a second await.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common.Brokers.Storages;

public interface ISysaNexStorageBroker
{
    /// <summary>
    /// IQueryable results are deferred, so filtering and paging composed on them run only when the
    /// query is enumerated.
    /// </summary>
    IQueryable<Client> SelectAllClients();
    ValueTask<Client> SelectClientByIdAsync(string clientId);
    ValueTask<Client> InsertClientAsync(Client client);
    ValueTask<Client> UpdateClientAsync(Client client);
    ValueTask<Client> DeleteClientAsync(Client client);

    IQueryable<Document> SelectAllDocuments();
    ValueTask<Document> SelectDocumentByIdAsync(string documentId);
    ValueTask<Document> InsertDocumentAsync(Document document);
    /// <summary>
    /// The bulk forms take and return a List of the same element type. Document, TestResult,
    /// Translation, Variable and VariableType have both bulk insert and bulk update.
    /// </summary>
    ValueTask<List<Document>> InsertDocumentsAsync(List<Document> documents);
    ValueTask<Document> UpdateDocumentAsync(Document document);
    ValueTask<List<Document>> UpdateDocumentsAsync(List<Document> documents);
    ValueTask<Document> DeleteDocumentAsync(Document document);

    IQueryable<Event> SelectAllEvents();
    ValueTask<Event> SelectEventByIdAsync(string eventId);
    ValueTask<Event> InsertEventAsync(Event @event);
    ValueTask<Event> UpdateEventAsync(Event @event);
    ValueTask<Event> DeleteEventAsync(Event @event);

    /// <summary>
    /// Languages cannot be selected by id, updated or deleted through this contract, only listed
    /// and inserted singly or as a list.
    /// </summary>
    IQueryable<Language> SelectAllLanguages();
    ValueTask<Language> InsertLanguageAsync(Language language);
    ValueTask<List<Language>> InsertLanguagesAsync(List<Language> languages);

    /// <summary>
    /// Peripheral has single-item operations only, with no bulk insert or update.
    /// </summary>
    IQueryable<Peripheral> SelectAllPeripherals();
    ValueTask<Peripheral> SelectPeripheralByIdAsync(string peripheralId);
    ValueTask<Peripheral> InsertPeripheralAsync(Peripheral peripheral);
    ValueTask<Peripheral> DeletePeripheralAsync(Peripheral peripheral);
    ValueTask<Peripheral> UpdatePeripheralAsync(Peripheral peripheral);

    IQueryable<Setting> SelectAllSettings();
    ValueTask<Setting> SelectSettingByIdAsync(string settingId);
    ValueTask<Setting> InsertSettingAsync(Setting setting);
    ValueTask<Setting> UpdateSettingAsync(Setting setting);
    ValueTask<Setting> DeleteSettingAsync(Setting setting);

    IQueryable<TestResult> SelectAllTestResults();
    ValueTask<TestResult> SelectTestResultByIdAsync(string testResultId);
    ValueTask<TestResult> InsertTestResultAsync(TestResult testResult);
    ValueTask<List<TestResult>> InsertTestResultsAsync(List<TestResult> testResults);
    ValueTask<TestResult> UpdateTestResultAsync(TestResult testResult);
    ValueTask<List<TestResult>> UpdateTestResultsAsync(List<TestResult> testResults);
    ValueTask<TestResult> DeleteTestResultAsync(TestResult testResult);

    IQueryable<Translation> SelectAllTranslations();
    ValueTask<Translation> SelectTranslationByIdAsync(string translationId);
    ValueTask<Translation> InsertTranslationAsync(Translation translation);
    ValueTask<List<Translation>> InsertTranslationsAsync(List<Translation> translations);
    ValueTask<Translation> UpdateTranslationAsync(Translation translation);
    ValueTask<List<Translation>> UpdateTranslationsAsync(List<Translation> translations);
    ValueTask<Translation> DeleteTranslationAsync(Translation translation);

    IQueryable<TranslationTerm> SelectAllTranslationTerms();
    ValueTask<TranslationTerm> SelectTranslationTermByIdAsync(string translationTermId);
    ValueTask<TranslationTerm> InsertTranslationTermAsync(TranslationTerm translationTerm);
    ValueTask<TranslationTerm> UpdateTranslationTermAsync(TranslationTerm translationTerm);
    ValueTask<TranslationTerm> DeleteTranslationTermAsync(TranslationTerm translationTerm);

    IQueryable<User> SelectAllUsers();
    ValueTask<User> SelectUserByIdAsync(string userId);
    ValueTask<User> InsertUserAsync(User user);
    ValueTask<User> UpdateUserAsync(User user);
    ValueTask<User> DeleteUserAsync(User user);

    IQueryable<Variable> SelectAllVariables();
    /// <summary>
    /// Variable ids are strings here, while IPeripheralAdapter addresses device variables by a long
    /// id.
    /// </summary>
    ValueTask<Variable> SelectVariableByIdAsync(string variableId);
    ValueTask<Variable> InsertVariableAsync(Variable variable);
    ValueTask<List<Variable>> InsertVariablesAsync(List<Variable> variables);
    ValueTask<Variable> UpdateVariableAsync(Variable variable);
    ValueTask<List<Variable>> UpdateVariablesAsync(List<Variable> variables);
    ValueTask<Variable> DeleteVariableAsync(Variable variable);

    IQueryable<VariableType> SelectAllVariableTypes();
    ValueTask<VariableType> SelectVariableTypeByIdAsync(string variableTypeId);
    ValueTask<VariableType> InsertVariableTypeAsync(VariableType variableType);
    ValueTask<List<VariableType>> InsertVariableTypesAsync(List<VariableType> variableTypes);
    ValueTask<VariableType> UpdateVariableTypeAsync(VariableType variableType);
    ValueTask<List<VariableType>> UpdateVariableTypesAsync(List<VariableType> variableTypes);
    ValueTask<VariableType> DeleteVariableTypeAsync(VariableType variableType);
}
