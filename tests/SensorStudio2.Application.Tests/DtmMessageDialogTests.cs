/*
 * Builds the environment GUI on doubles of the message box, project and catalogue services, then
 * checks how a DTM dialog request's default button and the box's answer are translated.
 */
using MelmeNix.Application;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime.Callbacks;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// A DTM's message dialog request reaches the frame's message box service through the environment GUI.
    /// </summary>
    public class DtmMessageDialogTests
    {
        [Fact]
        public void ASecondDefaultOfRetryCancelIsTheSecondButton()
        {
            object defaultButton = null;
            // The double records the sixth argument of any call as the default button and always
            // answers Cancel.
            var messageBoxes = new InterfaceDouble<IMessageBoxService>((name, args) =>
            {
                defaultButton = args[5];
                return MessageBoxResult.Cancel;
            }).Instance;
            // These doubles answer only get_Events, with event objects, and return null for
            // everything else. The other constructor arguments are null.
            var projectService = new InterfaceDouble<IProjectService>((name, args) => name == "get_Events" ? new InterfaceDouble<IProjectServiceEvents>((n, a) => null).Instance : null).Instance;
            var catalogueService = new InterfaceDouble<IDtmCatalogueService>((name, args) => name == "get_Events" ? new CatalogueServiceEvents() : null).Instance;
            var environment = new BaseAppEnvironmentGui(null, projectService, catalogueService, null, null, null, messageBoxes, null, null, null, null);

            DTMDialog.ResultMessageEnum result = environment.ShowDialog("d1", "Write failed.", "Pump A", DTMDialog.MessageButtonsEnum.MessageButtonsRetryCancel,
                DTMDialog.MessageTypeEnum.MessageTypeStop, DTMDialog.DefaultMessageButtonsEnum.DefaultMessageButton2, null, null);

            // DefaultMessageButton2 arrives as the second button, and the box's Cancel comes back
            // as ResultMessageCancel.
            Assert.Equal(DefaultButton.Second, defaultButton);
            Assert.Equal(DTMDialog.ResultMessageEnum.ResultMessageCancel, result);
        }
    }
}
