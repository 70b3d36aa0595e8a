using System;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.Factory;

namespace DDP.FoundationLayer.Tests
{
    /// <summary>
    /// Makes the foundation layer's implementation classes for the desktop objects, as a
    /// desktop implementation's factory does.
    /// </summary>
    internal class TestFactory : DesktopObjectFactory
    {
        protected override DesktopObject CreateInstanceForType(Type type)
        {
            DesktopObject desktopObject = null;
            if (typeof(ActionSubListItem).IsAssignableFrom(type)) desktopObject = new ActionSubListItemImpl();
            else if (typeof(ActionSeparatorItem).IsAssignableFrom(type)) desktopObject = new ActionSeparatorItemImpl();
            else if (typeof(ActionViewItem).IsAssignableFrom(type)) desktopObject = new ActionViewItemImpl();
            else if (typeof(CommandAction).IsAssignableFrom(type)) desktopObject = new CommandActionImpl();
            else if (typeof(ToggleStateAction).IsAssignableFrom(type)) desktopObject = new ToggleStateActionImpl();
            else if (typeof(ActionGroup).IsAssignableFrom(type)) desktopObject = new ActionGroupImpl();
            else if (typeof(ActionGroupSlotItem).IsAssignableFrom(type)) desktopObject = new ActionGroupSlotItemImpl();
            else if (typeof(Menubar).IsAssignableFrom(type)) desktopObject = new MenubarImpl();
            else if (typeof(Toolbar).IsAssignableFrom(type)) desktopObject = new ToolbarImpl();
            else if (typeof(ContextMenu).IsAssignableFrom(type)) desktopObject = new ContextMenuImpl();
            else if (type == typeof(Context)) desktopObject = new DFLContext();
            if (desktopObject == null)
            {
                return base.CreateInstanceForType(type);
            }
            OnInstanceCreated(desktopObject);
            return desktopObject;
        }
    }
}
