using System.Linq;
using Fdt;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Actions.Misc;
using MelmeNix.Application.Model;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    public class DTMFunctionMenuBuilderTests
    {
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

            Assert.Equal(new[] { "OnlineParameter", "OfflineParameter", "Additional" }, menu.Children.Select(item => item.ApplicationId));
            FunctionMenuBuilderItem online = menu.Children[0];
            Assert.Equal(new[] { "Parameterize online", "Edit the device", "1" }, new[] { online.Caption, online.Tooltip, online.FunctionId });
            Assert.True(online.Enabled);
            Assert.Null(menu.Children[1].FunctionId);
            FunctionMenuBuilderItem additional = menu.Children[2];
            Assert.True(additional.IsFirstOfGroup);
            Assert.Equal(new[] { "Reset", "Hidden trend" }, additional.Children.Select(item => item.Caption));
            Assert.Equal("7", additional.Children[0].FunctionId);
            Assert.False(additional.Children[1].Visible);
            Assert.Equal(3, functions.FunctionItems.Count);
        }
    }
}
