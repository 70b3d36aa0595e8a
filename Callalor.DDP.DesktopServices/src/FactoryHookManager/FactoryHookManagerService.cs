/*
 * Defines the lookup key of the factory hook service, one argument type that carries an
 * instantiated DesktopObject, and an abstract class with one event per kind of desktop object.
 * Every event in that class shares the DesktopObjectInstantiated delegate, so one handler method
 * can be attached to any number of them. The args hold the object read-only, set once in the
 * constructor.
 */
using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.FactoryHookManager
{
    public class FactoryHookService : IServiceInfo
    {
        // the guid
        public static readonly string GUID = "{92F85AF9-D0BD-4d5f-8586-861D5B2095E2}";
    }

    /// <summary>
    /// Stores the object passed to the constructor without checking it and exposes it through
    /// InstantiatedObject, which has no setter.
    /// </summary>
    public class FactoryHookServiceEventArgs : EventArgs
    {
        private readonly DesktopObject _desktopObject;

        public FactoryHookServiceEventArgs(DesktopObject obj)
        {
            _desktopObject = obj;
        }

        public DesktopObject InstantiatedObject => _desktopObject;
    }

    /// <summary>
    /// Abstract events, each named for the kind of object it reports; an implementation must
    /// override every one of them.
    /// </summary>
    public abstract class FactoryHookManagerEvents
    {
        public abstract event DesktopObjectInstantiated UserFriendlyNameInstantiated;

        public abstract event DesktopObjectInstantiated ActionCategoryInstantiated;

        public abstract event DesktopObjectInstantiated ToolbarInstantiated;

        public abstract event DesktopObjectInstantiated ContextMenuInstantiated;

        public abstract event DesktopObjectInstantiated MenubarInstantiated;

        public abstract event DesktopObjectInstantiated ToolWindowInstantiated;

        public abstract event DesktopObjectInstantiated DocumentWindowInstantiated;

        /// <summary>
        /// Status bar events: the bar itself, three panel description kinds and the panel.
        /// </summary>
        public abstract event DesktopObjectInstantiated StatusbarInstantiated;

        public abstract event DesktopObjectInstantiated StatusbarTextPanelDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated StatusbarImagePanelDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated StatusbarControlPanelDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated StatusbarPanelInstantiated;

        public abstract event DesktopObjectInstantiated ActionSubListItemInstantiated;

        public abstract event DesktopObjectInstantiated CommandActionInstantiated;

        public abstract event DesktopObjectInstantiated ModalFormInstantiated;

        public abstract event DesktopObjectInstantiated EnterTextActionInstantiated;

        public abstract event DesktopObjectInstantiated HostControlActionInstantiated;

        /// <summary>
        /// Hosted content descriptions: COM control, external application, user control and URI.
        /// </summary>
        public abstract event DesktopObjectInstantiated HostedCOMControlDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated HostedExternalApplicationDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated HostedUserControlDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated HostedURIDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated ToggleStateActionInstantiated;

        public abstract event DesktopObjectInstantiated DynamicSubListActionInstantiated;

        public abstract event DesktopObjectInstantiated SelectFromListActionInstantiated;

        public abstract event DesktopObjectInstantiated ActionViewItemInstantiated;

        public abstract event DesktopObjectInstantiated ActionSeparatorItemInstantiated;

        public abstract event DesktopObjectInstantiated ActionGroupInstantiated;

        public abstract event DesktopObjectInstantiated ActionGroupSlotItemInstantiated;

        /// <summary>
        /// Resource description kinds, each reported through its own event.
        /// </summary>
        public abstract event DesktopObjectInstantiated AssemblyResourceDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated DefaultResourceDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated BelsaroResourceDescriptionInstantiated;

        public abstract event DesktopObjectInstantiated ContextInstantiated;

        public abstract event DesktopObjectInstantiated PanelInstantiated;

        public abstract event DesktopObjectInstantiated PanelKeyInstantiated;

        /// <summary>
        /// Option tree nodes and pages, followed by the object pool itself.
        /// </summary>
        public abstract event DesktopObjectInstantiated OptionNodeInstantiated;

        public abstract event DesktopObjectInstantiated OptionPageInstantiated;

        public abstract event DesktopObjectInstantiated DesktopObjectPoolInstantiated;
    }
}
