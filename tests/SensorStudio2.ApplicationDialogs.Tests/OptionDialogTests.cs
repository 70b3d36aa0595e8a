/*
 * Tests of the options dialog and of the runtime configuration it edits. The first gives the
 * dialog view model seven tab doubles and checks that Cancel reaches every tab's
 * UndoPendingChanges. The second builds the user account tab without its constructor, answers the
 * administration calls through an InterfaceDouble and counts the Commit calls that Save makes. The
 * third writes a trace level into the configuration XML, points the DTM catalog at a temporary
 * file and starts a runtime frame from that XML. It then opens the first catalogued DTM and reads
 * the trace level that the DTM received; the finally block disposes the frame and deletes the
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Fdt.Dtm.AccessControl;
using Fdt.Frame;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog;
using MelmeNix.Application.OEMInterfaces.CustomOptions;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.ApplicationDialogs.Tests
{
    /// <summary>
    /// The options dialog's Cancel, and the FDT 2 tab's trace level in the shipped runtime configuration, which the
    /// runtime gives the DTMs it starts (the stand-in DTM pair in bin/DTMs).
    /// </summary>
    public class OptionDialogTests
    {
        [Fact]
        public void CancelUndoesThePendingChangesOfEveryTab()
        {
            // There is one double for each of the constructor's seven tab slots; each double
            // reports pending changes and throws if saved, so a Cancel that saved would fail the
            // test.
            var tabs = Enumerable.Range(0, 7).Select(i => new Tab()).ToArray();
            // The nulls fill the constructor's other services, and NoAdministrator answers false
            // to the admin role query.
            var dialog = new OptionDialogWindowViewModel(null, tabs[0], tabs[1], tabs[2], tabs[3], tabs[4], tabs[5], tabs[6], null, null, new NoAdministrator(), null);

            dialog.CancelCommand.Execute(null);

            Assert.All(tabs, tab => Assert.True(tab.Undone));
        }

        [Fact]
        public void SettingARoleToItsCurrentValueKeepsAnEarlierRoleChangeForSave()
        {
            int commits = 0;
            // Every IsRoleEnabled query is answered true, so InitializeState sees all roles
            // enabled; each Commit call is counted.
            var administration = new InterfaceDouble<IUserAccountServiceAdministration>((name, args) =>
            {
                commits += name == "Commit" ? 1 : 0;
                return name == "IsRoleEnabled" ? (object)true : null;
            }).Instance;
            // The constructor's title text needs the OEM settings, whose members carry WPF types that
            // do not load under Mono; the tab is made without it and given its role states as the
            // constructor gives them.
            var tab = (UserAccountManagementViewModel)FormatterServices.GetUninitializedObject(typeof(UserAccountManagementViewModel));
            tab.UserAccountServiceAdministration = administration;
            // InitializeState is private, so reflection calls it to take the role states from the
            // administration as the constructor would.
            typeof(UserAccountManagementViewModel).GetMethod("InitializeState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tab, null);

            // Operator changes from true to false, and Observer is set to the true it already has;
            // that second assignment must not drop the first change.
            tab.OperatorRoleEnabled = false;
            tab.ObserverRoleEnabled = true;
            tab.Save();

            // Exactly one Commit shows that Save wrote the operator change once.
            Assert.Equal(1, commits);
        }

        [Fact]
        public void TheFdt2TraceLevelSavedInTheShippedConfigurationReachesTheDtmsTheRuntimeStarts()
        {
            // The unique name keeps runs from sharing a catalog file.
            string catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
            var configuration = new XmlDocument();
            configuration.LoadXml(TokenBundle.ResourceManager.GetXML(ResourceBundle.Namespace, ResourceBundle.RuntimeFrameConfiguration));
            // The FDT 2 tab's OK with Critical and Error ticked.
            FDT2TraceLevelResolver.SetTraceLevelSettingToXmlDocument(configuration, 3);
            // Reading the value back checks the XML write before the runtime consumes the
            // document.
            Assert.Equal(3, FDT2TraceLevelResolver.GetTraceLevelSettingFromXmlDocument(configuration));
            ((XmlElement)configuration.SelectSingleNode("//add[@key='DTMCatalog']")).SetAttribute("value", catalogFile);

            // The frame is built from the whole edited XML, so the DTMs it starts get the saved
            // trace level and the temporary catalog.
            IRuntimeFrame frame = new RuntimeFrameReflectionFactory().CreateRuntimeFrame(configuration.OuterXml);
            try
            {
                IDTMListItem item;
                using (IDTMCatalog catalog = frame.GetDTMCatalog(DataAccessModeEnum.ReadWrite, null))
                {
                    // Update fills the empty catalog file, and the first device type found is
                    // added to a new project.
                    catalog.Update();
                    item = frame.CreateProject("P", null, null).DTMs.AddDtm(frame.RuntimeFactory.CreateTypeInfoProvider(catalog.DeviceTypeQuery(string.Empty, string.Empty).First()));
                }

                using (item.OpenDTM())
                {
                    // The started DTM is the runtime's own.
                    var dtm = (IDtm2)item.GetType().GetProperty("Dtm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(item, null);
                    // This is the flag pair that the 3 written above encodes.
                    Assert.Equal(TraceEventType.Critical | TraceEventType.Error, dtm.TraceLevel);
                }
            }
            finally
            {
                // Both cleanup steps run even when an assertion fails.
                frame.DisposeRequest(true);
                File.Delete(catalogFile);
            }
        }

        /// <summary>
        /// IsDirty is always true, so the dialog sees pending changes on every tab; Undone records
        /// the undo.
        /// </summary>
        private sealed class Tab : IOptionDialogTab
        {
            public bool Undone { get; private set; }

            public string Title => string.Empty;

            public string AutomationId => string.Empty;

            public bool IsDirty => true;

            public bool IsEnabled { get; set; }

            public void Save() => throw new InvalidOperationException("Cancel saves nothing.");

            public void UndoPendingChanges() => Undone = true;

            public void SetCustomOptions(ICustomOptions customOptions)
            {
            }
        }

        private sealed class NoAdministrator : IOsUserRoleService
        {
            public bool IsAdminRole() => false;
        }
    }
}
