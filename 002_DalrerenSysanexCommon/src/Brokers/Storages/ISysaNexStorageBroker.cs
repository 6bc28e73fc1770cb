/*
 * Declares local persistence for the application's entities. Most entities follow one pattern:
 * SelectAll returns an IQueryable so callers can add filters before the query runs, and select by
 * string id, insert, update and delete each return a ValueTask. Some entities also have list forms
 * for bulk insert or update. Language and TestSuiteResult have only part of this set. No method
 * takes a CancellationToken, so callers cannot cancel any storage call once it starts.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Testing;
using Event = Dalreren.Sysanex.Common.Models.Event;

namespace Dalreren.Sysanex.Common.Brokers.Storages;

public interface ISysaNexStorageBroker
{
    /// <summary>
    /// IQueryable defers execution, so filters the caller adds are applied when the query is
    /// enumerated, not when this method returns.
    /// </summary>
    IQueryable<Client> SelectAllClients();
    ValueTask<Client?> SelectClientByIdAsync(string clientId);
    /// <summary>
    /// Inserts return a non-nullable entity, while updates and deletes return a nullable one, so
    /// only the latter two need a null check at the call site.
    /// </summary>
    ValueTask<Client> InsertClientAsync(Client client);
    ValueTask<Client?> UpdateClientAsync (Client client);
    ValueTask<Client?> DeleteClientAsync(Client client);

    IQueryable<Customer> SelectAllCustomers();
    ValueTask<Customer?> SelectCustomerByIdAsync(string clientId);
    ValueTask<Customer> InsertCustomerAsync(Customer client);
    ValueTask<Customer?> UpdateCustomerAsync(Customer client);
    ValueTask<Customer?> DeleteCustomerAsync(Customer client);

    IQueryable<Document> SelectAllDocuments();
    ValueTask<Document?> SelectDocumentByIdAsync(string documentId);
    ValueTask<Document> InsertDocumentAsync(Document document);
    /// <summary>
    /// The batch form returns a nullable list, so callers must check for null before reading the
    /// inserted documents.
    /// </summary>
    ValueTask<List<Document>?> InsertDocumentsAsync(List<Document> documents);
    ValueTask<Document?> UpdateDocumentAsync(Document document);
    ValueTask<List<Document>?> UpdateDocumentsAsync(List<Document> documents);
    ValueTask<Document?> DeleteDocumentAsync(Document document);

    IQueryable<Event> SelectAllEvents();
    ValueTask<Event?> SelectEventByIdAsync(string eventId);
    /// <summary>
    /// The @ prefix lets the keyword event serve as a parameter name.
    /// </summary>
    ValueTask<Event> InsertEventAsync(Event @event);
    ValueTask<Event?> UpdateEventAsync(Event @event);
    ValueTask<Event?> DeleteEventAsync(Event @event);

    /// <summary>
    /// Languages can only be listed and inserted; this interface offers no lookup by id, update or
    /// delete for them.
    /// </summary>
    IQueryable<Language> SelectAllLanguages();
    ValueTask<Language> InsertLanguageAsync(Language language);
    ValueTask<List<Language>?> InsertLanguagesAsync(List<Language> languages);

    IQueryable<Peripheral> SelectAllPeripherals();
    ValueTask<Peripheral?> SelectPeripheralByIdAsync(string peripheralId);
    ValueTask<Peripheral> InsertPeripheralAsync(Peripheral peripheral);
    ValueTask<Peripheral?> DeletePeripheralAsync(Peripheral peripheral);
    ValueTask<Peripheral?> UpdatePeripheralAsync(Peripheral peripheral);

    IQueryable<Setting> SelectAllSettings();
    ValueTask<Setting?> SelectSettingByIdAsync(string settingId);
    ValueTask<Setting> InsertSettingAsync(Setting setting);
    ValueTask<Setting?> UpdateSettingAsync(Setting setting);
    ValueTask<Setting?> DeleteSettingAsync(Setting setting);

    IQueryable<TestResult> SelectAllTestResults();
    ValueTask<TestResult?> SelectTestResultByIdAsync(string testResultId);
    ValueTask<TestResult> InsertTestResultAsync(TestResult testResult);
    ValueTask<List<TestResult>?> InsertTestResultsAsync(List<TestResult> testResults);
    ValueTask<TestResult?> UpdateTestResultAsync(TestResult testResult);
    ValueTask<List<TestResult>?> UpdateTestResultsAsync(List<TestResult> testResults);
    ValueTask<TestResult?> DeleteTestResultAsync(TestResult testResult);

    /// <summary>
    /// The only storage operation for test suite results, and unlike the other single inserts it
    /// returns a nullable value.
    /// </summary>
    ValueTask<TestSuiteResult?> InsertTestSuiteResultAsync(TestSuiteResult testSuiteResult);

    IQueryable<Translation> SelectAllTranslations();
    ValueTask<Translation?> SelectTranslationByIdAsync(string translationId);
    ValueTask<Translation> InsertTranslationAsync(Translation translation);
    ValueTask<List<Translation>?> InsertTranslationsAsync(List<Translation> translations);

    ValueTask<Translation?> UpdateTranslationAsync(Translation translation);
    ValueTask<List<Translation>?> UpdateTranslationsAsync(List<Translation> translations);
    ValueTask<Translation?> DeleteTranslationAsync(Translation translation);

    IQueryable<TranslationTerm> SelectAllTranslationTerms();
    ValueTask<TranslationTerm?> SelectTranslationTermByIdAsync(string translationTermId);
    ValueTask<TranslationTerm> InsertTranslationTermAsync(TranslationTerm translationTerm);
    ValueTask<TranslationTerm?> UpdateTranslationTermAsync(TranslationTerm translationTerm);
    ValueTask<TranslationTerm?> DeleteTranslationTermAsync(TranslationTerm translationTerm);

    IQueryable<User> SelectAllUsers();
    ValueTask<User?> SelectUserByIdAsync(string userId);
    ValueTask<User> InsertUserAsync(User user);
    ValueTask<User?> UpdateUserAsync(User user);
    ValueTask<User?> DeleteUserAsync(User user);

    IQueryable<Variable> SelectAllVariables();
    ValueTask<Variable?> SelectVariableByIdAsync(string variableId);
    ValueTask<Variable> InsertVariableAsync(Variable variable);
    ValueTask<List<Variable>?> InsertVariablesAsync(List<Variable> variables);
    ValueTask<Variable?> UpdateVariableAsync(Variable variable);
    ValueTask<List<Variable>?> UpdateVariablesAsync(List<Variable> variables);
    ValueTask<Variable?> DeleteVariableAsync(Variable variable);

    IQueryable<VariableType> SelectAllVariableTypes();
    ValueTask<VariableType?> SelectVariableTypeByIdAsync(string variableTypeId);
    ValueTask<VariableType> InsertVariableTypeAsync(VariableType variableType);
    ValueTask<List<VariableType>?> InsertVariableTypesAsync(List<VariableType> variableTypes);
    ValueTask<VariableType?> UpdateVariableTypeAsync(VariableType variableType);
    ValueTask<List<VariableType>?> UpdateVariableTypesAsync(List<VariableType> variableTypes);
    ValueTask<VariableType?> DeleteVariableTypeAsync(VariableType variableType);
}
