/*
 * Static helpers for success, warning, error and information toasts that post their work to the
 * main thread, so they can be called from any thread. The localized variants translate message and
 * description through a localization broker before delegating to the plain ones. That broker is
 * resolved lazily from the platform application's services and cached once found.
 */
using Microsoft.Maui.ApplicationModel;
using System;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Dalreren.Sysanex.Common.Brokers.Localizations;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Toasts
{
    public static class ToastBroker
    {
        private const string SuccessToastIcon = "succes_toast_icon_24px.svg";
        private const string WarningToastIcon = "warning_toast_icon_24px.svg";
        private const string ErrorToastIcon = "error_toast_icon_24px.svg";
        private const string InformationToastIcon = "information_toast_icon_24px.svg";

        private static ILocalizationBroker clientImplementation;

        /// <summary>
        /// BeginInvokeOnMainThread only queues the work, so this returns before anything runs. Any
        /// exception raised while queuing is swallowed.
        /// </summary>
        public static void ShowSuccessToast(string message, string description = null)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    
                });
            }
            catch { }
        }

        public static void ShowWarningToast(string message, string description = null)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    
                });
            }
            catch { }
        }

        public static void ShowErrorToast(string message, string description = null)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    
                });
            }
            catch { }
        }

        /// <summary>
        /// Unlike the other three show methods, an exception raised while queuing is rethrown to
        /// the caller.
        /// </summary>
        public static void ShowInformationToast(string message, string description = null)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                  
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void ShowLocalizedErrorToast(string message, string description = null)
        {
            // A null or empty description is passed on as null rather than localized. The message
            // is localized whenever a broker is available.
            ShowErrorToast(LocalizeMessage(message), string.IsNullOrEmpty(description) ? null : LocalizeMessage(description));
        }

        public static void ShowLocalizedWarningToast(string message, string description = null)
        {
            ShowWarningToast(LocalizeMessage(message), string.IsNullOrEmpty(description) ? null : LocalizeMessage(description));
        }

        public static void ShowLocalizedSuccessToast(string message, string description = null)
        {
            ShowSuccessToast(LocalizeMessage(message), string.IsNullOrEmpty(description) ? null : LocalizeMessage(description));
        }

        public static void ShowLocalizedInformationToast(string message, string description = null)
        {
            ShowInformationToast(LocalizeMessage(message), string.IsNullOrEmpty(description) ? null : LocalizeMessage(description));
        }

        /// <summary>
        /// While no platform application exists, the result is null, ??= stores null, and the next
        /// read tries again; once found, the broker is kept. GetRequiredService throws if no
        /// ILocalizationBroker is registered.
        /// </summary>
        public static ILocalizationBroker Client =>
            clientImplementation ??= IPlatformApplication.Current?.Services.GetRequiredService<ILocalizationBroker>();

        /// <summary>
        /// Without a broker, the text is returned unchanged, so localized toasts show the
        /// untranslated text.
        /// </summary>
        private static string LocalizeMessage(string message)
        {
            if (Client is null)
            {
                return message;
            }
            else
            {
                return Client.LocalizeString(message);
            }
        }
    }
}
