/*
 * Supplies icons to the UI in two forms: vector geometries built by parsing SVG-style path strings
 * through one shared PathGeometryConverter, and image file names kept as string fields. Each
 * geometry property is expression-bodied, so every read runs the converter again and casts its
 * result to Geometry instead of returning a cached object. Callers therefore get a fresh Geometry
 * on each access and can hold it without sharing it with other controls. The string fields only
 * name files; turning a name into an image is left to whatever control receives it. The converter
 * is the only state, and the runtime initializes it before any property reads it.
 */
using Microsoft
.Maui
.Controls
.Shapes
;


namespace Dalreren
.Sysanex
.Common
.Maui
.Utils
;

/// <summary>
/// Static and with no state besides the converter, so every member is read directly as
/// BionicIcon.Name with no instance to create or dispose.
/// </summary>
public static class BionicIcon
{
    /// <summary>
    /// A shared instance of <see cref="PathGeometryConverter"/> used to convert
    /// invariant string path data (typically from XAML) into a <see cref="Geometry"/> object
    /// that can be bound or used programmatically in .NET MAUI.
    /// </summary>
    private static readonly PathGeometryConverter pathConverter = new();

    /// <summary>
    /// Gets the geometry for a checkmark icon (`M13.8041 4.19526...`) represented as an SVG path.
    /// </summary>
    public static Geometry CheckmarkPath => (Geometry)pathConverter.ConvertFromInvariantString(
        "M13.8041 4.19526C14.0644 4.45561 14.0644 4.87772 13.8041 5.13807L7.13742 11.8047C6.87707 12.0651 6.45496 12.0651 6.19461 11.8047L2.86128 8.4714C2.60093 8.21106 2.60093 7.78894 2.86128 7.5286C3.12163 7.26825 3.54374 7.26825 3.80409 7.5286L6.66602 10.3905L12.8613 4.19526C13.1216 3.93491 13.5437 3.93491 13.8041 4.19526Z"
    );

    /// <summary>
    /// Gets the geometry for an "eye open" icon (`M1 9.4C1 9.4 4.6 1 13 1...`) represented as an SVG path.
    /// </summary>
    public static Geometry EyeOnPath => (Geometry)pathConverter.ConvertFromInvariantString(
        "M1 9.4C1 9.4 4.6 1 13 1C21.4 1 25 9.4 25 9.4C25 9.4 21.4 17.8 13 17.8C4.6 17.8 1 9.4 1 9.4Z " +
        "M13.0023 12.9998C14.9906 12.9998 16.6023 11.388 16.6023 9.3998C16.6023 7.41158 14.9906 5.7998 13.0023 5.7998C11.0141 5.7998 9.40234 7.41158 9.40234 9.3998C9.40234 11.388 11.0141 12.9998 13.0023 12.9998Z"
    );

    /// <summary>
    /// Gets the geometry for an "eye closed" icon (`M10.4583 10.4561...`) represented as an SVG path.
    /// </summary>
    public static Geometry EyeOffPath => (Geometry)pathConverter.ConvertFromInvariantString(
        "M10.4583 10.4561C10.1046 10.7856 9.8209 11.1831 9.62414 11.6246C9.42739 12.0662 9.32159 12.5429 9.31306 13.0263C9.30453 13.5096 9.39345 13.9898 9.5745 14.438C9.75556 14.8863 10.025 15.2935 10.3669 15.6353C10.7087 15.9772 11.1159 16.2466 11.5642 16.4277C12.0124 16.6088 12.4926 16.6977 12.9759 16.6891C13.4593 16.6806 13.936 16.5748 14.3776 16.3781C14.8192 16.1813 15.2166 15.8976 15.5462 15.5439M11.4805 4.69658C11.986 4.6336 12.495 4.60154 13.0044 4.60059C21.4042 4.60059 25.0042 13.0004 25.0042 13.0004C24.4677 14.1489 23.7948 15.2287 23.0002 16.2163M6.53187 6.53223C4.14543 8.15774 2.23582 10.3904 1 13.0001C1 13.0001 4.59992 21.3999 12.9997 21.3999C15.2988 21.406 17.5486 20.734 19.4676 19.4679M1 1L24.9994 24.9994"
    );

    /// <summary>
    /// Gets the geometry for a smaller checkmark icon (`M5.62371 0.0017...`) used to represent a compliant validation.
    /// </summary>
    public static Geometry CompliantValidationCheckmarkPath => (Geometry)pathConverter.ConvertFromInvariantString(
        "M5.62371 0.00179953C5.50099 0.00179953 5.43998 0.0649972 5.43998 0.128905L2.49823 4.63511L1.14904 3.23908C1.08156 3.20769 1.00843 3.19146 0.934461 3.19146C0.860491 3.19146 0.787359 3.20769 0.719881 3.23908L0.045973 3.9371C0.0156682 4.00699 0 4.08274 0 4.15935C0 4.23597 0.0156682 4.31172 0.045973 4.38161L2.00668 6.41246C2.15655 6.5589 2.34985 6.64849 2.55513 6.66667H2.61615C2.72613 6.66669 2.83428 6.63753 2.93029 6.58197C3.0263 6.5264 3.10697 6.44629 3.16459 6.34926L6.60406 1.08113C6.62865 1.04793 6.64658 1.00998 6.65681 0.9695C6.66703 0.92902 6.66933 0.886831 6.66358 0.845416C6.65783 0.804 6.64415 0.764193 6.62333 0.728335C6.60251 0.692477 6.57498 0.661293 6.54236 0.636616L5.80744 0.0649972C5.78329 0.0409549 5.75426 0.0228037 5.72247 0.0118698C5.69069 0.000935815 5.65694 -0.00250472 5.62371 0.00179953V0.00179953Z"
    );

    /// <summary>
    /// The names below are static readonly fields, not constants, so their values are fixed when
    /// the class is initialized. They cannot appear where C# requires a compile-time constant, such
    /// as attribute arguments or switch case labels. The extension is part of each value, and a
    /// consumer that matches files by name needs it exactly as written here.
    /// </summary>
    public static readonly string ContactUsSource = "ic_contact_us.png";
    public static readonly string LanguagesSource = "ic_languages.png";
    /// <summary>
    /// One of three values in this list ending in .svg, alongside SplashScreenLoaderSource and
    /// SplashScreenLogoSource; every other value ends in .png.
    /// </summary>
    public static readonly string AddFABSource = "ic_add_fab.svg";
    public static readonly string CalendarIcon = "calendar.png";
    public static readonly string ContactUsConfirmationSource = "ic_contact_us_confirmation.png";
    public static readonly string PatientSource = "ic_patient.png";
    public static readonly string BriefcaseMedicalSource = "briefcase_medical.png";
    public static readonly string ConnectedIcon = "connected.png";
    public static readonly string DisconnnectedIcon = "disconnected.png";
    public static readonly string ChevronRightSource = "ic_chevron_right.png";
    /// <summary>
    /// Holds the same file name as ChevronUpDownSource further down, so both fields resolve to one
    /// image and a change to that file affects both.
    /// </summary>
    public static readonly string ChevronUpAndDownSource = "ic_chevrons_up_down.png";
    public static readonly string GrantPermissionSource = "grant_permission.png";
    /// <summary>
    /// Its value differs from ChevronDownSource by one letter, so the two fields name separate
    /// files and renaming one file does not affect the other field.
    /// </summary>
    public static readonly string DownArrowIcon = "ic_checron_down.png";
    public static readonly string ChevronDownSource = "ic_chevron_down.png";
    public static readonly string CloseIconSource = "ic_close.png";
    public static readonly string BackArrowSource = "ic_arrow_back.png";
    public static readonly string SplashScreenLoaderSource = "ic_splashscreen_loader.svg";
    public static readonly string CheckIcon = "ic_check.png";
    public static readonly string SplashScreenLogoSource = "ic_logo_dalreren.svg";
    public static readonly string SearchIcon = "search.png";
    public static readonly string TermsAndConditionSource = "ic_termsconditions.png";
    public static readonly string PrivacySource = "ic_privacy.png";
    public static readonly string NoInternetConnectionIcon = "no_internet_connection.png";
    public static readonly string LinkExpiredIcon = "link_expired.png";
    public static readonly string WelcomePageImage = "welcome_image.png";

    /// <summary>
    /// Illustration images for account and authentication screens; five of these seven values carry
    /// an _illustration suffix, while QuestionMarkSource and NoRecordRequestAccessSource do not.
    /// </summary>
    public static readonly string CheckYourMailSource = "check_your_mail_illustration.png";
    public static readonly string PasswordChangedSource = "password_changed_illustration.png";
    public static readonly string PasswordLockedSource = "password_locked_illustration.png";
    public static readonly string QuestionMarkSource = "question_mark.png";
    public static readonly string NoRecordRequestAccessSource = "no_record_request_access.png";
    public static readonly string BiomicAuthenticationSource = "biometric_authentication_illustration.png";
    public static readonly string FallbackAuthenticationSource = "fallback_authentication_illustration.png";

    public static readonly string ArrowFrontSource = "ic_arrow_front.png";
    /// <summary>
    /// Field and file names diverge here: AddPatientSource resolves to assign.png and
    /// AddPatientDeviceSource to ic_add.png, so search by value, not by field name, when replacing
    /// these images.
    /// </summary>
    public static readonly string AddPatientSource = "assign.png";
    public static readonly string AddPatientDeviceSource = "ic_add.png";
    public static readonly string ConnectSource = "ic_connect.png";

    public static readonly string AutoAdjustSource = "auto_adjust_icon.png";
    public static readonly string ChevronUpDownSource = "ic_chevrons_up_down.png";
    public static readonly string PlaceholderSource = "placeholder.png";
    public static readonly string MoreSource = "ic_more.png";
    public static readonly string ReloadSource = "ic_reload.png";
    public static readonly string BookSource = "book.png";
    public static readonly string ExternalLinkSource = "ic_external_link.png";
    public static readonly string DeviceSource = "ic_device.png";
    public static readonly string EditSource = "ic_edit.png";
    public static readonly string InformationSource = "ic_information_note.png";
    public static readonly string QuickConnectSource = "ic_quick_connect.png";
    public static readonly string RemoveSource = "ic_delete.png";
    public static readonly string WarningSource = "ic_warning.png";

    public static readonly string SettingsSource = "ic_settings.png";
    /// <summary>
    /// IntialSetupSource and InitialSetupSource further down hold different values,
    /// ic_intial_setup.png and ic_initialsetup.png, so they name two separate files. Check which
    /// field a screen reads before changing or removing either one.
    /// </summary>
    public static readonly string IntialSetupSource = "ic_intial_setup.png";
    public static readonly string AdvanceSettingSource = "ic_advance_setting.png";
    public static readonly string UserPreferenceSource = "ic_user_preference.png";
    public static readonly string FirmwareSource = "ic_firmware.png";
    public static readonly string UpdateSource = "ic_update.png";
    public static readonly string ProTipSource = "ic_protip.png";
    /// <summary>
    /// Success and failure outcomes of copying settings use separate files, ic_copy.png for success
    /// and ic_copy_failed.png for failure.
    /// </summary>
    public static readonly string CopySettingsSuccessSource = "ic_copy.png";
    public static readonly string CopySettingsFailedSource = "ic_copy_failed.png";
    public static readonly string AutoAdjustmentSettingSource = "auto_adjustment_illustration.png";
    public static readonly string CalibrationSettingSource = "calibration_illustration.png";

    public static readonly string SettingHistory = "ic_setting_history.png";

    /// <summary>
    /// Tablet and mobile variants are separate files; choosing between them, for example with
    /// BionicAppUtils.IsPhone, is left to the code that reads these fields.
    /// </summary>
    public static readonly string PatientTabsTablet = "patient_tabs_tablet.png";
    public static readonly string PatientTabsMobile = "patient_tabs_mobile.png";
    public static readonly string PatientExercisesMobile = "patient_exercises_mobile.png";
    public static readonly string PatientExercisesTablet = "patient_exercises_tablet.png";
    public static readonly string ArrowRightSource = "arrow_right.png";

    public static readonly string SettingsShare = "settings_share.png";
    public static readonly string Fullscreen = "ic_fullscreen.png";

    public static readonly string MinusSource = "ic_minus.png";
    public static readonly string PlusSource = "ic_plus.png";
    /// <summary>
    /// Not interchangeable with IntialSetupSource above; the two field names differ by one letter
    /// and their values point to different images.
    /// </summary>
    public static readonly string InitialSetupSource = "ic_initialsetup.png";

    public static readonly string DoneSource = "done.png";
    public static readonly string LogoutSource = "ic_logout.png";

    /// <summary>
    /// LoaderSource names a .png file and is distinct from SplashScreenLoaderSource, which names an
    /// .svg file, so the two loader images can be changed independently.
    /// </summary>
    public static readonly string LoaderSource = "ic_loader.png";
    public static readonly string UserSource = "ic_user.png";
}
