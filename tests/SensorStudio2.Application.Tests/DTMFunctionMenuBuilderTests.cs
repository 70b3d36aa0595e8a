/*
 * Builds function menus from XML templates with DTMFunctionMenuBuilder and checks the tree of
 * items it returns. The first test uses an inline template of standard entries keyed by appID, a
 * separator, and a submenu holding the DTMFunctions placeholder. The second loads the template
 * that DTMMenuTemplateBuilder produces, with a localize double. It then checks that the Compare
 * entry is enabled only once a matching function exists.
 */
using System.Linq;
using Fdt;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Actions.Misc;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    public class DTMFunctionMenuBuilderTests
    {
        /// <summary>
        /// StandardFunctionNames supplies caption and tooltip for fdtOnlineParameter; the Separator
        /// is expected to mark the entry after it as first of its group, and DTMFunctions receives
        /// the functions no standard entry takes.
        /// </summary>
        private const string Template = "<Main>"
            + "<StandardFunctionNames><Data appID=\"fdtOnlineParameter\" caption=\"Parameterize online\" tooltip=\"Edit the device\"/></StandardFunctionNames>"
            + "<MenuTemplate>"
            + "<StandardMenu appID=\"fdtOnlineParameter\"/><StandardMenu appID=\"fdtOfflineParameter\"/>"
            + "<Separator/>"
            + "<SubMenu caption=\"Additional functions\" keyName=\"Additional\"><DTMFunctions/></SubMenu>"
            + "</MenuTemplate></Main>";

        [Fact]
        public void StandardFunctionsFillTheTemplateAndOtherFunctionsGoBelowTheDtmFunctionsEntry()
        {
            var builder = new DTMFunctionMenuBuilder();
            builder.LoadMenuTemplate(Template);
            // Three functions: a command with no application id, an OnlineParameter UI function,
            // and a disabled, hidden UI function.
            var functions = new FunctionInfo
            {
                FunctionItems = new FdtList<FunctionItem>
                {
                    new CommandFunction { FunctionId = 7, Label = "Reset", Enabled = true },
                    new UiFunction { FunctionId = 1, ApplicationId = ApplicationId.OnlineParameter, Label = "Online", Enabled = true },
                    new UiFunction { FunctionId = 2, Label = "Hidden trend", Enabled = false, Hidden = true },
                }
            };

            FunctionMenuBuilderItem menu = builder.BuildMenu(functions);

            // The top level keeps template order, and the submenu is identified by its keyName.
            Assert.Equal(new[] { "OnlineParameter", "OfflineParameter", "Additional" }, menu.Children.Select(item => item.ApplicationId));
            FunctionMenuBuilderItem online = menu.Children[0];
            // Caption and tooltip come from the template's StandardFunctionNames, not from the
            // function's Label "Online"; FunctionId is the function's id as a string.
            Assert.Equal(new[] { "Parameterize online", "Edit the device", "1" }, new[] { online.Caption, online.Tooltip, online.FunctionId });
            Assert.True(online.Enabled);
            // No function maps to OfflineParameter, so the entry stays in the menu with no
            // function id.
            Assert.Null(menu.Children[1].FunctionId);
            FunctionMenuBuilderItem additional = menu.Children[2];
            Assert.True(additional.IsFirstOfGroup);
            // The unmatched functions keep their list order, and the hidden one is still added,
            // only not visible.
            Assert.Equal(new[] { "Reset", "Hidden trend" }, additional.Children.Select(item => item.Caption));
            Assert.Equal("7", additional.Children[0].FunctionId);
            Assert.False(additional.Children[1].Visible);
            // BuildMenu leaves the input list's count at three.
            Assert.Equal(3, functions.FunctionItems.Count);
        }

        /// <summary>
        /// The shipped template (049 Config/DTMMenuTemplate.xml) filled by the template builder: the device menu takes its
        /// Compare and Additional functions entries by these ids (NetworkViewMenuDataProvider), and the Device tab enables
        /// its buttons as they are enabled (DeviceRibbonMenuBuilder).
        /// </summary>
        [Fact]
        public void TheShippedTemplateGivesCompareAndAdditionalFunctionsEnabledByTheDtmsFunctions()
        {
            // The localize double returns its first argument unchanged.
            var templateBuilder = new DTMMenuTemplateBuilder { LocalizeService = new InterfaceDouble<ILocalizeService>((name, args) => args[0]).Instance };
            var builder = new DTMFunctionMenuBuilder();
            builder.LoadMenuTemplate(templateBuilder.DTMMenuTemplate);
            // Only a command function and nothing for Compare, so Compare should come out disabled
            // while Additional functions holds the command.
            var functions = new FunctionInfo { FunctionItems = new FdtList<FunctionItem> { new CommandFunction { FunctionId = 1, Label = "Reset" } } };

            FunctionMenuBuilderItem menu = builder.BuildMenu(functions);
            FunctionMenuBuilderItem compare = menu.Children.Single(item => item.ApplicationId == "fdtCompare");
            FunctionMenuBuilderItem additional = menu.Children.Single(item => item.ApplicationId == "fdtAdditionalFunctions");
            Assert.False(compare.Enabled);
            Assert.True(additional.Enabled);
            Assert.Equal("Reset", additional.Children.Single().Caption);

            // The same builder is reused: after an OnlineCompare function is added, a second
            // BuildMenu enables Compare and puts the function under it.
            functions.FunctionItems.Add(new UiFunction { FunctionId = 2, ApplicationId = ApplicationId.OnlineCompare, Label = "Compare" });
            compare = builder.BuildMenu(functions).Children.Single(item => item.ApplicationId == "fdtCompare");
            Assert.True(compare.Enabled);
            Assert.Equal("2", compare.Children.Single(item => item.ApplicationId == "OnlineCompare").FunctionId);
        }
    }
}
