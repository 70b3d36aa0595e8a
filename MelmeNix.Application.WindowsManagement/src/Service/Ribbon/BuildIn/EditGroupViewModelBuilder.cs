/*
 * Assembles the ribbon's Edit group. Build first creates the empty group with its two layout
 * slots, then creates six buttons and appends them in this order: cut, copy, paste, add device,
 * delete device, rename device. The group label and every caption and tooltip are looked up
 * through the localization service, in the UI control text category, at the moment Build runs.
 * Each button's command comes from one of the two injected command services. Each button names its
 * layout slot by a string id that has to match an id registered in CreateEditGroup.
 */
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.UiAutomation;
using MelmeNix.Application.WindowsManagement.Util;
using System.Collections.Generic;
using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    /// <summary>
    /// Holds no state beyond its three services, so each call to Build returns a new group with new
    /// button view models.
    /// </summary>
    internal class EditGroupViewModelBuilder
    {
        /// <summary>
        /// Stores the services without checking them; a null argument only shows up later, as a
        /// NullReferenceException when Build reads from that service.
        /// </summary>
        public EditGroupViewModelBuilder(IEditOperationCommands editOperationCommands, IDeviceCommands deviceCommands, ILocalizeService localizeService)
        {
            _editOperationCommands = editOperationCommands;
            _deviceCommands = deviceCommands;
            _localizeService = localizeService;
        }

        /// <summary>
        /// GroupItems ends up in the order of the Add calls below, so moving a block changes the
        /// order of the buttons in the group's item list.
        /// </summary>
        public RibbonGroupViewModel Build()
        {
            // Created first, so every button is added to a group whose "CutCopy" and "AddRemove"
            // orientation groups are already registered.
            RibbonGroupViewModel editGroup = CreateEditGroup();
            //Cut
            RibbonButtonViewModel cutButtonViewModel = CreateCutButtonViewModel();
            editGroup.GroupItems.Add(cutButtonViewModel);

            //Copy
            RibbonButtonViewModel copyButtonViewModel = CreateCopyButtonViewModel();
            editGroup.GroupItems.Add(copyButtonViewModel);

            //Paste
            RibbonButtonViewModel pastButtonViewModel = CreatePastButtonViewModel();
            editGroup.GroupItems.Add(pastButtonViewModel);

            // Add Device
            RibbonButtonViewModel addDeviceButtonViewModel = CreateAddDeviceButtonViewModel();
            editGroup.GroupItems.Add(addDeviceButtonViewModel);

            // Delete Device
            RibbonButtonViewModel deleteDeviceButtonViewModel = CreateDeleteDeviceButtonViewModel();
            editGroup.GroupItems.Add(deleteDeviceButtonViewModel);

            // Rename Device
            RibbonButtonViewModel renameDeviceButtonViewModel = CreateRenameDeviceButtonViewModel();
            editGroup.GroupItems.Add(renameDeviceButtonViewModel);
            return editGroup;
        }

        /// <summary>
        /// Creates the group with the label from key RibbonGroup_Text_Edit and the 32 and 16 pixel
        /// paste images as its icons, then registers the two vertical layout slots. The slot ids
        /// are plain strings repeated in each button factory. Renaming one here without renaming
        /// the matching OrientationGroupId leaves those buttons pointing at an id the group does
        /// not have.
        /// </summary>
        private RibbonGroupViewModel CreateEditGroup()
        {
            RibbonGroupViewModel editGroup = new RibbonGroupViewModel("Edit")
            {
                Label = _localizeService.GetLocalizedStringByKey(ResourceCategory.UiControlText, "RibbonGroup_Text_Edit"),
                LargeIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Paste32.png"),
                SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Paste16.png")
            };
            // The cut, copy and paste buttons go here; this slot passes false as its third
            // argument, while the add/remove slot below passes true.
            RibbonGroupOrientationGroup orientationGroup1 = new RibbonGroupOrientationGroup("CutCopy", GroupChildrenOrientation.Vertical, false);
            editGroup.OrientationGroups.Add(orientationGroup1);
            RibbonGroupOrientationGroup orientationGroup2 = new RibbonGroupOrientationGroup("AddRemove", GroupChildrenOrientation.Vertical, true);
            editGroup.OrientationGroups.Add(orientationGroup2);
            return editGroup;
        }

        /// <summary>
        /// Cut, copy and paste are built the same way. The caption key gives both the caption and
        /// the tooltip header, a second DeviceAction_Tooltip key gives the tooltip body, and the
        /// command comes from the edit operation commands. For cut, the key tip is "X" and the
        /// command is CutCommand.
        /// </summary>
        private RibbonButtonViewModel CreateCutButtonViewModel()
        {
            RibbonButtonViewModel cutButtonViewModel;
            // Fetched once into a local because the same text fills both Caption and
            // TooltipHeader.
            string caption = GetLocalizedString(_localizeService, "RibbonButton_Text_Cut");
            {
                cutButtonViewModel = new RibbonButtonViewModel("CutSelectedNode")
                {
                    AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.Cut,
                    Caption = caption,
                    OrientationGroupId = "CutCopy",
                    SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Cut16.png"),
                    TooltipHeader = caption,
                    TooltipContent = GetLocalizedString(_localizeService, "DeviceAction_Tooltip_Cut"),
                    KeyAccessTip = "X",
                    Command = _editOperationCommands.CutCommand
                };
            }
            return cutButtonViewModel;
        }

        /// <summary>
        /// Same pattern as cut, with key tip "CP", the Copy16 image and CopyCommand.
        /// </summary>
        private RibbonButtonViewModel CreateCopyButtonViewModel()
        {
            RibbonButtonViewModel copyButtonViewModel;
            string caption = GetLocalizedString(_localizeService, "RibbonButton_Text_Copy");
            {
                copyButtonViewModel = new RibbonButtonViewModel("CopySelectedNode")
                {
                    AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.Copy,
                    Caption = caption,
                    OrientationGroupId = "CutCopy",
                    SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Copy16.png"),
                    TooltipHeader = caption,
                    TooltipContent = GetLocalizedString(_localizeService, "DeviceAction_Tooltip_Copy"),
                    KeyAccessTip = "CP",
                    Command = _editOperationCommands.CopyCommand
                };
            }
            return copyButtonViewModel;
        }

        /// <summary>
        /// Same pattern as cut, with key tip "V", the Paste16 image and PasteCommand; the id
        /// "PastSelectedNode" is used as it stands.
        /// </summary>
        private RibbonButtonViewModel CreatePastButtonViewModel()
        {
            RibbonButtonViewModel pastButtonViewModel;
            string caption = GetLocalizedString(_localizeService, "RibbonButton_Text_Paste");
            {
                pastButtonViewModel = new RibbonButtonViewModel("PastSelectedNode")
                {
                    AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.Paste,
                    Caption = caption,
                    OrientationGroupId = "CutCopy",
                    SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Paste16.png"),
                    TooltipHeader = caption,
                    TooltipContent = GetLocalizedString(_localizeService, "DeviceAction_Tooltip_Paste"),
                    KeyAccessTip = "V",
                    Command = _editOperationCommands.PasteCommand
                };
            }
            return pastButtonViewModel;
        }

        /// <summary>
        /// Its caption key comes from the DeviceAction set rather than the RibbonButton set. Its
        /// command, AddDeviceWithGui, comes from the device commands rather than the edit operation
        /// commands, and the button sits in the "AddRemove" slot.
        /// </summary>
        private RibbonButtonViewModel CreateAddDeviceButtonViewModel()
        {
            RibbonButtonViewModel addDeviceButtonViewModel;
            string caption = GetLocalizedString(_localizeService, "DeviceAction_Text_AddDevice");
            {
                addDeviceButtonViewModel = new RibbonButtonViewModel("AddDevice")
                {
                    AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.Add,
                    Caption = caption,
                    OrientationGroupId = "AddRemove",
                    SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/AddDevices16.png"),
                    TooltipHeader = caption,
                    TooltipContent = GetLocalizedString(_localizeService, "DeviceAction_Tooltip_AddDevice"),
                    KeyAccessTip = "AD",
                    Command = _deviceCommands.AddDeviceWithGui
                };
            }
            return addDeviceButtonViewModel;
        }

        /// <summary>
        /// Unlike the four buttons above, its tooltip header uses its own key,
        /// RibbonButton_Header_Remove, instead of repeating the caption; the command is
        /// RemoveDevice from the device commands.
        /// </summary>
        private RibbonButtonViewModel CreateDeleteDeviceButtonViewModel()
        {
            RibbonButtonViewModel deleteDeviceButtonViewModel;
            string caption = GetLocalizedString(_localizeService, "DeviceAction_Text_Remove");
            {
                deleteDeviceButtonViewModel = new RibbonButtonViewModel("DeleteSelectedNode")
                {
                    AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.Remove,
                    Caption = caption,
                    OrientationGroupId = "AddRemove",
                    SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Delete16.png"),
                    TooltipHeader = GetLocalizedString(_localizeService, "RibbonButton_Header_Remove"),
                    TooltipContent = GetLocalizedString(_localizeService, "DeviceAction_Tooltip_Remove"),
                    KeyAccessTip = "RV",
                    Command = _deviceCommands.RemoveDevice
                };
            }
            return deleteDeviceButtonViewModel;
        }

        /// <summary>
        /// Built like the delete button, with the separate header key RibbonButton_Header_Rename,
        /// key tip "RN" and the RenameDevice command.
        /// </summary>
        private RibbonButtonViewModel CreateRenameDeviceButtonViewModel()
        {
            RibbonButtonViewModel renameDeviceButtonViewModel;
            string caption = GetLocalizedString(_localizeService, "DeviceAction_Text_Rename");
            {
                renameDeviceButtonViewModel = new RibbonButtonViewModel("Rename")
                {
                    AutomationId = AutomationId.MainPage.Ribbon.Device.DeviceElements.Rename,
                    Caption = caption,
                    OrientationGroupId = "AddRemove",
                    SmallIcon = ImageUtility.CreateImageSource("/MelmeNix.Application.Resources;component/Images/Rename16.png"),
                    TooltipHeader = GetLocalizedString(_localizeService, "RibbonButton_Header_Rename"),
                    TooltipContent = GetLocalizedString(_localizeService, "DeviceAction_Tooltip_Rename"),
                    KeyAccessTip = "RN",
                    Command = _deviceCommands.RenameDevice
                };
            }
            return renameDeviceButtonViewModel;
        }

        /// <summary>
        /// Static, so it depends only on the service it is given. It fixes the category to
        /// UiControlText, the same category CreateEditGroup uses directly for the group label.
        /// </summary>
        private static string GetLocalizedString(ILocalizeService localizeService, string resourceKey)
        {
            return localizeService.GetLocalizedStringByKey(ResourceCategory.UiControlText, resourceKey);
        }
        /// <summary>
        /// Readonly references set once in the constructor and shared by all the factory methods.
        /// </summary>
        private readonly IEditOperationCommands _editOperationCommands;
        private readonly IDeviceCommands _deviceCommands;
        private readonly ILocalizeService _localizeService;
    }
}
