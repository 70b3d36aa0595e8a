/*
 * Edits the PDF report settings: six print flags and six header/footer slots, each slot choosing
 * one of seven localized options. Every editable value has a "temporary" twin that its setter
 * fills whenever the value changes. RetrieveValues prefers that twin over the stored setting, and
 * Save writes the twin, or else the current value, back. Header and footer slots are shown as
 * localized text but stored as resource keys, so GetSelectValueByKey and GetKeyFromValue translate
 * in both directions. Loaded reloads the persisted settings before refreshing the values, and Save
 * persists them and then the base class custom options.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.Composition;
using Cinch;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Application.UiAutomation;
using System.Windows.Input;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    /// <summary>
    /// Exported as an IOptionDialogTab under the name the options dialog imports. NonShared gives
    /// each import its own instance with its own pending values.
    /// </summary>
    [Export("PdfReportSettingsViewModel", typeof(IOptionDialogTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PdfReportSettingsViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        #region fields

        /// <summary>
        /// The persisted store. Loaded casts it to ApplicationSettingsBase, so it must be one.
        /// </summary>
        private readonly IPdfReportSettings _pdfReportSettings;
        private readonly ILocalizeService _localizeService;

        private bool _isPrintApplicationLogo;
        private bool _isPrintCompanyLogo;
        private bool _isPrintDeviceDescription;
        private bool _isPrintDtmInfo;
        private bool _isPrintNotes;
        private bool _isPrintDeviceSettings;

        private string _pageHeaderLeft;
        private string _pageHeaderCenter;
        private string _pageHeaderRight;
        private string _pageFooterLeft;
        private string _pageFooterCenter;
        private string _pageFooterRight;

        /// <summary>
        /// Pending flag edits. Null means no edit is recorded, and RetrieveValues then falls back
        /// to the stored setting.
        /// </summary>
        private bool? _isPrintApplicationLogoTemporary;
        private bool? _isPrintCompanyLogoTemporary;
        private bool? _isPrintDeviceDescriptionTemporary;
        private bool? _isPrintDtmInfoTemporary;
        private bool? _isPrintNotesTemporary;
        private bool? _isPrintDeviceSettingsTemporary;

        /// <summary>
        /// Pending header/footer edits, holding localized display text rather than resource keys.
        /// An empty string counts as unset, the same as null.
        /// </summary>
        private string _pageHeaderLeftTemporary;
        private string _pageHeaderCenterTemporary;
        private string _pageHeaderRightTemporary;
        private string _pageFooterLeftTemporary;
        private string _pageFooterCenterTemporary;
        private string _pageFooterRightTemporary;

        /// <summary>
        /// Holds whichever list GetAvailableHeaderFooterOptions built last. The six Available
        /// properties each keep their own instance.
        /// </summary>
        private ObservableCollection<string> _availableHeaderFooterOptions;

        #endregion fields

        #region constructors

        /// <summary>
        /// Initialize runs before LoadedCommand and the title are set, so the first values come
        /// from the settings object as it is at construction. Loaded rereads them later.
        /// </summary>
        [ImportingConstructor]
        public PdfReportSettingsViewModel(IPdfReportSettings pdfReportSettings,
                                          ILocalizeService localizeService,
                                          ILoggingService loggingService)
            : base("PDFReport", loggingService)
        {
            // Both services are stored before Initialize runs, since RetrieveValues and the option
            // list builder use the localize service and the settings object.
            _pdfReportSettings = pdfReportSettings;
            _localizeService = localizeService;
            Title = "OptionDialog_TabHeader_PdfReportSettings";

            Initialize();
            LoadedCommand = new SimpleCommand<object, object>(Loaded);

            // The OEM settings come from the global service locator rather than the constructor.
            // Their ApplicationName is the only format argument for the localized title string,
            // formatted with the current culture.
            var oemSetting = CommonServiceLocator.ServiceLocator.Current.GetInstance<IOEMSettings>();
            TitleText =
                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                              localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "PdfReportSettingsTab_Text_Title"),
                              oemSetting.ApplicationName);
            AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.PdfReportTab;
        }

        /// <summary>
        /// Handler for LoadedCommand. It refreshes the persisted settings and then pushes them
        /// through the setters via RetrieveValues; a value with a recorded temporary keeps the
        /// temporary instead.
        /// </summary>
        private void Loaded(object obj)
        {
            // Reload discards the in-memory settings values and rereads the persisted ones.
            var ipdfReportSettings = _pdfReportSettings as System.Configuration.ApplicationSettingsBase;
            ipdfReportSettings.Reload();

            RetrieveValues();
        }

        /// <summary>
        /// Builds a new collection of the seven localized option texts, including the empty option.
        /// The texts are sorted by the default string comparer, so their display order depends on
        /// the current language.
        /// </summary>
        private ObservableCollection<string> GetAvailableHeaderFooterOptions()
        {
            _availableHeaderFooterOptions = new ObservableCollection<string>
                   {
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionEmptyKey"),
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionApplicationNameKey"),
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionCompanyNameKey"),
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionDatetimeKey"),
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionPageNumberKey"),
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionProjectNameKey"),
                       _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, "OptionDialog_Text_OptionDeviceNameKey"),
                   };
            // OrderBy produces a sorted copy, which replaces the unsorted list built above.
            _availableHeaderFooterOptions = new ObservableCollection<string>(_availableHeaderFooterOptions.OrderBy(x => x));
            return _availableHeaderFooterOptions;
        }

        /// <summary>
        /// Called once from the constructor. RetrieveValues assigns through the property setters,
        /// which set IsDirty and fill the temporaries for each value that differs from the field's
        /// current value. IsDirty is therefore cleared at the end so the tab starts out unchanged.
        /// </summary>
        private void Initialize()
        {
            RetrieveValues();
            // Each call returns a separate collection, so the six combo boxes do not share one
            // list instance.
            AvailableHeaderLeftOptions = GetAvailableHeaderFooterOptions();
            AvailableHeaderCenterOptions = GetAvailableHeaderFooterOptions();
            AvailableHeaderRightOptions = GetAvailableHeaderFooterOptions();
            AvailableFooterLeftOptions = GetAvailableHeaderFooterOptions();
            AvailableFooterCenterOptions = GetAvailableHeaderFooterOptions();
            AvailableFooterRightOptions = GetAvailableHeaderFooterOptions();
            IsDirty = false;
        }

        /// <summary>
        /// For each of the twelve values a recorded temporary wins; otherwise the stored setting is
        /// used, with header/footer keys turned into localized text. Example: with no temporary and
        /// HeaderLeft stored as "OptionDialog_Text_OptionDatetimeKey", PageHeaderLeft becomes the
        /// localized string for that key.
        /// </summary>
        private void RetrieveValues()
        {
            IsPrintApplicationLogo = _isPrintApplicationLogoTemporary.HasValue ? _isPrintApplicationLogoTemporary.Value : _pdfReportSettings.PrintApplicationLogo;
            IsPrintCompanyLogo = _isPrintCompanyLogoTemporary.HasValue ? _isPrintCompanyLogoTemporary.Value : _pdfReportSettings.PrintCompanyLogo;
            IsPrintDeviceDescription = _isPrintDeviceDescriptionTemporary.HasValue ? _isPrintDeviceDescriptionTemporary.Value : _pdfReportSettings.PrintDeviceDescription;
            IsPrintDtmInfo = _isPrintDtmInfoTemporary.HasValue ? _isPrintDtmInfoTemporary.Value : _pdfReportSettings.PrintDtmInfo;
            IsPrintNotes = _isPrintNotesTemporary.HasValue ? _isPrintNotesTemporary.Value : _pdfReportSettings.PrintNotes;
            IsPrintDeviceSettings = _isPrintDeviceSettingsTemporary.HasValue ? _isPrintDeviceSettingsTemporary.Value : _pdfReportSettings.PrintDeviceSettings;
            // Unlike the flags, a string temporary counts as unset when it is empty, not only when
            // it is null.
            PageHeaderLeft = string.IsNullOrEmpty(_pageHeaderLeftTemporary) ? GetSelectValueByKey(_pdfReportSettings.HeaderLeft) : _pageHeaderLeftTemporary;
            PageHeaderCenter = string.IsNullOrEmpty(_pageHeaderCenterTemporary) ? GetSelectValueByKey(_pdfReportSettings.HeaderCenter) : _pageHeaderCenterTemporary;
            PageHeaderRight = string.IsNullOrEmpty(_pageHeaderRightTemporary) ? GetSelectValueByKey(_pdfReportSettings.HeaderRight) : _pageHeaderRightTemporary;
            PageFooterLeft = string.IsNullOrEmpty(_pageFooterLeftTemporary) ? GetSelectValueByKey(_pdfReportSettings.FooterLeft) : _pageFooterLeftTemporary;
            PageFooterCenter = string.IsNullOrEmpty(_pageFooterCenterTemporary) ? GetSelectValueByKey(_pdfReportSettings.FooterCenter) : _pageFooterCenterTemporary;
            PageFooterRight = string.IsNullOrEmpty(_pageFooterRightTemporary) ? GetSelectValueByKey(_pdfReportSettings.FooterRight) : _pageFooterRightTemporary;
        }

        /// <summary>
        /// Maps a stored resource key to its localized display text. The six known keys are
        /// localized directly. Anything else yields the localized empty-option text, whether it is
        /// null, the empty-option key itself or an unknown key.
        /// </summary>
        private string GetSelectValueByKey(string resourceKey)
        {
            if (resourceKey != null && 
              resourceKey == "OptionDialog_Text_OptionApplicationNameKey" ||
              resourceKey == "OptionDialog_Text_OptionCompanyNameKey" ||
              resourceKey == "OptionDialog_Text_OptionDatetimeKey" ||
              resourceKey == "OptionDialog_Text_OptionPageNumberKey" ||
              resourceKey == "OptionDialog_Text_OptionProjectNameKey" ||
              resourceKey == "OptionDialog_Text_OptionDeviceNameKey")
            {
                return _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString, resourceKey);
            }
            else
            {
                return _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                "OptionDialog_Text_OptionEmptyKey");
            }
        }

        /// <summary>
        /// Reverse of GetSelectValueByKey. It compares the display text against each localized
        /// option in turn, using ordinal, case-sensitive string equality, and returns the first key
        /// whose text matches. Example: the localized string for
        /// "OptionDialog_Text_OptionPageNumberKey" comes back as that key. Null or unmatched text
        /// returns the empty-option key, and if two options shared the same localized text the
        /// earlier check would win.
        /// </summary>
        private string GetKeyFromValue(string value)
        {
            if (value == _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                  "OptionDialog_Text_OptionApplicationNameKey"))
            {
                return "OptionDialog_Text_OptionApplicationNameKey";
            }
            else if (value == _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                       "OptionDialog_Text_OptionCompanyNameKey"))
            {
                return "OptionDialog_Text_OptionCompanyNameKey";
            }
            else if (value == _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                       "OptionDialog_Text_OptionDatetimeKey"))
            {
                return "OptionDialog_Text_OptionDatetimeKey";
            }
            else if (value == _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                       "OptionDialog_Text_OptionDeviceNameKey"))
            {
                return "OptionDialog_Text_OptionDeviceNameKey";
            }
            else if (value == _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                       "OptionDialog_Text_OptionPageNumberKey"))
            {
                return "OptionDialog_Text_OptionPageNumberKey";
            }
            else if (value == _localizeService.GetLocalizedStringByKey(ResourceCategory.UiString,
                                                                       "OptionDialog_Text_OptionProjectNameKey"))
            {
                return "OptionDialog_Text_OptionProjectNameKey";
            }

            return "OptionDialog_Text_OptionEmptyKey";
        }

        #endregion constructors

        #region properties

        public string TitleText { get; set; }
        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// All twelve editable properties share this setter shape. Assigning the current value does
        /// nothing. A different value is recorded in the temporary field, the tab is marked dirty
        /// and the change is announced.
        /// </summary>
        public bool IsPrintApplicationLogo
        {
            get { return _isPrintApplicationLogo; }
            set
            {
                if (_isPrintApplicationLogo != value)
                {
                    // The temporary is what Save and a later RetrieveValues prefer over the stored
                    // setting.
                    _isPrintApplicationLogoTemporary = value;
                    _isPrintApplicationLogo = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isPrintApplicationLogoArgs);
                }
            }
        }

        public bool IsPrintCompanyLogo
        {
            get { return _isPrintCompanyLogo; }
            set
            {
                if (_isPrintCompanyLogo != value)
                {
                    _isPrintCompanyLogoTemporary = value;
                    _isPrintCompanyLogo = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isPrintCompanyLogoArgs);
                }
            }
        }

        public bool IsPrintDeviceDescription
        {
            get { return _isPrintDeviceDescription; }
            set
            {
                if (_isPrintDeviceDescription != value)
                {
                    _isPrintDeviceDescriptionTemporary = value;
                    _isPrintDeviceDescription = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isPrintDeviceDescriptionArgs);
                }
            }
        }

        public bool IsPrintDtmInfo
        {
            get { return _isPrintDtmInfo; }
            set
            {
                if (_isPrintDtmInfo != value)
                {
                    _isPrintDtmInfoTemporary = value;
                    _isPrintDtmInfo = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isPrintDtmInfoArgs);
                }
            }
        }

        public bool IsPrintNotes
        {
            get { return _isPrintNotes; }
            set
            {
                if (_isPrintNotes != value)
                {
                    _isPrintNotesTemporary = value;
                    _isPrintNotes = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isPrintNotesArgs);
                }
            }
        }

        public bool IsPrintDeviceSettings
        {
            get { return _isPrintDeviceSettings; }
            set
            {
                if (_isPrintDeviceSettings != value)
                {
                    _isPrintDeviceSettingsTemporary = value;
                    _isPrintDeviceSettings = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isPrintDeviceSettingsArgs);
                }
            }
        }

        /// <summary>
        /// Set true by any changing setter and reset to false in Initialize. The options dialog
        /// saves this tab on OK only while this is true.
        /// </summary>
        public bool IsDirty { get; protected set; }

        /// <summary>
        /// Holds localized display text, which Save turns back into a resource key.
        /// </summary>
        public string PageHeaderLeft
        {
            get { return _pageHeaderLeft; }
            set
            {
                if (_pageHeaderLeft != value)
                {
                    _pageHeaderLeftTemporary = value;
                    _pageHeaderLeft = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_currentHeaderLeftArgs);
                }
            }
        }

        public string PageHeaderCenter
        {
            get { return _pageHeaderCenter; }
            set
            {
                if (_pageHeaderCenter != value)
                {
                    _pageHeaderCenterTemporary = value;
                    _pageHeaderCenter = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_currentHeaderCenterArgs);
                }
            }
        }

        public string PageHeaderRight
        {
            get { return _pageHeaderRight; }
            set
            {
                if (_pageHeaderRight != value)
                {
                    _pageHeaderRightTemporary = value;
                    _pageHeaderRight = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_currentHeaderRightArgs);
                }
            }
        }

        public string PageFooterLeft
        {
            get { return _pageFooterLeft; }
            set
            {
                if (_pageFooterLeft != value)
                {
                    _pageFooterLeftTemporary = value;
                    _pageFooterLeft = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_currentFooterLeftArgs);
                }
            }
        }

        public string PageFooterCenter
        {
            get { return _pageFooterCenter; }
            set
            {
                if (_pageFooterCenter != value)
                {
                    _pageFooterCenterTemporary = value;
                    _pageFooterCenter = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_currentFooterCenterArgs);
                }
            }
        }

        public string PageFooterRight
        {
            get { return _pageFooterRight; }
            set
            {
                if (_pageFooterRight != value)
                {
                    _pageFooterRightTemporary = value;
                    _pageFooterRight = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_currentFooterRightArgs);
                }
            }
        }

        /// <summary>
        /// Six separate lists with equal content, one per header/footer combo box, filled once in
        /// Initialize.
        /// </summary>
        public ObservableCollection<string> AvailableHeaderLeftOptions { get; private set; }
        public ObservableCollection<string> AvailableHeaderCenterOptions { get; private set; }
        public ObservableCollection<string> AvailableHeaderRightOptions { get; private set; }
        public ObservableCollection<string> AvailableFooterLeftOptions { get; private set; }
        public ObservableCollection<string> AvailableFooterCenterOptions { get; private set; }
        public ObservableCollection<string> AvailableFooterRightOptions { get; private set; }

        #endregion properties

        #region watchables

        /// <summary>
        /// Per-instance cached event args, one per property, so the setters do not build new args
        /// on every change.
        /// </summary>
        private readonly PropertyChangedEventArgs _isPrintApplicationLogoArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.IsPrintApplicationLogo);
        private readonly PropertyChangedEventArgs _isPrintCompanyLogoArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.IsPrintCompanyLogo);
        private readonly PropertyChangedEventArgs _isPrintDeviceDescriptionArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.IsPrintDeviceDescription);
        private readonly PropertyChangedEventArgs _isPrintDtmInfoArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.IsPrintDtmInfo);
        private readonly PropertyChangedEventArgs _isPrintNotesArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.IsPrintNotes);
        private readonly PropertyChangedEventArgs _isPrintDeviceSettingsArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.IsPrintDeviceSettings);

        private readonly PropertyChangedEventArgs _currentHeaderLeftArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.PageHeaderLeft);
        private readonly PropertyChangedEventArgs _currentHeaderCenterArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.PageHeaderCenter);
        private readonly PropertyChangedEventArgs _currentHeaderRightArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.PageHeaderRight);
        private readonly PropertyChangedEventArgs _currentFooterLeftArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.PageFooterLeft);
        private readonly PropertyChangedEventArgs _currentFooterCenterArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.PageFooterCenter);
        private readonly PropertyChangedEventArgs _currentFooterRightArgs = ObservableHelper.CreateArgs<PdfReportSettingsViewModel>(args => args.PageFooterRight);

        #endregion watchables

        #region functions

        /// <summary>
        /// Copies every value into the settings object before persisting: a recorded temporary
        /// wins, otherwise the current property value. Header/footer text passes through
        /// GetKeyFromValue, so the store holds resource keys; text that matches no option is saved
        /// as the empty-option key.
        /// </summary>
        public override void Save()
        {
            _pdfReportSettings.HeaderLeft = GetKeyFromValue(string.IsNullOrEmpty(_pageHeaderLeftTemporary) ? PageHeaderLeft : _pageHeaderLeftTemporary);
            _pdfReportSettings.HeaderCenter = GetKeyFromValue(string.IsNullOrEmpty(_pageHeaderCenterTemporary) ? PageHeaderCenter : _pageHeaderCenterTemporary);
            _pdfReportSettings.HeaderRight = GetKeyFromValue(string.IsNullOrEmpty(_pageHeaderRightTemporary) ? PageHeaderRight : _pageHeaderRightTemporary);
            _pdfReportSettings.FooterLeft = GetKeyFromValue(string.IsNullOrEmpty(_pageFooterLeftTemporary) ? PageFooterLeft : _pageFooterLeftTemporary);
            _pdfReportSettings.FooterCenter = GetKeyFromValue(string.IsNullOrEmpty(_pageFooterCenterTemporary) ? PageFooterCenter : _pageFooterCenterTemporary);
            _pdfReportSettings.FooterRight = GetKeyFromValue(string.IsNullOrEmpty(_pageFooterRightTemporary) ? PageFooterRight : _pageFooterRightTemporary);
            // The print flags are copied as they are, with no key translation.
            _pdfReportSettings.PrintApplicationLogo = _isPrintApplicationLogoTemporary.HasValue ? _isPrintApplicationLogoTemporary.Value : IsPrintApplicationLogo;
            _pdfReportSettings.PrintCompanyLogo = _isPrintCompanyLogoTemporary.HasValue ? _isPrintCompanyLogoTemporary.Value : IsPrintCompanyLogo;
            _pdfReportSettings.PrintDeviceDescription = _isPrintDeviceDescriptionTemporary.HasValue ? _isPrintDeviceDescriptionTemporary.Value : IsPrintDeviceDescription;
            _pdfReportSettings.PrintDtmInfo = _isPrintDtmInfoTemporary.HasValue ? _isPrintDtmInfoTemporary.Value : IsPrintDtmInfo;
            _pdfReportSettings.PrintNotes = _isPrintNotesTemporary.HasValue ? _isPrintNotesTemporary.Value : IsPrintNotes;
            _pdfReportSettings.PrintDeviceSettings = _isPrintDeviceSettingsTemporary.HasValue ? _isPrintDeviceSettingsTemporary.Value : IsPrintDeviceSettings;

            //Save to Settings.
            _pdfReportSettings.Save();
            //Also do what's need by base class
            SaveCustomOptions();
        }

        #endregion functions
    }
}
