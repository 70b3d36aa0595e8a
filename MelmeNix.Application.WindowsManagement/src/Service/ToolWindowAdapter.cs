using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Services.Exceptions;

namespace MelmeNix.Application.WindowsManagement.Service
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// One adapter per docking window, since the part is non-shared; it wraps an Actipro
    /// DockingWindow and resizes it by rewriting the slot sizes of the split containers above it.
    /// </summary>
    [Export(typeof(IToolWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ToolWindowAdapter : IToolWindow
    {
        #region properties


        /// <summary>
        /// gets the unique name of the window
        /// </summary>
        public string WindowName
        {
            // Throws a NullReferenceException until SetWindowSource has been called, as do most
            // members that read DockingWindow directly.
            get { return DockingWindow.Name; }
        }

        /// <summary>
        /// gets the content of tool window
        /// </summary>
        public object WindowContent
        {
            get
            {
                return DockingWindow.Content;
            }
        }

        /// <summary>
        /// gets the type of the tool window
        /// </summary>
        public WindowTypeEnum WindowType
        {
            get
            {
                return GetWindowType();
            }
        }


        /// <summary>
        /// gets/sets the tool window type
        /// </summary>
        public ToolWindowType ToolWindowType { get; set; }


        /// <summary>
        /// gets the host
        /// </summary>
        public FrameworkElement Scope
        {
            get
            {
                return DockingWindow;
            }
        }


        /// <summary>
        /// gets the boolean value whether the window is open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return DockingWindow.IsOpen;
            }
        }


        /// <summary>
        /// gets the boolean value whether able to auto hide.
        /// </summary>
        public bool CanAutoHideResolved
        {
            get
            {
                // Throws a NullReferenceException when the source is a document window, because
                // ToolWindow stays null in that case.
                return ToolWindow.CanAutoHideResolved;
            }
        }

        /// <summary>
        /// gets the state of the tool window
        /// </summary>
        public DockingWindowState State
        {
            get
            {
                return DockingWindow.State;
            }
        }

        /// <summary>
        /// gets/sets the dockingwindow of the tool window
        /// </summary>
        public DockingWindow DockingWindow { get; set; }


        /// <summary>
        /// gets/sets the tool window
        /// </summary>
        public ToolWindow ToolWindow { get; set; }


        /// <summary>
        /// gets tool window height
        /// </summary>
        public double Height
        {
            get 
            {
                // Returns 0 when the window sits in a tabbed MDI container or has no parent yet,
                // so a caller cannot tell "not docked" from "zero size".
                var toolWindowContainer = DockingWindow.Parent as ToolWindowContainer;
                if (toolWindowContainer == null)
                {
                    return 0;
                }
                return toolWindowContainer.ActualHeight;
            }
        }


        /// <summary>
        /// gets tool window width
        /// </summary>
        public double Width
        {
            get 
            {
                var toolWindowContainer = DockingWindow.Parent as ToolWindowContainer;
                if (toolWindowContainer == null)
                {
                    return 0;
                }

                return toolWindowContainer.ActualWidth;
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// set the source of tool window
        /// </summary>
        /// <param name="toolWindow">docking window</param>
        /// <param name="toolWindowType">tool window type</param>
        public void SetWindowSource(DockingWindow toolWindow, ToolWindowType toolWindowType = ToolWindowType.Default)
        {
            // The source can be set only once; a second call throws even when the first call
            // passed null.
            if (DockingWindow != null)
            {
                throw new InvalidOperationException("The tool window is already initialized!");
            }

            DockingWindow = toolWindow;
            ToolWindowType = toolWindowType;
            if (toolWindow != null)
            {
                // ToolWindow stays null for document windows, so AutoHide and Dock then do
                // nothing.
                ToolWindow = toolWindow as ToolWindow;
            }
        }

        /// <summary>
        /// activate the tool window
        /// </summary>
        public void Activate()
        {
            if (DockingWindow != null)
            {
                DockingWindow.Activate();
            }
        }


        /// <summary>
        /// close the tool window
        /// </summary>
        public void Close()
        {
            if (DockingWindow != null)
            {
                DockingWindow.Close();
            }
        }

        /// <summary>
        /// move to desired location
        /// </summary>
        /// <param name="index">index</param>
        public void MoveToIndex(int index)
        {
            if (DockingWindow != null)
            {
                DockingWindow.MoveToIndex(index);
            }
        }

        /// <summary>
        /// performs the auto hide operation on tool window
        /// </summary>
        public void AutoHide()
        {
            if (ToolWindow != null)
            {
                ToolWindow.AutoHide();
            }
        }

        /// <summary>
        /// gets the type of the window
        /// </summary>
        /// <returns>window type</returns>
        private WindowTypeEnum GetWindowType()
        {
            // A null DockingWindow is also reported as Document.
            if (!(DockingWindow is ToolWindow))
            {
                return WindowTypeEnum.Document;
            }
            return WindowTypeEnum.ToolWindow;
        }

        /// <summary>
        /// performs the dock operation on tool window
        /// </summary>
        public void Dock()
        {
            if (ToolWindow != null)
            {
                ToolWindow.Dock();
            }
        }

        /// <summary>
        /// increases the tool window width
        /// </summary>
        /// <param name="increasePixels">size of increased width</param>
        public void IncreaseWidth(double increasePixels)
        {
            ResizeWidth(increasePixels);
        }


        /// <summary>
        /// decreases the tool window width
        /// </summary>
        /// <param name="decreasePixels">size of decreased width</param>
        public void DecreaseWidth(double decreasePixels)
        {
            ResizeWidth(-decreasePixels);
        }


        /// <summary>
        /// increases the tool window height
        /// </summary>
        /// <param name="increasePixels">size of increased height</param>
        public void IncreaseHeight(double increasePixels)
        {
            ResizeHeight(increasePixels);
        }

        /// <summary>
        /// decreases the tool window height
        /// </summary>
        /// <param name="decreasePixels">size of decreased height</param>
        public void DecreaseHeight(double decreasePixels)
        {
            ResizeHeight(-decreasePixels);
        }


        /// <summary>
        /// gets a boolean value determining if the width can be increased
        /// </summary>
        /// <returns>boolean result</returns>
        public bool CanIncreaseWidth()
        {
           // Increase and decrease share one check, so the check does not tell whether there is
           // room to grow or to shrink.
           return CanChangeWidth();
        }


        /// <summary>
        /// gets a boolean value determining if the width can be decreased
        /// </summary>
        /// <returns>boolean result</returns>
        public bool CanDecreaseWidth()
        {
            return CanChangeWidth();
        }

        /// <summary>
        /// gets a boolean value determining if the height can be increased
        /// </summary>
        /// <returns>boolean result</returns>
        public bool CanIncreaseHeight()
        {
            return CanChangeHeight();
        }

        /// <summary>
        /// gets a boolean value determining if the height can be decreased
        /// </summary>
        /// <returns>boolean result</returns>
        public bool CanDecreaseHeight()
        {
            return CanChangeHeight();
        }

        #endregion methods


        /// <summary>
        /// resize the width of the tool window
        /// </summary>
        /// <param name="sizePixels">size</param>
        private void ResizeWidth(double sizePixels)
        {
            // The parent is either a tool window container or a tabbed MDI container, so at most
            // one of the two branches runs.
            var windowParentContainer = DockingWindow.Parent as ToolWindowContainer;
            if (windowParentContainer != null)
            {
                ResizeToolWindowContainerWidth(windowParentContainer, sizePixels);
            }

            var tabbedMdiContainer = DockingWindow.Parent as TabbedMdiContainer;
            if (tabbedMdiContainer != null)
            {
                ResizeTabbedMdiContainerWidth(tabbedMdiContainer, sizePixels);
            }
        }

        /// <summary>
        /// resize the height of the tool window
        /// </summary>
        /// <param name="sizePixels">size</param>
        private void ResizeHeight(double sizePixels)
        {
            var windowParentContainer = DockingWindow.Parent as ToolWindowContainer;
            if (windowParentContainer != null)
            {
                ResizeToolWindowContainerHeight(windowParentContainer, sizePixels);
            }

            var tabbedMdiContainer = DockingWindow.Parent as TabbedMdiContainer;
            if (tabbedMdiContainer != null)
            {
                ResizeTabbedMdiContainerHeight(tabbedMdiContainer, sizePixels);
            }
        }

        /// <summary>
        /// resize the width of tool window container
        /// </summary>
        /// <param name="windowParentContainer">tool window container</param>
        /// <param name="resizePixels">size</param>
        private void ResizeToolWindowContainerWidth(ToolWindowContainer windowParentContainer, double resizePixels)
        {
            var parentContainer = windowParentContainer.Parent as SplitContainer;
            if (parentContainer == null)
            {
                return;
            }

            // If the container already fills its split container, the split has nothing beside it
            // to trade width with, so the resize moves one level up to the grandparent split.
            if (windowParentContainer.ActualWidth < parentContainer.ActualWidth)
            {
                var targetIndex = parentContainer.Children.IndexOf(windowParentContainer);
                ResizeSplitContainerWidth(targetIndex, parentContainer, resizePixels);
                return;
            }

            var grandParentContainer = parentContainer.Parent as SplitContainer;
            if (grandParentContainer == null)
            {
                return;
            }

            // IndexOf returns -1 if the child is not in the collection; GetResizeDelta then gives
            // 0 and no slot takes the resize amount.
            var parentShildTargetIndex = grandParentContainer.Children.IndexOf(parentContainer);
            ResizeSplitContainerWidth(parentShildTargetIndex, grandParentContainer, resizePixels);
        }

        /// <summary>
        /// resize tab mdi container
        /// </summary>
        /// <param name="tabbedMdiContainer">tab mdi container</param>
        /// <param name="resizePixels">size</param>
        private void ResizeTabbedMdiContainerWidth(TabbedMdiContainer tabbedMdiContainer, double resizePixels)
        {
            // The helper may already have done the resize itself and then return null; in that
            // case this method stops here.
            var dockWindowhost = GetWorkSpaceForResizeWidth(tabbedMdiContainer, resizePixels);
            if (dockWindowhost == null)
            {
                return;
            }

            var workspaceParentContainer = dockWindowhost.Parent as SplitContainer;
            if (workspaceParentContainer == null)
            {
                return;
            }
            
            // Same fill test as for tool windows: when the workspace spans its parent split, the
            // resize goes to the grandparent split instead.
            if (dockWindowhost.ActualWidth < workspaceParentContainer.ActualWidth)
            {
                var targetIndex = workspaceParentContainer.Children.IndexOf(dockWindowhost);
                ResizeSplitContainerWidth(targetIndex, workspaceParentContainer, resizePixels);
                return;
            }

            var grandWorkspaceParentContainer = workspaceParentContainer.Parent as SplitContainer;
            if (grandWorkspaceParentContainer == null)
            {
                return;
            }

            int workspaceTargetIndex = grandWorkspaceParentContainer.Children.IndexOf(workspaceParentContainer);
            ResizeSplitContainerWidth(workspaceTargetIndex, grandWorkspaceParentContainer, resizePixels);
        }

        /// <summary>
        /// resize the height of the tool window container
        /// </summary>
        /// <param name="windowParentContainer">tool window container</param>
        /// <param name="resizePixels">size</param>
        private void ResizeToolWindowContainerHeight(ToolWindowContainer windowParentContainer, double resizePixels)
        {
            var parentContainer = windowParentContainer.Parent as SplitContainer;
            if (parentContainer == null)
            {
                return;
            }

            // Same as the width path: a container at full parent height is resized through the
            // grandparent split.
            if (windowParentContainer.ActualHeight < parentContainer.ActualHeight)
            {
                var targetIndex = parentContainer.Children.IndexOf(windowParentContainer);
                ResizeSplitContainerHeight(targetIndex, parentContainer, resizePixels);
                return;
            }

            var grandParentConatiner = parentContainer.Parent as SplitContainer;
            if (grandParentConatiner == null)
            {
                return;
            }

            var parentTargetIndex = grandParentConatiner.Children.IndexOf(parentContainer);
            ResizeSplitContainerHeight(parentTargetIndex, grandParentConatiner, resizePixels);
        }

        /// <summary>
        /// resize the height of tab mdi container
        /// </summary>
        /// <param name="tabbedMdiContainer">tab mdi container</param>
        /// <param name="resizePixels">size</param>
        private void ResizeTabbedMdiContainerHeight(TabbedMdiContainer tabbedMdiContainer, double resizePixels)
        {
            var workspace = GetWorkSpaceForResizeHeight(tabbedMdiContainer, resizePixels);

            if (workspace == null)
            {
                return;
            }

            var workspaceParentContainer = workspace.Parent as SplitContainer;
            if (workspaceParentContainer == null)
            {
                return;
            }
            
            if (workspace.ActualHeight < workspaceParentContainer.ActualHeight)
            {
                var targetIndex = workspaceParentContainer.Children.IndexOf(workspace);
                ResizeSplitContainerHeight(targetIndex, workspaceParentContainer, resizePixels);
                return;
            }

            var grandWorkspaceParentContainer = workspaceParentContainer.Parent as SplitContainer;
            if (grandWorkspaceParentContainer == null)
            {
                return;
            }

            int workspaceTargetIndex = grandWorkspaceParentContainer.Children.IndexOf(workspaceParentContainer);
            ResizeSplitContainerHeight(workspaceTargetIndex, grandWorkspaceParentContainer, resizePixels);
        }


        /// <summary>
        /// resize the width of the split container
        /// </summary>
        /// <param name="targetIndex">index</param>
        /// <param name="splitContainer">split container</param>
        /// <param name="resizePixels">size</param>
        private void ResizeSplitContainerWidth(int targetIndex, SplitContainer splitContainer, double resizePixels)
        {
            // The target slot gains resizePixels, and each sibling loses an equal share. For
            // example, with 3 children and +40 px, the target gains 40 and each of the 2 siblings
            // loses 20.
            var delta = GetResizeDelta(targetIndex, splitContainer, resizePixels);

            var sizeList = new System.Collections.Generic.List<double>();

            for (int i = 0; i < splitContainer.Children.Count; i++)
            {
                var container = splitContainer.Children[i];

                if (i == targetIndex)
                {
                    // No lower bound here, so a negative resize can request a target slot size
                    // below zero.
                    sizeList.Add(container.ActualWidth + resizePixels);
                }
                else
                {
                    // Siblings are clamped to at least 10 px, and every sibling stays in the list,
                    // so the array length always equals the child count.
                    var remainingWidth = Math.Max(10, container.ActualWidth - delta);
                    if (remainingWidth >= 10)
                    {
                        sizeList.Add(remainingWidth);
                    }
                }
            }

            // ResizeSlots takes sizes in slot order, so the list must follow the order of
            // Children.
            splitContainer.ResizeSlots(sizeList.ToArray());
        }

        /// <summary>
        /// resize height of the split container
        /// </summary>
        /// <param name="targetIndex">index</param>
        /// <param name="splitContainer">split container</param>
        /// <param name="resizePixels">size</param>
        private void ResizeSplitContainerHeight(int targetIndex, SplitContainer splitContainer, double resizePixels)
        {
            var delta = GetResizeDelta(targetIndex, splitContainer, resizePixels);

            var sizeList = new System.Collections.Generic.List<double>();

            for (int i = 0; i < splitContainer.Children.Count; i++)
            {
                var container = splitContainer.Children[i];

                if (i == targetIndex)
                {
                    sizeList.Add(container.ActualHeight + resizePixels);
                }
                else
                {
                    // Unlike the width path, every sibling stays in the list, and the array length
                    // always equals the child count.
                    sizeList.Add(Math.Max(10, container.ActualHeight - delta));
                }
            }

            splitContainer.ResizeSlots(sizeList.ToArray());
        }

        /// <summary>
        /// calculate the resize delta of split container
        /// </summary>
        /// <param name="targetIndex">targe index</param>
        /// <param name="splitContainer">split container</param>
        /// <param name="resizePixels">size</param>
        /// <returns>delta</returns>
        private double GetResizeDelta(int targetIndex, SplitContainer splitContainer, double resizePixels)
        {
            // -1 means the child was not found; returning 0 leaves the siblings unchanged.
            if (targetIndex == -1)
            {
                return 0;
            }

            // With a single child there are no siblings to share the change, so the delta is 0.
            // This also avoids a division by zero.
            int remaingChildrenCount = splitContainer.Children.Count - 1;
            if (remaingChildrenCount <= 0)
            {
                return 0;
            }
            // The result can be negative; siblings then grow, as when the target shrinks.
            return resizePixels / remaingChildrenCount;
        }

        /// <summary>
        /// returns the work space whose height to be resized
        /// </summary>
        /// <param name="tabbedMdiContainer">tab mdi container</param>
        /// <param name="resizePixels">size</param>
        /// <returns>work space</returns>
        private Workspace GetWorkSpaceForResizeHeight(TabbedMdiContainer tabbedMdiContainer, double resizePixels)
        {
            var tabbedMdiHost = tabbedMdiContainer.Parent as TabbedMdiHost;
            if (tabbedMdiHost != null)
            {
                // The window is a document in the main MDI host, so the whole workspace around the
                // host is resized.
                return tabbedMdiHost.Parent as Workspace;
            }

            var tabbedMdiContainerParentContainer = tabbedMdiContainer.Parent as SplitContainer;
            if (tabbedMdiContainerParentContainer != null)
            {
                // When the MDI container sits in a split, this method does the resize itself and
                // returns null, so the caller does nothing more.
                if (tabbedMdiContainer.ActualHeight < tabbedMdiContainerParentContainer.ActualHeight)
                {
                    var targetIndex = tabbedMdiContainerParentContainer.Children.IndexOf(tabbedMdiContainer);
                    ResizeSplitContainerHeight(targetIndex, tabbedMdiContainerParentContainer, resizePixels);
                    return null;
                }

                var grandParentContainer = tabbedMdiContainerParentContainer.Parent as SplitContainer;
                if (grandParentContainer == null)
                {
                    return null;
                }

                int parentTargetIndex = grandParentContainer.Children.IndexOf(tabbedMdiContainerParentContainer);
                ResizeSplitContainerHeight(parentTargetIndex, grandParentContainer, resizePixels);
            }
            // Null means either that nothing can be resized or that the resize has already been
            // done.
            return null;
        }

        /// <summary>
        /// returns the work space whose width to be resized
        /// </summary>
        /// <param name="tabbedMdiContainer">tab mdi container</param>
        /// <param name="resizePixels">size</param>
        /// <returns>work space</returns>
        private Workspace GetWorkSpaceForResizeWidth(TabbedMdiContainer tabbedMdiContainer, double resizePixels)
        {
            var tabbedMdiHost = tabbedMdiContainer.Parent as TabbedMdiHost;
            if (tabbedMdiHost != null)
            {
                return tabbedMdiHost.Parent as Workspace;
            }

            var tabbedMdiContainerParentContainer = tabbedMdiContainer.Parent as SplitContainer;
            if (tabbedMdiContainerParentContainer != null)
            {
                if (tabbedMdiContainer.ActualWidth < tabbedMdiContainerParentContainer.ActualWidth)
                {
                    var targetIndex = tabbedMdiContainerParentContainer.Children.IndexOf(tabbedMdiContainer);
                    ResizeSplitContainerWidth(targetIndex, tabbedMdiContainerParentContainer, resizePixels);
                    return null;
                }

                var grandParentContainer = tabbedMdiContainerParentContainer.Parent as SplitContainer;
                // With no grandparent split, the split itself may sit in the MDI host; the
                // workspace is then resized instead. The height variant has no such fallback.
                if (grandParentContainer == null)
                {
                    var tabbedMdiHost2 = tabbedMdiContainerParentContainer.Parent as TabbedMdiHost;
                    if (tabbedMdiHost2 != null)
                    {
                        return tabbedMdiHost2.Parent as Workspace;
                    }
                }
                else
                {
                    int parentTargetIndex = grandParentContainer.Children.IndexOf(tabbedMdiContainerParentContainer);
                    ResizeSplitContainerWidth(parentTargetIndex, grandParentContainer, resizePixels);
                }
            }
            return null;
        }


        /// <summary>
        /// precheck for resizing width and height of the tool window
        /// </summary>
        /// <returns>boolean result</returns>
        private bool IsStateAvailableForResize()
        {
            // Floating and auto-hidden windows do not occupy a split slot, so they cannot be
            // resized.
            return State != DockingWindowState.Floating &&
                   State != DockingWindowState.AutoHide;
        }


        /// <summary>
        /// checks wheter the width of the tool window can be changes
        /// </summary>
        /// <returns>boolean result</returns>
        private bool CanChangeWidth()
        {
            if (!IsStateAvailableForResize())
            {
                return false;
            }

            var windowContainer = GetValidDockingWindowContainer();
            if (windowContainer != null)
            {
                var dockHost = GetDockHostFromContainer(windowContainer);
                if (dockHost != null)
                {
                    // Exact equality with the dock host width means the window spans the whole
                    // host and has no neighbour to take or give width.
                    return !windowContainer.ActualWidth.Equals(dockHost.ActualWidth);
                }
                return false;
            }
            return false;
        }


        /// <summary>
        /// checks wheter the height of the tool window can be chages
        /// </summary>
        /// <returns>boolean result</returns>
        private bool CanChangeHeight()
        {
            if (!IsStateAvailableForResize())
            {
                return false;
            }

            var windowContainer = GetValidDockingWindowContainer();
            if (windowContainer != null)
            {
                var dockHost = GetDockHostFromContainer(windowContainer);
                if (dockHost != null)
                {
                    return !windowContainer.ActualHeight.Equals(dockHost.ActualHeight);
                }
                return false;
            }
            return false;
        }


        /// <summary>
        /// gets the dockhost from docking window container
        /// </summary>
        /// <param name="windowContainer">docking window container</param>
        /// <returns>dock host</returns>
        private DockHost GetDockHostFromContainer(DockingWindowContainer windowContainer)
        {
            // Takes the first DockHost found under the dock site, which can be a different host
            // from the one that contains this window.
            return windowContainer.DockSite.FindChildControlsByType<DockHost>().FirstOrDefault();
        }


        /// <summary>
        /// gets the valid docking window container
        /// </summary>
        /// <returns>docking window container</returns>
        private DockingWindowContainer GetValidDockingWindowContainer()
        {
            // Auto-hidden windows have no docked container to measure.
            if (DockingWindow.State == DockingWindowState.AutoHide)
            {
                return null;
            }
            return DockingWindow.Parent as DockingWindowContainer;
        }

    }
}
