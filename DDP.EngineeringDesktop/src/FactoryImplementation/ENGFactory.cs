/*
 * Maps abstract desktop object types to the engineering desktop's concrete implementations.
 * CreateInstanceForType tests the requested type against a fixed series of base types. On the
 * first base type that equals the request or is an ancestor of it, it builds the matching concrete
 * object, passes it to OnInstanceCreated and returns it. Types that match none of the checks go to
 * the base factory. The frame window given to the constructor is kept and handed only to newly
 * built status bars.
 */
using System;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ResourcesImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.EngineeringDesktop.DescriptionsImplementation;
using Callalor.DDP.EngineeringDesktop.DesktopObjectPools;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.StatusbarImplementation;
using Callalor.DDP.EngineeringDesktop.UserFriendlyNamesImplementation;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;

namespace Callalor.DDP.EngineeringDesktop.FactoryImplementation
{
    /// <summary>
    /// A subclass request is answered with the fixed implementation for its base, not with an
    /// instance of the requested subclass. For example, asking for any class derived from
    /// ToolWindow yields an ENGToolWindow, whatever that subclass adds.
    /// </summary>
    public class ENGFactory : DesktopObjectFactory
    {
        /// <summary>
        /// Set once in the constructor and never replaced; it is read only in the Statusbar branch,
        /// so every other object built here gets no link to the frame window.
        /// </summary>
        private readonly ENGFrameWindow _parentWindow;

        /// <summary>
        /// The frame window is stored as given and nothing here checks it for null, so a null
        /// argument only shows up later as a status bar whose ParentWindow is null.
        /// </summary>
        public ENGFactory(ENGFrameWindow frameWindow)
        {
            _parentWindow = frameWindow;
        }

        /// <summary>
        /// Creates an instance of a object of the given type.
        /// </summary>
        protected override DesktopObject CreateInstanceForType(Type type)
        {
            //Create instance of ActionViewItem
            if (type.Equals(typeof(ActionViewItem)) ||
                type.IsSubclassOf(typeof(ActionViewItem)))
            {
                // Each check pairs Equals with IsSubclassOf because IsSubclassOf is false for the
                // type itself; without Equals, a request for exactly ActionViewItem would fall
                // through to the base factory. IsSubclassOf ignores interfaces. A null type throws
                // NullReferenceException at the first Equals call, before any branch is tried.
                ActionViewItemImpl desktopObject = new ActionViewItemImpl();
                // Every branch hands the new object to OnInstanceCreated before returning it, so
                // whatever the base class does there applies to each object this factory builds.
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of CommandAction
            if (type.Equals(typeof(CommandAction)) ||
                type.IsSubclassOf(typeof(CommandAction)))
            {
                // Checks are tried top to bottom and the first match returns. If one listed type
                // derives from another listed type, whichever check comes first decides which
                // implementation is built, so reordering branches can change results.
                CommandActionImpl desktopObject = new CommandActionImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ActionGroup
            if (type.Equals(typeof(ActionGroup)) ||
                type.IsSubclassOf(typeof(ActionGroup)))
            {
                ActionGroupImpl desktopObject = new ActionGroupImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of AssemblyResourceDescription
            if (type.Equals(typeof(AssemblyResourceDescription)) ||
                type.IsSubclassOf(typeof(AssemblyResourceDescription)))
            {
                ENGAssemblyResourceDescription desktopObject = new ENGAssemblyResourceDescription();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ActionGroupSlotItem
            if (type.Equals(typeof(ActionGroupSlotItem)) ||
                type.IsSubclassOf(typeof(ActionGroupSlotItem)))
            {
                ActionGroupSlotItemImpl desktopObject = new ActionGroupSlotItemImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of DesktopObjectPool
            if (type.Equals(typeof(DesktopObjectPool)) ||
                type.IsSubclassOf(typeof(DesktopObjectPool)))
            {
                ENGDesktopObjectPool desktopObject = new ENGDesktopObjectPool();
                // The pool is returned straight after construction; this branch adds nothing to
                // it, so it starts in whatever state its own constructor leaves.
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ToggleStateAction
            if (type.Equals(typeof(ToggleStateAction)) ||
                type.IsSubclassOf(typeof(ToggleStateAction)))
            {
                ToggleStateActionImpl desktopObject = new ToggleStateActionImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ActionCategory
            if (type.Equals(typeof(ActionCategory)) ||
                type.IsSubclassOf(typeof(ActionCategory)))
            {
                ActionCategoryImpl desktopObject = new ActionCategoryImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ActionSubListItem
            if (type.Equals(typeof(ActionSubListItem)) ||
                type.IsSubclassOf(typeof(ActionSubListItem)))
            {
                ActionSubListItemImpl desktopObject = new ActionSubListItemImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of HostedUserControlDescription
            if (type.Equals(typeof(HostedUserControlDescription)) ||
                type.IsSubclassOf(typeof(HostedUserControlDescription)))
            {
                ENGHostedUserControlDescription desktopObject = new ENGHostedUserControlDescription();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ToolWindow
            if (type.Equals(typeof(ToolWindow)) ||
                type.IsSubclassOf(typeof(ToolWindow)))
            {
                // Tool windows, like document windows further down, are built with a parameterless
                // constructor and receive no frame window here, unlike status bars.
                ENGToolWindow desktopObject = new ENGToolWindow();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of Toolbar
            if (type.Equals(typeof(Toolbar)) ||
                 type.IsSubclassOf(typeof(Toolbar)))
            {
                ToolbarImpl desktopObject = new ToolbarImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of StatusbarPanel
            if (type.Equals(typeof(StatusbarPanel)) ||
                type.IsSubclassOf(typeof(StatusbarPanel)))
            {
                // If any of the status bar panel description types tested below derived from
                // StatusbarPanel, this earlier check would catch them. The text, image and control
                // panel branches would then never be reached.
                ENGStatusbarPanel desktopObject = new ENGStatusbarPanel();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ENGStatusbarTextPanel
            if (type.Equals(typeof(StatusbarTextPanelDescription)) ||
                type.IsSubclassOf(typeof(StatusbarTextPanelDescription)))
            {
                // The requested type is a description type, but the object built is a panel class.
                // A request for StatusbarTextPanelDescription receives an ENGStatusbarTextPanel,
                // which the DesktopObject return type admits.
                ENGStatusbarTextPanel desktopObject = new ENGStatusbarTextPanel();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ENGStatusbarImagePanel
            if (type.Equals(typeof(StatusbarImagePanelDescription)) ||
                type.IsSubclassOf(typeof(StatusbarImagePanelDescription)))
            {
                // Same pattern as the text panel branch: an image panel description request yields
                // an ENGStatusbarImagePanel.
                ENGStatusbarImagePanel desktopObject = new ENGStatusbarImagePanel();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ContextMenu
            if (type.Equals(typeof(ContextMenu)) ||
                type.IsSubclassOf(typeof(ContextMenu)))
            {
                ContextMenuImpl desktopObject = new ContextMenuImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of Menubar
            if (type.Equals(typeof(Menubar)) ||
                type.IsSubclassOf(typeof(Menubar)))
            {
                MenubarImpl desktopObject = new MenubarImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of DocumentWindow
            if (type.Equals(typeof(DocumentWindow)) ||
                type.IsSubclassOf(typeof(DocumentWindow)))
            {
                ENGDocumentWindow desktopObject = new ENGDocumentWindow();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of Statusbar
            if (type.Equals(typeof(Statusbar)) ||
                type.IsSubclassOf(typeof(Statusbar)))
            {
                ENGStatusbar desktopObject = new ENGStatusbar();
                // This is the only branch that sets anything on the new object. ParentWindow is
                // assigned before OnInstanceCreated, so the status bar already holds the frame
                // window when that call receives it.
                desktopObject.ParentWindow = _parentWindow;
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ENGStatusbarControlPanel
            if (type.Equals(typeof(StatusbarControlPanelDescription)) ||
                type.IsSubclassOf(typeof(StatusbarControlPanelDescription)))
            {
                // Same pattern as the text and image panels: a control panel description request
                // yields an ENGStatusbarControlPanel.
                ENGStatusbarControlPanel desktopObject = new ENGStatusbarControlPanel();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of HostedCOMControlDescription
            if (type.Equals(typeof(HostedCOMControlDescription)) ||
                type.IsSubclassOf(typeof(HostedCOMControlDescription)))
            {
                ENGHostedCOMControlDescription desktopObject = new ENGHostedCOMControlDescription();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ActionSeparatorItem
            if (type.Equals(typeof(ActionSeparatorItem)) ||
                type.IsSubclassOf(typeof(ActionSeparatorItem)))
            {
                ActionSeparatorItemImpl desktopObject = new ActionSeparatorItemImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of UserFriendlyName
            if (type.Equals(typeof(UserFriendlyName)) ||
                type.IsSubclassOf(typeof(UserFriendlyName)))
            {
                ENGUserFriendlyName desktopObject = new ENGUserFriendlyName();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of DynamicSubListAction
            if (type.Equals(typeof(DynamicSubListAction)) ||
                type.IsSubclassOf(typeof(DynamicSubListAction)))
            {
                DynamicSubListActionImpl desktopObject = new DynamicSubListActionImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ModalForm
            if (type.Equals(typeof(ModalForm)) ||
                type.IsSubclassOf(typeof(ModalForm)))
            {
                ENGModalForm desktopObject = new ENGModalForm();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of EnterTextAction
            if (type.Equals(typeof(EnterTextAction)) ||
                type.IsSubclassOf(typeof(EnterTextAction)))
            {
                EnterTextActionImpl desktopObject = new EnterTextActionImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of HostControlAction
            if (type.Equals(typeof(HostControlAction)) ||
                type.IsSubclassOf(typeof(HostControlAction)))
            {
                HostControlActionImpl desktopObject = new HostControlActionImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of HostedURIDescription
            if (type.Equals(typeof(HostedURIDescription)) ||
                type.IsSubclassOf(typeof(HostedURIDescription)))
            {
                ENGHostedURIDescription desktopObject = new ENGHostedURIDescription();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of SelectFromListAction
            if (type.Equals(typeof(SelectFromListAction)) ||
                type.IsSubclassOf(typeof(SelectFromListAction)))
            {
                SelectFromListActionImpl desktopObject = new SelectFromListActionImpl();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of DefaultResourceDescription
            if (type.Equals(typeof(DefaultResourceDescription)) ||
                type.IsSubclassOf(typeof(DefaultResourceDescription)))
            {
                ENGDefaultResourceDescription desktopObject = new ENGDefaultResourceDescription();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of KeyStrokeContext
            if (type.Equals(typeof(KeyStrokeContext)) ||
               type.IsSubclassOf(typeof(KeyStrokeContext)))
            {
                // Unlike the other branches, this builds the requested base type itself,
                // KeyStrokeContext, rather than a separate implementation class. A request for a
                // KeyStrokeContext subclass therefore gets a plain KeyStrokeContext.
                KeyStrokeContext desktopObject = new KeyStrokeContext();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of ENGContext
            if (type.Equals(typeof(Context)) ||
                type.IsSubclassOf(typeof(Context)))
            {
                // Any other Context request yields an ENGContext. KeyStrokeContext is tested
                // above, so if it derives from Context, moving this check above it would make
                // keystroke context requests produce ENGContext instead.
                ENGContext desktopObject = new ENGContext();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            //Create instance of DFLResourceStringList
            if (type.Equals(typeof(ResourceStringList)) ||
                type.IsSubclassOf(typeof(ResourceStringList)))
            {
                // Resource string lists are the one case here mapped to a DFL-prefixed class
                // rather than an ENG-prefixed or Impl-suffixed one.
                DFLResourceStringList desktopObject = new DFLResourceStringList();
                OnInstanceCreated(desktopObject);

                return desktopObject;
            }
            // Reached for any type that none of the checks above matched, including types
            // unrelated to every listed base; what comes back for those is decided by the base
            // factory.
            return base.CreateInstanceForType(type);
        }
    }
}
