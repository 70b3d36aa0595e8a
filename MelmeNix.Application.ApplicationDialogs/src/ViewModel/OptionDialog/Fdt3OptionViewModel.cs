/*
 * Backs the FDT3 options tab, which shows five check boxes for the trace levels critical, error,
 * warning, information and verbose. The constructor builds the check box list and loads the
 * runtime configuration XML from BaseAppServiceRegister. It then reads the stored trace level from
 * that XML and ticks the boxes whose flag bits are set. IsDirty and Save fold the checked boxes
 * back into one flags value. Save writes that value into the same XmlDocument, and hands the
 * document back for saving, only when it differs from the value read at construction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.UiAutomation;
using CommonServiceLocator;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    /// <summary>
    /// MEF exports this tab as an IOptionDialogTab under its contract name; NonShared gives each
    /// import a new instance that reads the configuration afresh.
    /// </summary>
    [Export("Fdt3OptionViewModel", typeof (IOptionDialogTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class Fdt3OptionViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        private const string AddElementKeyAttributeName = "key";
        private const string AddElementName = "add";
        private const string AddElementValueAttributeName = "value";
        private const string SettingsElementXPath = "configuration/appSettings/settings";
        private const string TraceLevelElementXPath = "configuration/appSettings/settings/add[@key = \"Fdt3TraceLevel\"]";
        private const string TraceLevelKeyAttributeValue = "Fdt3TraceLevel";
        private const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";
        /// <summary>
        /// Parsed runtime configuration, kept for the lifetime of the tab so Save can edit and
        /// return the same document that was read.
        /// </summary>
        private readonly XmlDocument configXml;
        /// <summary>
        /// Flags value read when the tab was created and never changed afterwards, so IsDirty and
        /// ApplyTraceSetting always compare against that first reading.
        /// </summary>
        private readonly int originalTraceLevelSetting;
        /// <summary>
        /// Localized labels of the five check boxes; they double as lookup keys, because the code
        /// finds each TraceLevel item by comparing its Name with these strings.
        /// </summary>
        private string criticalLevel = String.Empty;
        private string errorLevel = String.Empty;
        private string infoLevel = String.Empty;
        private string verboseLevel = String.Empty;
        private string warningLevel = String.Empty;

        [ImportingConstructor] 
        public Fdt3OptionViewModel(IBaseAppServiceRegister baseAppServiceRegister, ILocalizeService localizeService, 
            ILoggingService loggingService) : base(OptionsTabNames.FDT3Options, loggingService)
        {

            // The collection must exist and be filled before SetSelectedTraceLevelSetting runs
            // below, since that method looks items up by name.
            TraceLevel = new ObservableCollection<MelmeNix.Application.ApplicationDialogs.Model.TraceLevel>();
            InitializeTraceLevel(localizeService);
            BaseAppServiceRegister = baseAppServiceRegister;
            string configuration = BaseAppServiceRegister.GetRuntimeConfiguration(false);

            configXml = new XmlDocument();
            // LoadXml throws XmlException if the configuration string is not well-formed, which
            // aborts construction of the tab.
            configXml.LoadXml(configuration);
            // A null result from the resolver becomes 0, so no box starts checked.
            int currentTraceLevel = FDT3TraceLevelResolver.GetTraceLevelSettingFromXmlDocument(configXml)??0;
            originalTraceLevelSetting = currentTraceLevel;
            SetSelectedTraceLevelSetting(currentTraceLevel);

            Title = "OptionDialog_TabHeader_FDT3Options";

            IOEMSettings oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            // The localized title pattern is filled with the OEM application name using the
            // current culture.
            TitleText = String.Format(CultureInfo.CurrentCulture,
                localizeService.GetLocalizedStringByKey(ResourceCategory.GUI,
                    "OptionTab_Fdt3Text_Title"), oemSettings.ApplicationName);

            AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.Fdt3OptionsTab;

        }

        public string TitleText { get; set; }

        public IBaseAppServiceRegister BaseAppServiceRegister { get; set; }

        /// <summary>
        /// Recomputed on every read from the current check boxes, so unticking a box and ticking it
        /// again makes the tab clean again.
        /// </summary>
        public bool IsDirty
        {
            get { return GetSelectedTraceLevelSetting() != originalTraceLevelSetting; }
        }

        public ObservableCollection<MelmeNix.Application.ApplicationDialogs.Model.TraceLevel> TraceLevel { get; private set; }

        public override void Save()
        {
            // Example: if the original value had only Critical set and the user also ticks Error,
            // the selected value is Critical | Error. That differs from the original, so the XML
            // is updated and saved. SaveCustomOptions runs either way.
            int traceLevelSetting = GetSelectedTraceLevelSetting();
            if (ApplyTraceSetting(traceLevelSetting))
            {
                BaseAppServiceRegister.SaveXmlConfiguration(configXml);
            }
            SaveCustomOptions();
        }

        /// <summary>
        /// Writes the new flags into configXml only when they differ from the original reading and
        /// reports whether it did, so an unchanged tab does not rewrite the configuration.
        /// </summary>
        private bool ApplyTraceSetting(int setting)
        {
            if (setting != originalTraceLevelSetting)
            {
                FDT3TraceLevelResolver.SetTraceLevelSettingToXmlDocument(configXml, setting);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts from an empty flags value and ORs in one TraceEventType bit per checked box.
        /// Single throws unless exactly one item carries the label, so the five localized labels
        /// must differ from each other.
        /// </summary>
        private int GetSelectedTraceLevelSetting()
        {
            Fdt.Frame.TraceEventType currentTraceLevelSetting = 0;
            if (TraceLevel.Single(t => t.Name == criticalLevel).IsItemChecked)
            {
                currentTraceLevelSetting |= Fdt.Frame.TraceEventType.Critical;
            }
            if (TraceLevel.Single(t => t.Name == errorLevel).IsItemChecked)
            {
                currentTraceLevelSetting |= Fdt.Frame.TraceEventType.Error;
            }
            if (TraceLevel.Single(t => t.Name == warningLevel).IsItemChecked)
            {
                currentTraceLevelSetting |= Fdt.Frame.TraceEventType.Warning;
            }
            if (TraceLevel.Single(t => t.Name == infoLevel).IsItemChecked)
            {
                currentTraceLevelSetting |= Fdt.Frame.TraceEventType.Information;
            }
            if (TraceLevel.Single(t => t.Name == verboseLevel).IsItemChecked)
            {
                currentTraceLevelSetting |= Fdt.Frame.TraceEventType.Verbose;
            }

            return (int)currentTraceLevelSetting;
        }

        /// <summary>
        /// Inverse of GetSelectedTraceLevelSetting: each box is checked exactly when its bit is set
        /// in the given value, and bits other than these five are not shown.
        /// </summary>
        private void SetSelectedTraceLevelSetting(int traceLevelSetting)
        {
            TraceLevel.Single(t => t.Name == criticalLevel).IsItemChecked = (traceLevelSetting & (int)Fdt.Frame.TraceEventType.Critical) != 0;
            TraceLevel.Single(t => t.Name == errorLevel).IsItemChecked = (traceLevelSetting & (int)Fdt.Frame.TraceEventType.Error) != 0;
            TraceLevel.Single(t => t.Name == warningLevel).IsItemChecked = (traceLevelSetting & (int)Fdt.Frame.TraceEventType.Warning) != 0;
            TraceLevel.Single(t => t.Name == infoLevel).IsItemChecked = (traceLevelSetting & (int)Fdt.Frame.TraceEventType.Information) != 0;
            TraceLevel.Single(t => t.Name == verboseLevel).IsItemChecked = (traceLevelSetting & (int)Fdt.Frame.TraceEventType.Verbose) != 0;
        }

        /// <summary>
        /// Resolves the five labels through full resource keys built from ResourceKey. It then
        /// rebuilds the list in order from critical to verbose, each item unchecked and with its
        /// own UI automation id.
        /// </summary>
        private void InitializeTraceLevel(ILocalizeService localizeService)
        {
            criticalLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Critical");
            errorLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Error");
            warningLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Warning");
            infoLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Info");
            verboseLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Verbose");

            // Clearing first means the list holds only these five items.
            TraceLevel.Clear();
            TraceLevel.Add(new MelmeNix.Application.ApplicationDialogs.Model.TraceLevel
                               {
                                   Name = criticalLevel,
                                   IsItemChecked = false,
                                   AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt3Options.Fdt3OptionsElements.CriticalCheckBox
                               });
            TraceLevel.Add(new MelmeNix.Application.ApplicationDialogs.Model.TraceLevel
                               {
                                   Name = errorLevel,
                                   IsItemChecked = false,
                                   AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt3Options.Fdt3OptionsElements.ErrorCheckBox
                               });
            TraceLevel.Add(new MelmeNix.Application.ApplicationDialogs.Model.TraceLevel
                               {
                                   Name = warningLevel,
                                   IsItemChecked = false,
                                   AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt3Options.Fdt3OptionsElements.WarningCheckBox
                               });
            TraceLevel.Add(new MelmeNix.Application.ApplicationDialogs.Model.TraceLevel
                               {
                                   Name = infoLevel,
                                   IsItemChecked = false,
                                   AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt3Options.Fdt3OptionsElements.InfoCheckBox
                               });
            TraceLevel.Add(new MelmeNix.Application.ApplicationDialogs.Model.TraceLevel
                               {
                                   Name = verboseLevel,
                                   IsItemChecked = false,
                                   AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt3Options.Fdt3OptionsElements.VerboseCheckBox
                               });
        }
    }
}
