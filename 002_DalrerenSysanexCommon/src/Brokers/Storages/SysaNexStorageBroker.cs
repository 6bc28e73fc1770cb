/*
 * Exposes typed create, read, update and delete calls for each stored entity. Every call forwards
 * to a generic method of the one injected BionicDbContext, picked by type argument. Collection
 * reads come back as IQueryable and single-row reads look up a string key. Some entities also
 * accept lists for insert and update, and some expose only part of the operations. The class holds
 * no state beyond the context reference.
 */
using Microsoft.EntityFrameworkCore;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common.Brokers.Storages
{
    public class SysaNexStorageBroker : ISysaNexStorageBroker
    {
        /// <summary>
        /// The only dependency, set once by the constructor and shared by every method, so all
        /// calls on a broker instance go through the same context.
        /// </summary>
        private readonly BionicDbContext bionicDbContext;

        /// <summary>
        /// Returns the context's IQueryable untouched, so any Where or OrderBy the caller adds is
        /// composed onto it rather than applied here.
        /// </summary>
        public IQueryable<Client> SelectAllClients() =>
            this.bionicDbContext.SelectAll<Client>();

        /// <summary>
        /// The key is a string for every entity here, and whatever the context yields for a missing
        /// key passes straight through, since this class checks nothing.
        /// </summary>
        public async ValueTask<Client> SelectClientByIdAsync(string clientId) =>
            await this.bionicDbContext.SelectAsync<Client>(clientId);

        /// <summary>
        /// Each write awaits the context and returns its result; an exception from the context
        /// surfaces when the caller awaits this ValueTask, which like any ValueTask should be
        /// awaited once.
        /// </summary>
        public async ValueTask<Client> InsertClientAsync(Client client) =>
            await this.bionicDbContext.InsertAsync<Client>(client);

        public async ValueTask<Client> UpdateClientAsync(Client client) =>
            await this.bionicDbContext.UpdateAsync<Client>(client);

        public async ValueTask<Client> DeleteClientAsync(Client client) =>
            await this.bionicDbContext.DeleteAsync<Client>(client);

        /// <summary>
        /// Placement among the members has no effect; it only stores the context, with no null
        /// check, so a null argument fails on the first method call.
        /// </summary>
        public SysaNexStorageBroker(BionicDbContext bionicDbContext) =>
            this.bionicDbContext = bionicDbContext;

        public IQueryable<Customer> SelectAllCustomers() =>
            this.bionicDbContext.SelectAll<Customer>();

        /// <summary>
        /// Customer members declare nullable results where the same-shaped calls for other entities
        /// do not, so callers are told to null-check customers.
        /// </summary>
        public async ValueTask<Customer?> SelectCustomerByIdAsync(string customerId) =>
            await this.bionicDbContext.SelectAsync<Customer>(customerId);

        public async ValueTask<Customer> InsertCustomerAsync(Customer customer) =>
            await this.bionicDbContext.InsertAsync<Customer>(customer);

        /// <summary>
        /// Update and delete also return Customer?, so a null check is expected after these writes
        /// too.
        /// </summary>
        public async ValueTask<Customer?> UpdateCustomerAsync(Customer customer) =>
            await this.bionicDbContext.UpdateAsync<Customer>(customer);

        public async ValueTask<Customer?> DeleteCustomerAsync(Customer customer) =>
            await this.bionicDbContext.DeleteAsync<Customer>(customer);

        /// <summary>
        /// Document is one of the types with list overloads for insert and update, while delete
        /// stays single-entity.
        /// </summary>
        public IQueryable<Document> SelectAllDocuments() =>
            this.bionicDbContext.SelectAll<Document>();

        public async ValueTask<Document> SelectDocumentByIdAsync(string documentId) =>
            await this.bionicDbContext.SelectAsync<Document>(documentId);

        public async ValueTask<Document> InsertDocumentAsync(Document document) =>
            await this.bionicDbContext.InsertAsync<Document>(document);

        /// <summary>
        /// Passes the whole list to the list overload of InsertAsync in one call rather than
        /// looping, and returns the list the context hands back.
        /// </summary>
        public async ValueTask<List<Document>> InsertDocumentsAsync(List<Document> documents) =>
            await this.bionicDbContext.InsertAsync<Document>(documents);

        public async ValueTask<Document> UpdateDocumentAsync(Document document) =>
            await this.bionicDbContext.UpdateAsync<Document>(document);

        /// <summary>
        /// Batch counterpart of UpdateDocumentAsync, again one context call with the full list.
        /// </summary>
        public async ValueTask<List<Document>> UpdateDocumentsAsync(List<Document> documents) =>
            await this.bionicDbContext.UpdateAsync<Document>(documents);

        public async ValueTask<Document> DeleteDocumentAsync(Document document) =>
            await this.bionicDbContext.DeleteAsync<Document>(document);

        /// <summary>
        /// Event follows the plain single-entity pattern with no list overloads.
        /// </summary>
        public IQueryable<Event> SelectAllEvents() =>
            this.bionicDbContext.SelectAll<Event>();

        public async ValueTask<Event> SelectEventByIdAsync(string eventId) =>
            await this.bionicDbContext.SelectAsync<Event>(eventId);

        /// <summary>
        /// The @ prefix lets the keyword event serve as a parameter name.
        /// </summary>
        public async ValueTask<Event> InsertEventAsync(Event @event) =>
            await this.bionicDbContext.InsertAsync<Event>(@event);

        public async ValueTask<Event> UpdateEventAsync(Event @event) =>
            await this.bionicDbContext.UpdateAsync<Event>(@event);

        public async ValueTask<Event> DeleteEventAsync(Event @event) =>
            await this.bionicDbContext.DeleteAsync<Event>(@event);

        /// <summary>
        /// Language has only a bulk read and inserts, with no lookup by key, update or delete
        /// exposed.
        /// </summary>
        public IQueryable<Language> SelectAllLanguages() =>
            this.bionicDbContext.SelectAll<Language>();

        public async ValueTask<Language> InsertLanguageAsync(Language language) =>
            await this.bionicDbContext.InsertAsync<Language>(language);

        /// <summary>
        /// List insert for languages, forwarded in a single context call like the other list
        /// overloads.
        /// </summary>
        public async ValueTask<List<Language>> InsertLanguagesAsync(List<Language> languages) =>
            await this.bionicDbContext.InsertAsync<Language>(languages);

        /// <summary>
        /// Peripheral offers the full set of single-entity operations but no list overloads.
        /// </summary>
        public IQueryable<Peripheral> SelectAllPeripherals() =>
            this.bionicDbContext.SelectAll<Peripheral>();

        public async ValueTask<Peripheral> SelectPeripheralByIdAsync(string peripheralId) =>
            await this.bionicDbContext.SelectAsync<Peripheral>(peripheralId);

        public async ValueTask<Peripheral> InsertPeripheralAsync(Peripheral peripheral) =>
            await this.bionicDbContext.InsertAsync<Peripheral>(peripheral);

        public async ValueTask<Peripheral> DeletePeripheralAsync(Peripheral peripheral) =>
            await this.bionicDbContext.DeleteAsync<Peripheral>(peripheral);

        public async ValueTask<Peripheral> UpdatePeripheralAsync(Peripheral peripheral) =>
            await this.bionicDbContext.UpdateAsync<Peripheral>(peripheral);

        /// <summary>
        /// Setting follows the single-entity pattern: read all, read by key, insert, update and
        /// delete.
        /// </summary>
        public IQueryable<Setting> SelectAllSettings() =>
            this.bionicDbContext.SelectAll<Setting>();

        public async ValueTask<Setting> SelectSettingByIdAsync(string settingId) =>
            await this.bionicDbContext.SelectAsync<Setting>(settingId);

        public async ValueTask<Setting> InsertSettingAsync(Setting setting) =>
            await this.bionicDbContext.InsertAsync<Setting>(setting);

        public async ValueTask<Setting> UpdateSettingAsync(Setting setting) =>
            await this.bionicDbContext.UpdateAsync<Setting>(setting);

        public async ValueTask<Setting> DeleteSettingAsync(Setting setting) =>
            await this.bionicDbContext.DeleteAsync<Setting>(setting);

        /// <summary>
        /// Test results support both single and list forms of insert and update, like documents.
        /// </summary>
        public IQueryable<TestResult> SelectAllTestResults() =>
            this.bionicDbContext.SelectAll<TestResult>();

        public async ValueTask<TestResult> SelectTestResultByIdAsync(string testResultId) =>
            await this.bionicDbContext.SelectAsync<TestResult>(testResultId);

        public async ValueTask<TestResult> InsertTestResultAsync(TestResult testResult) =>
            await this.bionicDbContext.InsertAsync<TestResult>(testResult);

        public async ValueTask<List<TestResult>> InsertTestResultsAsync(List<TestResult> testResults) =>
            await this.bionicDbContext.InsertAsync<TestResult>(testResults);

        public async ValueTask<TestResult> UpdateTestResultAsync(TestResult testResult) =>
            await this.bionicDbContext.UpdateAsync<TestResult>(testResult);

        public async ValueTask<List<TestResult>> UpdateTestResultsAsync(List<TestResult> testResults) =>
            await this.bionicDbContext.UpdateAsync<TestResult>(testResults);

        public async ValueTask<TestResult> DeleteTestResultAsync(TestResult testResult) =>
            await this.bionicDbContext.DeleteAsync<TestResult>(testResult);

        /// <summary>
        /// The only member for suite results: insert alone, returning a nullable value, with
        /// nothing here to read, change or remove them.
        /// </summary>
        public async ValueTask<TestSuiteResult?> InsertTestSuiteResultAsync(TestSuiteResult testSuiteResult) =>
            await this.bionicDbContext.InsertAsync<TestSuiteResult>(testSuiteResult);

        /// <summary>
        /// Translations, variables and variable types repeat one pattern: single and list insert
        /// and update, single delete.
        /// </summary>
        public IQueryable<Translation> SelectAllTranslations() =>
            this.bionicDbContext.SelectAll<Translation>();

        public async ValueTask<Translation> SelectTranslationByIdAsync(string translationId) =>
            await this.bionicDbContext.SelectAsync<Translation>(translationId);

        public async ValueTask<Translation> InsertTranslationAsync(Translation translation) =>
            await this.bionicDbContext.InsertAsync<Translation>(translation);

        public async ValueTask<List<Translation>> InsertTranslationsAsync(List<Translation> translations) =>
            await this.bionicDbContext.InsertAsync<Translation>(translations);

        public async ValueTask<Translation> UpdateTranslationAsync(Translation translation) =>
            await this.bionicDbContext.UpdateAsync<Translation>(translation);

        public async ValueTask<List<Translation>> UpdateTranslationsAsync(List<Translation> translations) =>
            await this.bionicDbContext.UpdateAsync<Translation>(translations);

        public async ValueTask<Translation> DeleteTranslationAsync(Translation translation) =>
            await this.bionicDbContext.DeleteAsync<Translation>(translation);

        /// <summary>
        /// Translation terms get single-entity operations only.
        /// </summary>
        public IQueryable<TranslationTerm> SelectAllTranslationTerms() =>
            this.bionicDbContext.SelectAll<TranslationTerm>();

        public async ValueTask<TranslationTerm> SelectTranslationTermByIdAsync(string translationTermId) =>
            await this.bionicDbContext.SelectAsync<TranslationTerm>(translationTermId);

        public async ValueTask<TranslationTerm> InsertTranslationTermAsync(TranslationTerm translationTerm) =>
            await this.bionicDbContext.InsertAsync<TranslationTerm>(translationTerm);

        public async ValueTask<TranslationTerm> UpdateTranslationTermAsync(TranslationTerm translationTerm) =>
            await this.bionicDbContext.UpdateAsync<TranslationTerm>(translationTerm);

        public async ValueTask<TranslationTerm> DeleteTranslationTermAsync(TranslationTerm translationTerm) =>
            await this.bionicDbContext.DeleteAsync<TranslationTerm>(translationTerm);

        /// <summary>
        /// User follows the plain single-entity pattern with no list overloads.
        /// </summary>
        public IQueryable<User> SelectAllUsers() =>
            this.bionicDbContext.SelectAll<User>();

        public async ValueTask<User> SelectUserByIdAsync(string userId) =>
            await this.bionicDbContext.SelectAsync<User>(userId);

        public async ValueTask<User> InsertUserAsync(User user) =>
            await this.bionicDbContext.InsertAsync<User>(user);

        public async ValueTask<User> UpdateUserAsync(User user) =>
            await this.bionicDbContext.UpdateAsync<User>(user);

        public async ValueTask<User> DeleteUserAsync(User user) =>
            await this.bionicDbContext.DeleteAsync<User>(user);

        /// <summary>
        /// Variables support list forms for insert and update alongside the single calls.
        /// </summary>
        public IQueryable<Variable> SelectAllVariables() =>
            this.bionicDbContext.SelectAll<Variable>();

        public async ValueTask<Variable> SelectVariableByIdAsync(string variableId) =>
            await this.bionicDbContext.SelectAsync<Variable>(variableId);

        public async ValueTask<Variable> InsertVariableAsync(Variable variable) =>
            await this.bionicDbContext.InsertAsync<Variable>(variable);

        /// <summary>
        /// Like every list overload here, an empty or null list is handed to the context as is, and
        /// this class adds no check of its own.
        /// </summary>
        public async ValueTask<List<Variable>> InsertVariablesAsync(List<Variable> variables) =>
            await this.bionicDbContext.InsertAsync<Variable>(variables);

        public async ValueTask<Variable> UpdateVariableAsync(Variable variable) =>
            await this.bionicDbContext.UpdateAsync<Variable>(variable);

        public async ValueTask<List<Variable>> UpdateVariablesAsync(List<Variable> variables) =>
            await this.bionicDbContext.UpdateAsync<Variable>(variables);

        public async ValueTask<Variable> DeleteVariableAsync(Variable variable) =>
            await this.bionicDbContext.DeleteAsync<Variable>(variable);

        /// <summary>
        /// Variable types mirror variables, with list forms for insert and update.
        /// </summary>
        public IQueryable<VariableType> SelectAllVariableTypes() =>
            this.bionicDbContext.SelectAll<VariableType>();

        public async ValueTask<VariableType> SelectVariableTypeByIdAsync(string variableTypeId) =>
            await this.bionicDbContext.SelectAsync<VariableType>(variableTypeId);

        public async ValueTask<VariableType> InsertVariableTypeAsync(VariableType variableType) =>
            await this.bionicDbContext.InsertAsync<VariableType>(variableType);

        public async ValueTask<List<VariableType>> InsertVariableTypesAsync(List<VariableType> variableTypes) =>
            await this.bionicDbContext.InsertAsync<VariableType>(variableTypes);

        public async ValueTask<VariableType> UpdateVariableTypeAsync(VariableType variableType) =>
            await this.bionicDbContext.UpdateAsync<VariableType>(variableType);

        public async ValueTask<List<VariableType>> UpdateVariableTypesAsync(List<VariableType> variableTypes) =>
            await this.bionicDbContext.UpdateAsync<VariableType>(variableTypes);

        /// <summary>
        /// Deletion is one entity at a time for every type in this broker, as no list delete
        /// exists.
        /// </summary>
        public async ValueTask<VariableType> DeleteVariableTypeAsync(VariableType variableType) =>
            await this.bionicDbContext.DeleteAsync<VariableType>(variableType);
    }
}
