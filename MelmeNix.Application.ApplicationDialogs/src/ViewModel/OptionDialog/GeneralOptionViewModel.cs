/*
 * Backs the General tab of the options dialog. It loads the user's startup, exit, channel-name,
 * developer-mode and language preferences into bindable properties, offers the theme and language
 * lists, and writes the choices back on Save. The constructor runs Initialize, which fills the
 * properties through their setters and then clears IsDirty. The view's LoadedCommand later runs
 * Loaded, which reloads the stored settings but keeps any value held in a nullable shadow field.
 * The preference setters copy their value into that shadow field. Save writes shadow ?? current
 * property to IUserSettings (the channel-name flag goes to IUserSettingsExtension) and then saves
 * custom options through the base class.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    using System;

    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using MelmeNix.Application.ApplicationDialogs.Model;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.OEMInterfaces.CustomOptions;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Services;
    using MelmeNix.Application.UiAutomation;

    using Cinch;

    using CommonServiceLocator;

    /// <summary>
    /// Exported to MEF under the contract name GeneralOptionViewModel as an IOptionDialogTab.
    /// NonShared creation gives every import a new instance, so its shadow fields and dirty flag
    /// start empty.
    /// </summary>
    [Export("GeneralOptionViewModel", typeof(IOptionDialogTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GeneralOptionViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        #region Constructors

        [ImportingConstructor]
        public GeneralOptionViewModel(ILocalizeService localizeService,
                                      IUserSettings userSettings,
                                      IUserSettingsExtension userSettingsExtension,
                                      IApplicationLanguagesService applicationLanguagesService,
                                      ILoggingService loggingService)
            : base("General", loggingService)
        {
            this._localizeService = localizeService;
            this._userSettings = userSettings;
            this._userSettingsExtension = userSettingsExtension;
            this._applicationLanguagesService = applicationLanguagesService;

            // Both lists must exist before Initialize, which clears and fills them. Nothing in
            // this class replaces them afterwards, so bindings to them keep pointing at the same
            // collections.
            this.ApplicationThemes = new ObservableCollection<ApplicationThemeInfo>();
            this.ApplicationLanguages = new ObservableCollection<ApplicationLanguageInfo>();

            Title = "OptionDialog_TabHeader_General";

            // Runs the setters with stored values, which can mark the tab dirty and fill shadow
            // fields, then builds the lists and clears IsDirty at its end.
            this.Initialize();

            this.LoadedCommand = new SimpleCommand<object, object>(this.Loaded);

            // Resolved from the global service locator, not injected. Its application name fills
            // the single format placeholder of the localized description that becomes TitleText.
            IOEMSettings appSetting = ServiceLocator.Current.GetInstance<IOEMSettings>();
            this.TitleText = String.Format(CultureInfo.CurrentCulture,
                localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "GeneralOptions_Text_Description"), appSetting.ApplicationName);

            AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.GeneralTab;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only Loaded assigns this, always together with BeforeSwitchTipVisibility and with the
        /// opposite value, so exactly one of the two tips is Visible after the tab loads.
        /// </summary>
        public Visibility AfterSwitchTipVisibility
        {
            get
            {
                return this._afterSwitchTipVisibility;
            }
            set
            {
                this._afterSwitchTipVisibility = value;
                this.NotifyPropertyChanged(this._afterSwitchTipVisibilityArgs);
            }
        }

        public ObservableCollection<ApplicationLanguageInfo> ApplicationLanguages { get; private set; }

        public ObservableCollection<ApplicationThemeInfo> ApplicationThemes { get; private set; }

        public Visibility BeforeSwitchTipVisibility
        {
            get
            {
                return this._beforeSwitchTipVisibility;
            }
            set
            {
                this._beforeSwitchTipVisibility = value;
                this.NotifyPropertyChanged(this._beforeSwitchTipVisibilityArgs);
            }
        }

        /// <summary>
        /// The equality guard means assigning the current value neither fills the shadow field nor
        /// marks the tab dirty. For example, Initialize assigning a stored false to the initial
        /// false leaves _isAskBeforeExitTemporary null.
        /// </summary>
        public bool IsAskBeforeExit
        {
            get
            {
                return this._isAskBeforeExit;
            }
            set
            {
                if (this._isAskBeforeExit != value)
                {
                    this._isAskBeforeExitTemporary = value;
                    this._isAskBeforeExit = value;
                    this.IsDirty = true;
                    this.NotifyPropertyChanged(this._isAskBeforeExitArgs);
                }
            }
        }

        /// <summary>
        /// Set by every preference setter, including those called from Initialize and Loaded; only
        /// Initialize clears it. A pending change of the tab's custom options counts as well.
        /// </summary>
        public bool IsDirty
        {
            get { return this._isDirty || (this.CustomOptions != null && this.CustomOptions.ViewModel != null && this.CustomOptions.ViewModel.IsDirty); }
            protected set { this._isDirty = value; }
        }

        /// <summary>
        /// Unlike the other flags, this setter has no equality guard. Every assignment, including
        /// the one from Initialize, fills the shadow field and sets IsDirty.
        /// </summary>
        public bool IsShowChannelNameInDeviceSummary
        {
            get
            {
                return this._isShowChannelNameInDeviceSummary;
            }
            set
            {
                this._isShowChannelNameInDeviceSummaryTemporary = value;
                this._isShowChannelNameInDeviceSummary = value;
                this.IsDirty = true;
                this.NotifyPropertyChanged(this._isShowChannelNameInDeviceSummaryArgs);
            }
        }

        public bool IsDtmDeveloperMode
        {
            get
            {
                return this._isDtmDeveloperMode;
            }
            set
            {
                if (this._isDtmDeveloperMode != value)
                {
                    this._isDtmDeveloperModeTemporary = value;
                    this._isDtmDeveloperMode = value;
                    this.IsDirty = true;
                    this.NotifyPropertyChanged(this._isDtmDeveloperModeArgs);
                }
            }
        }

        public bool IsShowStartScreen
        {
            get
            {
                return this._isShowStartScreen;
            }
            set
            {
                if (this._isShowStartScreen != value)
                {
                    this._isShowStartScreenTemporary = value;
                    this._isShowStartScreen = value;
                    this.IsDirty = true;
                    this.NotifyPropertyChanged(this._isShowStartScreenArgs);
                }
            }
        }

        public bool IsStartupMaximized
        {
            get
            {
                return this._isStartupMaximized;
            }
            set
            {
                if (this._isStartupMaximized != value)
                {
                    this._isStartupMaximizedTemporary = value;
                    this._isStartupMaximized = value;
                    this.IsDirty = true;
                    this.NotifyPropertyChanged(this._isStartUpMaximizedArgs);
                }
            }
        }

        public SolidColorBrush LanguageTipBackground
        {
            get
            {
                return this._languageTipBackground;
            }
            set
            {
                this._languageTipBackground = value;
                this.NotifyPropertyChanged(this._languageTipBackgroundArgs);
            }
        }

        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// Has no shadow field and does not refresh the language tip. Loaded decides from it which
        /// switch tip is visible, and Save does not read it.
        /// </summary>
        public ApplicationLanguageInfo NextLanguage
        {
            get
            {
                return this._nextLanguage;
            }
            set
            {
                this._nextLanguage = value;
                this.IsDirty = true;
                this.NotifyPropertyChanged(this._nextLanguageArgs);
            }
        }

        /// <summary>
        /// The language that Save may store. The setter records it in _selectedLanguageTemporary,
        /// which SaveNewCulture writes and Loaded prefers over the stored culture, and refreshes
        /// the tip text before notifying. Assigning null still stores null, and UpdateLanguageTip
        /// then leaves the tip unchanged.
        /// </summary>
        public ApplicationLanguageInfo SelectedLanguage
        {
            get
            {
                return this._selectedLanguage;
            }
            set
            {
                this._selectedLanguage = value;
                this._selectedLanguageTemporary = value;
                this.IsDirty = true;
                this.UpdateLanguageTip();
                this.NotifyPropertyChanged(this._selectedLanguageArgs);
            }
        }

        public string BeforeSwitchTip
        {
            get
            {
                return this._beforeSwitchTip;
            }
            set
            {
                this._beforeSwitchTip = value;
                this.NotifyPropertyChanged(this._beforeSwitchTipArgs);
            }
        }

        public string TitleText { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the culture first, then the five flags, each taking the shadow value when a
        /// setter has filled it and otherwise the current property, then calls IUserSettings.Save
        /// once. Custom options are saved last, and the base class logs their failures instead of
        /// throwing.
        /// </summary>
        public override void Save()
        {
            this.SaveNewCulture();
            this._userSettings.IsAskBeforeExit = this._isAskBeforeExitTemporary ?? this.IsAskBeforeExit;
            this._userSettings.IsShowStartScreen = this._isShowStartScreenTemporary ?? this.IsShowStartScreen;
            this._userSettings.IsStartUpMaximized = this._isStartupMaximizedTemporary ?? this.IsStartupMaximized;
            this._userSettingsExtension.EncapsulationIsShowChannelNameInDeviceSummary = this._isShowChannelNameInDeviceSummaryTemporary ?? this.IsShowChannelNameInDeviceSummary;
            this._userSettings.IsDtmDeveloperMode = this._isDtmDeveloperModeTemporary ?? this.IsDtmDeveloperMode;
            this._userSettings.Save();

            this.SaveCustomOptions();
        }

        /// <summary>
        ///     Get a list of the supported languages
        /// </summary>
        private void GetLanguageSource()
        {
            // Adds entries in the order AvailableLanguages yields them. Each key is a CultureInfo
            // whose Name becomes LanguageKey, the value compared with culture names elsewhere in
            // this class.
            foreach (var language in this._localizeService.AvailableLanguages)
            {
                bool whetherCultureAvailable = this.WhetherCultureAvailable(language.Key);
                // An installed culture shows the display name from the service. An uninstalled one
                // shows its English name cut before the first parenthesis, so "German (Germany)"
                // becomes "German"; a name with no '(' is kept whole, trimmed.
                string languageName = whetherCultureAvailable ? language.Value : language.Key.EnglishName.Split('(')[0].Trim();
                var applicationLanguageInfo = new ApplicationLanguageInfo(language.Key.Name, languageName, whetherCultureAvailable);
                this.ApplicationLanguages.Add(applicationLanguageInfo);
            }
        }

        /// <summary>
        /// The result decides both the displayed name and whether SaveNewCulture may store this
        /// language.
        /// </summary>
        private bool WhetherCultureAvailable(CultureInfo cultureInfo)
        {
            return this._applicationLanguagesService.CheckIsLanguageInstalled(cultureInfo);
        }

        /// <summary>
        ///     Get a list of the supported themes
        /// </summary>
        private void GetThemeSource()
        {
            string whiteTheme = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "ApplicationTheme_Name_WhiteTheme");
            string lightGrayTheme = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "ApplicationTheme_Name_LightGrayTheme");
            string darkGrayTheme = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "ApplicationTheme_Name_DarkGrayTheme");

            // Theme holds a fixed key that does not depend on the UI language, while ThemeName
            // holds the localized label. The list order is always White, LightGray, DarkGray.
            this.ApplicationThemes.Add(new ApplicationThemeInfo { ThemeName = whiteTheme, Theme = "White" });
            this.ApplicationThemes.Add(new ApplicationThemeInfo { ThemeName = lightGrayTheme, Theme = "LightGray" });
            this.ApplicationThemes.Add(new ApplicationThemeInfo { ThemeName = darkGrayTheme, Theme = "DarkGray" });
        }

        private void Initialize()
        {
            // Clearing first keeps a repeated call from duplicating list entries.
            this.ApplicationLanguages.Clear();
            this.ApplicationThemes.Clear();

            // Assigned through the setters so change notifications fire. As a side effect they may
            // mark the tab dirty and fill shadow fields, which is why IsDirty is reset below.
            this.IsAskBeforeExit = this._userSettings.IsAskBeforeExit;
            this.IsShowStartScreen = this._userSettings.IsShowStartScreen;
            this.IsStartupMaximized = this._userSettings.IsStartUpMaximized;
            this.IsShowChannelNameInDeviceSummary = this._userSettings.IsShowChannelNameInDeviceSummary;
            this.IsDtmDeveloperMode = this._userSettings.IsDtmDeveloperMode;

            this.GetThemeSource();

            // The language list must be built before the NextLanguage lookup below, which searches
            // it.
            this.GetLanguageSource();

            // Matches the running UI culture by name: a CurrentLanguage named "en-US" picks the
            // entry whose LanguageKey is "en-US". If no entry matches, NextLanguage becomes null.
            this.NextLanguage = this.ApplicationLanguages.FirstOrDefault(language => language.LanguageKey == this._localizeService.CurrentLanguage.Name);
            
            // Placed after every setter call so that loading the stored values does not count as a
            // user change.
            this.IsDirty = false;

            this.BeforeSwitchTip = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "GeneralOptions_Text_LanguageRestartTip");
        }

        /// <summary>
        /// Runs through LoadedCommand. Values chosen in this instance win over stored ones through
        /// the shadow fields, so reopening the tab shows unsaved choices while untouched options
        /// show the freshly reloaded settings.
        /// </summary>
        private void Loaded(object obj)
        {
            // Only an ApplicationSettingsBase can be reloaded. Reload rereads the persisted values
            // and replaces any unsaved in-memory values on that object.
            ApplicationSettingsBase settings = this._userSettings as ApplicationSettingsBase;
            if (settings != null)
            {
                settings.Reload();
            }

            this.IsAskBeforeExit = this._isAskBeforeExitTemporary ?? this._userSettings.IsAskBeforeExit;
            this.IsShowStartScreen = this._isShowStartScreenTemporary ?? this._userSettings.IsShowStartScreen;
            this.IsStartupMaximized = this._isStartupMaximizedTemporary ?? this._userSettings.IsStartUpMaximized;
            this.IsShowChannelNameInDeviceSummary = this._isShowChannelNameInDeviceSummaryTemporary ?? this._userSettings.IsShowChannelNameInDeviceSummary;
            // Falls back to the entry whose LanguageKey equals the stored CurrentCulture, or null
            // if no entry matches.
            this.NextLanguage = (this._selectedLanguageTemporary ?? this.ApplicationLanguages.FirstOrDefault(language => language.LanguageKey == this._userSettings.CurrentCulture));
            this.IsDtmDeveloperMode = this._isDtmDeveloperModeTemporary ?? this._userSettings.IsDtmDeveloperMode;

            // Goes through the SelectedLanguage setter, so the tip text is recomputed, the shadow
            // field is filled (with null too) and IsDirty is set.
            this.SelectedLanguage = this.NextLanguage;

            // The before-switch tip shows when the chosen language is the one already running.
            // Otherwise, including when NextLanguage is null, the after-switch tip shows; for
            // example, running en-US with de-DE stored makes the after-switch tip visible.
            if ((this.NextLanguage != null) && this.NextLanguage.LanguageKey.Equals(this._localizeService.CurrentLanguage.Name))
            {
                this.BeforeSwitchTipVisibility = Visibility.Visible;
                this.AfterSwitchTipVisibility = Visibility.Collapsed;
            }
            else
            {
                this.AfterSwitchTipVisibility = Visibility.Visible;
                this.BeforeSwitchTipVisibility = Visibility.Collapsed;
            }
        }

        private void SaveNewCulture()
        {
            // Writes the culture only for a language that went through SelectedLanguage and is
            // installed. Choosing an uninstalled language leaves CurrentCulture as stored, and the
            // tip asks for installation instead.
            if ((this._selectedLanguageTemporary != null) && this._selectedLanguageTemporary.LanguageAvailable)
            {
                this._userSettings.CurrentCulture = this._selectedLanguageTemporary.LanguageKey;
            }
        }

        /// <summary>
        /// Handles three cases. The running language gets the restart tip; another installed
        /// language gets the restart tip on a tinted background; an uninstalled one gets the
        /// install tip formatted with its name. A null selection returns early and leaves text and
        /// background as they were.
        /// </summary>
        private void UpdateLanguageTip()
        {
            if (this.SelectedLanguage == null)
            {
                return;
            }

            if (this.SelectedLanguage.LanguageKey.Equals(this._localizeService.CurrentLanguage.Name))
            {
                this.BeforeSwitchTip = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "GeneralOptions_Text_LanguageRestartTip");
            }
            else
            {
                // Parsed from a fixed hex string on each call. LanguageTipBackground is assigned
                // only in this branch, so the tint remains after switching back to the running
                // language.
                object backgroundSetting = ColorConverter.ConvertFromString("#EBE2B2");
                if (backgroundSetting != null)
                {
                    this.LanguageTipBackground = new SolidColorBrush((Color)backgroundSetting);
                }

                if (!this.SelectedLanguage.LanguageAvailable)
                {
                    string ss = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "GeneralOptions_Text_InstallLanguageTip");
                    // The placeholder receives the entry's display name, which for an uninstalled
                    // culture is the shortened English name built by GetLanguageSource.
                    this.BeforeSwitchTip = String.Format(CultureInfo.CurrentCulture, ss, this.SelectedLanguage.LanguageName);
                }
                else
                {
                    this.BeforeSwitchTip = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Language, "GeneralOptions_Text_LanguageRestartTip");
                }
            }
        }

        #endregion

        #region

        private readonly ILocalizeService _localizeService;

        private readonly IUserSettings _userSettings;

        private readonly IUserSettingsExtension _userSettingsExtension;

        private bool _isDirty;

        /// <summary>
        ///     This value indicates whether the application should prompt
        ///     the user before exit or not.
        /// </summary>
        private bool _isAskBeforeExit;

        /// <summary>
        /// Each shadow field like this one stays null until a setter changes its property. Save and
        /// Loaded then use it in preference to the stored setting, so a value chosen in this
        /// instance survives Loaded's reload.
        /// </summary>
        private bool? _isAskBeforeExitTemporary;

        /// <summary>
        ///     Whether to show the channel name in the device summary.
        /// </summary>
        private bool _isShowChannelNameInDeviceSummary;

        private bool? _isShowChannelNameInDeviceSummaryTemporary;

        /// <summary>
        ///     This value indicates whether the application should show
        ///     the start screen or not.
        /// </summary>
        private bool _isShowStartScreen;

        private bool? _isShowStartScreenTemporary;

        /// <summary>
        ///     This value indicates whether the application should
        ///     display as maximized window on startup.
        /// </summary>
        private bool _isStartupMaximized;

        private bool? _isStartupMaximizedTemporary;

        /// <summary>
        ///     This value indicates whether the application is
        ///     on dtm development mode or not.
        /// </summary>
        private bool _isDtmDeveloperMode;

        private bool? _isDtmDeveloperModeTemporary;

        private Visibility _afterSwitchTipVisibility;

        private Visibility _beforeSwitchTipVisibility;

        private SolidColorBrush _languageTipBackground;

        private ApplicationLanguageInfo _nextLanguage;

        private ApplicationLanguageInfo _selectedLanguage;

        /// <summary>
        /// Last value assigned to SelectedLanguage, possibly null. SaveNewCulture stores it, and
        /// Loaded restores it before falling back to the stored culture.
        /// </summary>
        private ApplicationLanguageInfo _selectedLanguageTemporary;

        private IApplicationLanguagesService _applicationLanguagesService;

        private string _beforeSwitchTip;

        #region
        /// <summary>
        /// Each args object is built once per instance from a property expression. Notifications
        /// reuse it, and renaming the property breaks the build instead of sending a stale name.
        /// </summary>
        private readonly PropertyChangedEventArgs _afterSwitchTipVisibilityArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.AfterSwitchTipVisibility);
        private readonly PropertyChangedEventArgs _beforeSwitchTipVisibilityArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.BeforeSwitchTipVisibility);
        private readonly PropertyChangedEventArgs _isAskBeforeExitArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.IsAskBeforeExit);
        private readonly PropertyChangedEventArgs _isShowChannelNameInDeviceSummaryArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.IsShowChannelNameInDeviceSummary);
        private readonly PropertyChangedEventArgs _isShowStartScreenArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.IsShowStartScreen);
        private readonly PropertyChangedEventArgs _isStartUpMaximizedArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.IsStartupMaximized);
        private readonly PropertyChangedEventArgs _languageTipBackgroundArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.LanguageTipBackground);
        private readonly PropertyChangedEventArgs _beforeSwitchTipArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.BeforeSwitchTip);
        private readonly PropertyChangedEventArgs _nextLanguageArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.NextLanguage);
        private readonly PropertyChangedEventArgs _selectedLanguageArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.SelectedLanguage);
        private readonly PropertyChangedEventArgs _isDtmDeveloperModeArgs = ObservableHelper.CreateArgs<GeneralOptionViewModel>(args => args.IsDtmDeveloperMode);
        #endregion
        #endregion
    }
}
