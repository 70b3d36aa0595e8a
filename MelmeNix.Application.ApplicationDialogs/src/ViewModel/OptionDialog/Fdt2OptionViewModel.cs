/*
 * Shows and edits the FDT2 trace level as one option tab. The tab has five checkboxes, each tied
 * to one TraceEventType flag. The constructor runs in a set order. It builds the checkbox list,
 * then loads the runtime configuration XML. It reads the stored trace level from that XML and
 * keeps it as a baseline. Finally it checks the boxes that match that value. On Save, the checked
 * boxes are ORed back into one integer. The XML is changed and written back only when that integer
 * differs from the baseline; SaveCustomOptions runs every time.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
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

    using Fdt.Frame;

    using CommonServiceLocator;

    /// <summary>
    /// Defines the <see cref="Fdt2OptionViewModel" />
    /// </summary>
    [Export("Fdt2OptionViewModel", typeof(IOptionDialogTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class Fdt2OptionViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        private const string AddElementKeyAttributeName = "key";
        private const string AddElementName = "add";
        private const string AddElementValueAttributeName = "value";
        private const string SettingsElementXPath = "configuration/appSettings/settings";
        private const string TraceLevelElementXPath = "configuration/appSettings/settings/add[@key = \"Fdt2TraceLevel\"]";
        private const string TraceLevelKeyAttributeValue = "Fdt2TraceLevel";
        /// <summary>
        /// Prefix joined to each checkbox resource name to build the full key passed to
        /// GetLocalizedStringByFullKey.
        /// </summary>
        private const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";

        /// <summary>
        /// Defines the configXml
        /// </summary>
        private readonly XmlDocument configXml;

        /// <summary>
        /// Defines the originalTraceLevelSetting
        /// </summary>
        private readonly int originalTraceLevelSetting;

        /// <summary>
        /// Defines the criticalLevel
        /// </summary>
        private string criticalLevel = string.Empty;

        /// <summary>
        /// Defines the errorLevel
        /// </summary>
        private string errorLevel = string.Empty;

        /// <summary>
        /// Defines the infoLevel
        /// </summary>
        private string infoLevel = string.Empty;

        /// <summary>
        /// Defines the verboseLevel
        /// </summary>
        private string verboseLevel = string.Empty;

        /// <summary>
        /// Defines the warningLevel
        /// </summary>
        private string warningLevel = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Fdt2OptionViewModel"/> class.
        /// </summary>
        /// <param name="baseAppServiceRegister">The baseAppServiceRegister<see cref="IBaseAppServiceRegister"/></param>
        /// <param name="localizeService">The localizeService<see cref="ILocalizeService"/></param>
        /// <param name="loggingService">The loggingService<see cref="ILoggingService"/></param>
        [ImportingConstructor]
        public Fdt2OptionViewModel(
            IBaseAppServiceRegister baseAppServiceRegister,
            ILocalizeService localizeService,
            ILoggingService loggingService)
            : base("FDT2Options", loggingService)
        {
            // The collection must exist before InitializeTraceLevel, which clears it and fills it.
            this.TraceLevel = new ObservableCollection<TraceLevel>();
            // Must run before SetSelectedTraceLevelSetting below. That method finds each checkbox
            // by the localized name stored here, and Single throws if no item has that name.
            this.InitializeTraceLevel(localizeService);

            this.BaseAppServiceRegister = baseAppServiceRegister;

            // The returned string is parsed as XML, so LoadXml throws XmlException if the text is
            // not well-formed.
            var configurationString = this.BaseAppServiceRegister.GetRuntimeConfiguration(false);
            this.configXml = new XmlDocument();
            this.configXml.LoadXml(configurationString);

            // When the resolver returns null, 0 is used. No flag bit is set in 0, so every
            // checkbox starts unchecked.
            var traceLevelSetting =
                FDT2TraceLevelResolver.GetTraceLevelSettingFromXmlDocument(this.configXml) ?? 0;
            // Baseline read once here and never updated. IsDirty and ApplyTraceSetting compare the
            // current checkbox state against it.
            this.originalTraceLevelSetting = traceLevelSetting;

            this.SetSelectedTraceLevelSetting(traceLevelSetting);

            // Title holds a resource key, not display text.
            this.Title = "OptionDialog_TabHeader_FDT2Options";
            var oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            // The localized title template is formatted with the OEM application name, using the
            // current culture.
            this.TitleText =
                string.Format(
                    CultureInfo.CurrentCulture,
                    localizeService.GetLocalizedStringByKey(
                        ResourceCategory.Default,
                        "OptionTab_Text_Title"),
                    oemSettings.ApplicationName);

            this.AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.Fdt2OptionsTab;
        }

        /// <summary>
        /// Gets or sets the TitleText.
        /// </summary>
        public string TitleText { get; set; }

        /// <summary>
        /// Gets or sets the BaseAppServiceRegister.
        /// </summary>
        public IBaseAppServiceRegister BaseAppServiceRegister { get; set; }

        /// <summary>
        /// Gets a value indicating whether IsDirty.
        /// </summary>
        public bool IsDirty => this.GetSelectedTraceLevelSetting() != this.originalTraceLevelSetting;

        /// <summary>
        /// Gets the TraceLevel.
        /// </summary>
        public ObservableCollection<TraceLevel> TraceLevel { get; private set; }

        /// <summary>
        /// The Save.
        /// </summary>
        public override void Save()
        {
            // Rebuilds the integer from the checkboxes as they are now.
            var traceLevelSetting = this.GetSelectedTraceLevelSetting();
            var configurationChanged = this.ApplyTraceSetting(traceLevelSetting);

            if (configurationChanged)
            {
                // Written only when ApplyTraceSetting changed the in-memory document, so an
                // unchanged tab leaves the stored configuration alone.
                this.BaseAppServiceRegister.SaveXmlConfiguration(this.configXml);
            }

            // Runs whether or not the trace level changed.
            this.SaveCustomOptions();
        }

        /// <summary>
        /// The ApplyTraceSetting.
        /// </summary>
        /// <param name="setting">The setting<see cref="int"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool ApplyTraceSetting(int setting)
        {
            // Because the baseline keeps its construction-time value, every Save with a changed
            // selection rewrites the setting again, even one that follows an earlier Save.
            if (setting != this.originalTraceLevelSetting)
            {
                // Only edits configXml in memory; Save persists it afterwards.
                FDT2TraceLevelResolver.SetTraceLevelSettingToXmlDocument(this.configXml, setting);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The GetSelectedTraceLevelSetting.
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        private int GetSelectedTraceLevelSetting()
        {
            // Starts with no flag set. Each checked box ORs in its own flag. For example, Critical
            // and Error checked gives Critical | Error, and nothing checked gives 0.
            TraceEventType traceLevelSetting = 0;
            // Single needs exactly one item with this localized name. If two level names localize
            // to the same text, it throws InvalidOperationException.
            if (this.TraceLevel.Single(t => t.Name == this.criticalLevel).IsItemChecked)
            {
                traceLevelSetting |= TraceEventType.Critical;
            }

            if (this.TraceLevel.Single(t => t.Name == this.errorLevel).IsItemChecked)
            {
                traceLevelSetting |= TraceEventType.Error;
            }

            if (this.TraceLevel.Single(t => t.Name == this.warningLevel).IsItemChecked)
            {
                traceLevelSetting |= TraceEventType.Warning;
            }

            if (this.TraceLevel.Single(t => t.Name == this.infoLevel).IsItemChecked)
            {
                traceLevelSetting |= TraceEventType.Information;
            }

            if (this.TraceLevel.Single(t => t.Name == this.verboseLevel).IsItemChecked)
            {
                traceLevelSetting |= TraceEventType.Verbose;
            }

            // Cast to int so the result can be compared with the stored baseline and passed to the
            // resolver.
            return (int)traceLevelSetting;
        }

        /// <summary>
        /// The SetSelectedTraceLevelSetting.
        /// </summary>
        /// <param name="traceLevelSetting">The traceLevelSetting<see cref="int"/></param>
        private void SetSelectedTraceLevelSetting(int traceLevelSetting)
        {
            // Each box is checked only if its flag bit is set in the value. Bits outside these
            // five flags match no checkbox. They are therefore dropped when
            // GetSelectedTraceLevelSetting rebuilds the value.
            this.TraceLevel.Single(t => t.Name == this.criticalLevel).IsItemChecked =
                (traceLevelSetting & (int)TraceEventType.Critical) != 0;

            this.TraceLevel.Single(t => t.Name == this.errorLevel).IsItemChecked =
                (traceLevelSetting & (int)TraceEventType.Error) != 0;

            this.TraceLevel.Single(t => t.Name == this.warningLevel).IsItemChecked =
                (traceLevelSetting & (int)TraceEventType.Warning) != 0;

            this.TraceLevel.Single(t => t.Name == this.infoLevel).IsItemChecked =
                (traceLevelSetting & (int)TraceEventType.Information) != 0;

            this.TraceLevel.Single(t => t.Name == this.verboseLevel).IsItemChecked =
                (traceLevelSetting & (int)TraceEventType.Verbose) != 0;
        }

        /// <summary>
        /// The InitializeTraceLevel.
        /// </summary>
        /// <param name="localizeService">The localizeService<see cref="ILocalizeService"/></param>
        private void InitializeTraceLevel(ILocalizeService localizeService)
        {
            // These localized strings are both the display names and the keys that the Single
            // lookups use to find each checkbox.
            this.criticalLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Critical");
            this.errorLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Error");
            this.warningLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Warning");
            this.infoLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Info");
            this.verboseLevel = localizeService.GetLocalizedStringByFullKey(ResourceKey + "OptionTab_Text_Verbose");

            // Clear means repeated calls replace the five entries rather than adding duplicates,
            // which would break the Single lookups.
            this.TraceLevel.Clear();
            // Entries are added in order from Critical to Verbose, all unchecked. Their real state
            // comes from SetSelectedTraceLevelSetting in the constructor.
            this.TraceLevel.Add(
                new TraceLevel
                    {
                        Name = this.criticalLevel,
                        IsItemChecked = false,
                        AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt2Options.Fdt2OptionsElements.CriticalCheckBox
                    });

            this.TraceLevel.Add(
                new TraceLevel
                    {
                        Name = this.errorLevel,
                        IsItemChecked = false,
                        AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt2Options.Fdt2OptionsElements.ErrorCheckBox
                    });

            this.TraceLevel.Add(
                new TraceLevel
                    {
                        Name = this.warningLevel,
                        IsItemChecked = false,
                        AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt2Options.Fdt2OptionsElements.WarningCheckBox
                    });

            this.TraceLevel.Add(
                new TraceLevel
                    {
                        Name = this.infoLevel,
                        IsItemChecked = false,
                        AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt2Options.Fdt2OptionsElements.InfoCheckBox
                    });

            // Verbose is the last of the five entries. Each one carries its own automation id for
            // UI automation.
            this.TraceLevel.Add(
                new TraceLevel
                    {
                        Name = this.verboseLevel,
                        IsItemChecked = false,
                        AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt2Options.Fdt2OptionsElements.VerboseCheckBox
                    });
        }
    }
}
