/*
 * View model for a language picker: it loads the supported languages, puts the current one first
 * and preselects it, then saves the chosen language. It then either makes the startup page the new
 * navigation root or goes back. Navigation and localization services come from the running app's
 * service container rather than the constructor's parameters.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Models;
using PelteMex.Brokers.Navigations;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Views.Pages;
using Syncfusion.Maui.Primitives;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace PelteMex.ViewModels
{
    public partial class LocalizationViewModel : ObservableObject
    {
        private readonly ILocalizationService localizationService;
        private readonly INavigationBroker navigationBroker;

        [ObservableProperty]
        private List<Language> languages;

        [ObservableProperty]
        private Language selectedLanguage;


        /// <summary>
        /// Parameterless so the view can create it; GetRequiredService throws if either service is
        /// unregistered, and the app must already be built.
        /// </summary>
        public LocalizationViewModel()
        {
            this.navigationBroker =
                IPlatformApplication.Current.Services.GetRequiredService<INavigationBroker>();

            this.localizationService =
                IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();
        }


        [RelayCommand]
        public async Task FetchLanguagesAsync()
        {
            // Forces a yield, so the work below runs asynchronously rather than on the caller's
            // synchronous path.
            await Task.CompletedTask.ConfigureAwait(ConfigureAwaitOptions.ForceYielding);

            List<Language> languages =
                await this.localizationService.GetSupportedLanguagesAsync();

            var currentLanguage = this.localizationService.GetCurrentLanguage();

            // First throws if the current language's Id is missing from the list. For example,
            // with [en, fr, de] and current fr, the list becomes [fr, en, de].
            var language = languages.First(l => l.Id == currentLanguage.Id);

            languages.Remove(language);

            languages.Insert(0, language);

            this.Languages = languages;

            // Select the first language in the picker
            this.SelectedLanguage = languages.First();
        }

        /// <summary>
        /// Saves the choice and then resets the navigation stack to the startup page.
        /// </summary>
        [RelayCommand]
        public async Task SelectLanguage()
        {
            // Set the current language to the selected language
            this.localizationService.SetCurrentLanguage(this.SelectedLanguage);

            // Navigate to the ApplicationStartupPage
            await this.NavigateToApplicationStartupPageAsync();
        }

        /// <summary>
        /// Saves the choice like SelectLanguage but returns to the previous page instead.
        /// </summary>
        [RelayCommand]
        public async Task ChangeLanguage()
        {
            // Set the current language to the selected language
            this.localizationService.SetCurrentLanguage(this.SelectedLanguage);

            // Navigate back to the previous page
            await this.navigationBroker.NavigateBackAsync();
        }

        [RelayCommand]
        public async Task NavigateToApplicationStartupPageAsync() =>
            await this.navigationBroker.NavigateToNewRootAsync(typeof(ApplicationStartupPage));

        [RelayCommand]
        public async Task NavigateBackAsync() => await this.navigationBroker.NavigateBackAsync();
    }
}
