#region Using Directives

using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.FactoryHookManager;

#endregion


namespace Callalor.DDP.DesktopFoundationLayer.FactoryHookManagerImplementation
{
    /// <summary>
    /// Implementation of FactoryHookManagerEvents, which reports the instantiation of certain types of classes
    /// </summary>
    public class DFLFactoryHookManager : FactoryHookManagerEvents, IFactoryHookManager
    {
        /// <summary>
        /// Gets access to existing FactoryHookManagerEvents
        /// This situation occurs if the service manager initializes the fhm before the factory created an instance of the FHM
        /// </summary>
        /// <value>The events.</value>
        /// <returns>instance of this class</returns>
        public FactoryHookManagerEvents Events
        {
            // Always hands back this same instance, so code that reaches the service through
            // Events and code that reaches it directly subscribe to the same event fields.
            get { return this; }
        }

        /// <summary>
        /// Creates service instance and registers the instantiation events in the factory
        /// </summary>
        public DFLFactoryHookManager()
        {
            // First Register to ServiceManager -> necessary for full-featured ServiceManagers, like in DoXHC
            ServiceManager.GetInstance().RegisterService(FactoryHookService.GUID, this);

            // The following constructor is executed and the instance is provided later
            this.factory = DesktopObjectFactory.Instance;
            // The subscription is made only after the service is registered, so a lookup through
            // ServiceManager can already return this instance while the factory is still being
            // hooked up. Objects that the factory created before this line are never reported, and
            // this handler is not removed anywhere in this class.
            this.factory.DesktopObjectInstantiated += new DesktopObjectFactoryEventHandler(DesktopObjectInstantiatedEventHandler);
        }

        // create event receiver
        private readonly DesktopObjectFactory factory;

        /// <summary>
        /// Raised if a new DesktopObject of type UserFriendlyName was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated UserFriendlyNameInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ActionCategory was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ActionCategoryInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type Toolbar was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ToolbarInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ContextMenu was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ContextMenuInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type MenuBar was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated MenubarInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ToolWindow was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ToolWindowInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type DocumentWindow was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated DocumentWindowInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type Statusbar was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated StatusbarInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type StatusbarTextPanelDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated StatusbarTextPanelDescriptionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type StatusbarImagePanelDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated StatusbarImagePanelDescriptionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type StatusbarControlDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated StatusbarControlPanelDescriptionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type StatusbarPanel was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated StatusbarPanelInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ActionSubListItem was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ActionSubListItemInstantiated;


        /// <summary>
        /// Raised if a new DesktopObject of type CommandAction was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated CommandActionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ModalForm was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ModalFormInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type EnterTextAction was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated EnterTextActionInstantiated;

        /// <summary>
        /// Raised a new DesktopObject of type HostControlAction was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated HostControlActionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type HostedControlDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated HostedCOMControlDescriptionInstantiated;

        /// <summary>
        /// Raised a new DesktopObject of type HostedExternalApplication was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated HostedExternalApplicationDescriptionInstantiated;

        /// <summary>
        /// Raised a new DesktopObject of type HostedUserControlDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated HostedUserControlDescriptionInstantiated;

        /// <summary>
        /// Raised a new DesktopObject of type HostedURIDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated HostedURIDescriptionInstantiated;

        /// <summary>
        /// Raised a new DesktopObject of type ToggleAction was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ToggleStateActionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type SelectFromListAction was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated SelectFromListActionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type DynamicSubListAction was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated DynamicSubListActionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ActionViewItem was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ActionViewItemInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ActionSeparatorItem was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ActionSeparatorItemInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ActionGroup was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ActionGroupInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type ActionGroupSlotItem was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ActionGroupSlotItemInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type AssemblyResourceDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated AssemblyResourceDescriptionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type DefaultResourceDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated DefaultResourceDescriptionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type BelsaroResourceDescription was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated BelsaroResourceDescriptionInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type Context was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated ContextInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type DesktopObjectPool was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated DesktopObjectPoolInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type Panel was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated PanelInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type PanelKey was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated PanelKeyInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type OptionNode was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated OptionNodeInstantiated;

        /// <summary>
        /// Raised if a new DesktopObject of type OptionPage was instantiated by the factory
        /// </summary>
        public override event DesktopObjectInstantiated OptionPageInstantiated;
        #region EventHandler Implementation

        /// <summary>
        /// EventHandler method for corresponding EventHandler of DOF.
        /// Determines the type of the instantiated DesktopObject and delegates it. 
        /// Events are only defined for most relevant DesktopObject types.
        /// </summary>
        /// <param name="createdObject">Object that has been instantiated by the factory</param>
        private void DesktopObjectInstantiatedEventHandler(Callalor.DDP.DesktopObjects.DesktopObject createdObject)
        {
            // wrap the instantiated DesktopObject into generic instantiation event arguments.
            FactoryHookServiceEventArgs factoryHookServiceEventArgs = new FactoryHookServiceEventArgs(createdObject);

            // Determine type of the created object and execute corresponding event, if subscriber exist
            System.Type objectType = createdObject.GetType();
            // Only the first matching branch runs, so each created object raises at most one
            // event. The Equals-or-IsSubclassOf test matches the exact class or any class derived
            // from it. If one listed type derives from another, whichever is checked earlier here
            // wins. Moving a branch therefore changes which event fires for derived types. A type
            // that matches no branch raises nothing. A null createdObject fails at GetType above,
            // before any event is raised.
            if (objectType.Equals(typeof(ActionViewItem)) || objectType.IsSubclassOf(typeof(ActionViewItem)))
            {
                // A field-like event is null while it has no subscribers. Skipping the call then
                // avoids a NullReferenceException, and objects nobody listens for are ignored.
                if (ActionViewItemInstantiated != null)
                {
                    // Subscribers run synchronously inside the factory's DesktopObjectInstantiated
                    // callback. An exception thrown by a subscriber is not caught in this handler.
                    ActionViewItemInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(CommandAction)) || objectType.IsSubclassOf(typeof(CommandAction)))
            {
                // CommandAction is tested after ActionViewItem, so an object that matches both
                // raises only ActionViewItemInstantiated.
                if (CommandActionInstantiated != null)
                {
                    // The same FactoryHookServiceEventArgs instance goes to every subscriber of
                    // this event.
                    CommandActionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ActionGroup)) || objectType.IsSubclassOf(typeof(ActionGroup)))
            {
                // A null check lets creation of an ActionGroup pass silently when no one
                // subscribes.
                if (ActionGroupInstantiated != null)
                {
                    ActionGroupInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(AssemblyResourceDescription)) || objectType.IsSubclassOf(typeof(AssemblyResourceDescription)))
            {
                if (AssemblyResourceDescriptionInstantiated != null)
                {
                    AssemblyResourceDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ActionGroupSlotItem)) || objectType.IsSubclassOf(typeof(ActionGroupSlotItem)))
            {
                if (ActionGroupSlotItemInstantiated != null)
                {
                    ActionGroupSlotItemInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(DesktopObjectPool)) || objectType.IsSubclassOf(typeof(DesktopObjectPool)))
            {
                if (DesktopObjectPoolInstantiated != null)
                {
                    DesktopObjectPoolInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ToggleStateAction)) || objectType.IsSubclassOf(typeof(ToggleStateAction)))
            {

                // This branch is reached only if none of the action and pool checks above matched.
                // A ToggleStateAction subtype that also derives from an earlier type is reported
                // under that earlier event.
                if (ToggleStateActionInstantiated != null)
                {
                    ToggleStateActionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ActionCategory)) || objectType.IsSubclassOf(typeof(ActionCategory)))
            {
                if (ActionCategoryInstantiated != null)
                {
                    ActionCategoryInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ActionSubListItem)) || objectType.IsSubclassOf(typeof(ActionSubListItem)))
            {
                if (ActionSubListItemInstantiated != null)
                {
                    ActionSubListItemInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(HostedUserControlDescription)) || objectType.IsSubclassOf(typeof(HostedUserControlDescription)))
            {
                if (HostedUserControlDescriptionInstantiated != null)
                {
                    HostedUserControlDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ToolWindow)) || objectType.IsSubclassOf(typeof(ToolWindow)))
            {
                // ToolWindow is tested before DocumentWindow, so a class deriving from both
                // hierarchies is reported as a tool window.
                if (ToolWindowInstantiated != null)
                {
                    ToolWindowInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(Toolbar)) || objectType.IsSubclassOf(typeof(Toolbar)))
            {
                // Toolbar is checked ahead of ContextMenu and Menubar. A class that derives from
                // both Toolbar and a menu type is reported as a toolbar.
                if (ToolbarInstantiated != null)
                {
                    ToolbarInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(StatusbarPanel)) || objectType.IsSubclassOf(typeof(StatusbarPanel)))
            {
                // StatusbarPanel is checked before the three panel description types and before
                // Statusbar. Subtypes shared with those types raise only
                // StatusbarPanelInstantiated.
                if (StatusbarPanelInstantiated != null)
                {
                    StatusbarPanelInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(StatusbarTextPanelDescription)) || objectType.IsSubclassOf(typeof(StatusbarTextPanelDescription)))
            {
                if (StatusbarTextPanelDescriptionInstantiated != null)
                {
                    StatusbarTextPanelDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(StatusbarImagePanelDescription)) || objectType.IsSubclassOf(typeof(StatusbarImagePanelDescription)))
            {
                if (StatusbarImagePanelDescriptionInstantiated != null)
                {
                    StatusbarImagePanelDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ContextMenu)) || objectType.IsSubclassOf(typeof(ContextMenu)))
            {
                if (ContextMenuInstantiated != null)
                {
                    ContextMenuInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(Menubar)) || objectType.IsSubclassOf(typeof(Menubar)))
            {
                if (MenubarInstantiated != null)
                {
                    MenubarInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(DocumentWindow)) || objectType.IsSubclassOf(typeof(DocumentWindow)))
            {
                if (DocumentWindowInstantiated != null)
                {
                    DocumentWindowInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(Statusbar)) || objectType.IsSubclassOf(typeof(Statusbar)))
            {
                // Statusbar comes after its panel and description branches. Those objects never
                // reach this test.
                if (StatusbarInstantiated != null)
                {
                    StatusbarInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(HostedCOMControlDescription)) || objectType.IsSubclassOf(typeof(HostedCOMControlDescription)))
            {
                if (HostedCOMControlDescriptionInstantiated != null)
                {
                    HostedCOMControlDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(StatusbarControlPanelDescription)) || objectType.IsSubclassOf(typeof(StatusbarControlPanelDescription)))
            {
                if (StatusbarControlPanelDescriptionInstantiated != null)
                {
                    StatusbarControlPanelDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(ActionSeparatorItem)) || objectType.IsSubclassOf(typeof(ActionSeparatorItem)))
            {
                if (ActionSeparatorItemInstantiated != null)
                {
                    ActionSeparatorItemInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(UserFriendlyName)) || objectType.IsSubclassOf(typeof(UserFriendlyName)))
            {
                // UserFriendlyName is checked late in the chain, so any subtype that also matches
                // an earlier listed type raises that earlier event instead.
                if (UserFriendlyNameInstantiated != null)
                {
                    UserFriendlyNameInstantiated(this, factoryHookServiceEventArgs);
                }
            }

            else if (objectType.Equals(typeof(ModalForm)) || objectType.IsSubclassOf(typeof(ModalForm)))
            {
                if (ModalFormInstantiated != null)
                {
                    ModalFormInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(EnterTextAction)) || objectType.IsSubclassOf(typeof(EnterTextAction)))
            {
                if (EnterTextActionInstantiated != null)
                {
                    EnterTextActionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(HostControlAction)) || objectType.IsSubclassOf(typeof(HostControlAction)))
            {
                if (HostControlActionInstantiated != null)
                {
                    HostControlActionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(HostedURIDescription)) || objectType.IsSubclassOf(typeof(HostedURIDescription)))
            {
                if (HostedURIDescriptionInstantiated != null)
                {
                    HostedURIDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(SelectFromListAction)) || objectType.IsSubclassOf(typeof(SelectFromListAction)))
            {
                if (SelectFromListActionInstantiated != null)
                {
                    SelectFromListActionInstantiated(this, factoryHookServiceEventArgs);
                }
            }

            else if (objectType.Equals(typeof(DynamicSubListAction)) || objectType.IsSubclassOf(typeof(DynamicSubListAction)))
            {
                if (DynamicSubListActionInstantiated != null)
                {
                    DynamicSubListActionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(DefaultResourceDescription)) || objectType.IsSubclassOf(typeof(DefaultResourceDescription)))
            {
                if (DefaultResourceDescriptionInstantiated != null)
                {
                    DefaultResourceDescriptionInstantiated(this, factoryHookServiceEventArgs);
                }
            }
            else if (objectType.Equals(typeof(Context)) || objectType.IsSubclassOf(typeof(Context)))
            {
                // Context is the last branch. Any object reaching here that is not a Context or a
                // subclass of it leaves the handler without raising an event.
                if (ContextInstantiated != null)
                {
                    ContextInstantiated(this, factoryHookServiceEventArgs);
                }
            }
        }
        #endregion
    }
}
