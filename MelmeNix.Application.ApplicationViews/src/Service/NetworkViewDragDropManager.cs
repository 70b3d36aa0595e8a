using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;
using DevExpress.Xpf.Grid.TreeList;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Provides drag and drop functionality for items in the <see cref="MelmeNix.Application.ApplicationViews.CompleteNetworkView"/>.
    /// </summary>
    public class NetworkViewDragDropManager : TreeListDragDropManager
    {
        #region members

        private ITypeInfoProvider _sourceDtmTypeInfo;
        private IProjectNode _treeViewSourceNode;
        private IProjectNode _targetNode;
        private readonly IUserAccountService _userAccountService = ServiceLocator.Current.GetInstance<IUserAccountService>();

        /// <summary>
        /// Provides the available project services.
        /// </summary>
        public IProjectService ProjectService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IProjectService>();
            }
        }

        /// <summary>
        /// Provides the available project actions
        /// </summary>
        public IBaseApplicationActions BaseApplicationActions
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IBaseApplicationActions>();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// A drag may start only if the user holds all three network rights, the input is not a
        /// stylus, and the project is not read-only.
        /// </summary>
        protected override bool CanStartDrag(MouseButtonEventArgs e)
        {
            if (!IsDragDropValidForCurrentUserAccount())
            {
                return false;
            }

            // Drags from a stylus device are refused here. Only mouse input reaches the base
            // check.
            if (e.StylusDevice != null)
            {
                return false;
            }

            if (ProjectService.IsReadonly)
            {
                return false;
            }

            return base.CanStartDrag(e);
        }

        /// <summary>
        /// <see cref="DragDropManagerBase.OnDragOver"/> for more information.
        /// </summary>
        public override void OnDragOver(DragDropManagerBase sourceManager, UIElement source, Point pt)
        {
            //  Needed to update mouse
            base.OnDragOver(sourceManager, source, pt);

            // The hit test uses the visible element under the pointer. The row element is then
            // looked up from it, so both header and filter areas give no row.
            UIElement visibleHitTestElement = GetVisibleHitTestElement(pt);
            FrameworkElement rowElement = GetRowElement(visibleHitTestElement);

            //  Hitting header or filter panel, not allowing drop and leave the function.
            if (rowElement == null)
            {
                AllowDrop = false;
                ClearDragInfo(sourceManager);
                return;
            }

            //  Filtering cell data EditGridCellData, not allowing drop and leave the function
            if (rowElement.DataContext.GetType().Name.Equals("EditGridCellData"))
            {
                AllowDrop = false;
                ClearDragInfo(sourceManager);
                return;
            }

            // This is cached in a field because OnDrop uses it later. It is null when the row
            // holds no NetworkInfo.
            _targetNode = GetTargetNode(rowElement);

            //  Dragging from treeList RowData (change parent-child relationship by dragging)
            if (sourceManager.GetObject(sourceManager.DraggingRows[0]) is NetworkInfo)
            {
                MoveDtmDragOver(sourceManager);
                return;
            }

            DragOverFromDeviceCatalogue(sourceManager);
        }

        /// <summary>
        /// Called when the drop operation ends.
        /// See <see cref="DragDropManagerBase.OnDrop"/> for more information
        /// </summary>
        protected override void OnDrop(DragDropManagerBase sourceManager, UIElement source, Point pt)
        {
            // The drop event is raised before the checks. ClearDragInfo therefore runs whether or
            // not anything is executed.
            TreeListDropEventArgs dropEventArgs = RaiseDropEvent(sourceManager, pt);
            object droppedObject = sourceManager.DraggingRows[0];
            NetworkInfo droppedRow = dropEventArgs.TargetNode.Content as NetworkInfo;
            // This relies on the AllowDrop value and the cached _targetNode, _treeViewSourceNode
            // and _sourceDtmTypeInfo fields set by the last OnDragOver call.
            if (sourceManager.AllowDrop && droppedRow != null)
            {
                if (droppedObject is DeviceCatalogue)
                {
                    DroppedFromDeviceCatalogue();
                }
                else
                {
                    DropForMoveDtm(sourceManager, dropEventArgs, droppedRow, _targetNode);
                }
            }

            ClearDragInfo(sourceManager);
        }

        protected override void OnDragLeave()
        {
            base.OnDragLeave();
            // Clears any cursor override left from the drag, so the normal cursor returns outside
            // the view.
            Mouse.OverrideCursor = null;
        }

        protected override TableDragIndicatorPosition GetDragIndicatorPositionForRowElement(FrameworkElement rowElement)
        {
            if (rowElement != null)
            {
                // Every row is shown as an "into this row" target. Before and after positions are
                // never offered, so a drop always re-parents.
                return TableDragIndicatorPosition.InRow;
            }

            return TableDragIndicatorPosition.None;
        }

        /// <summary>
        /// The private method is used to check if the current user is valid for procedure.
        /// </summary>
        private bool IsDragDropValidForCurrentUserAccount()
        {
            bool scanIsValidOperation = _userAccountService.IsOperationValid(UserAccountOperationEnum.ScanNetwork);
            bool cutIsValidOperation = _userAccountService.IsOperationValid(UserAccountOperationEnum.CutNetwork);
            bool pasteIsValidOperation = _userAccountService.IsOperationValid(UserAccountOperationEnum.PasteNetwork);

            if (!scanIsValidOperation || !cutIsValidOperation || !pasteIsValidOperation)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The private method is used for changing parent-child relationship by using drag and drop.
        /// </summary>
        private void MoveDtm(IProjectNode sourceNode, IProjectNode targetParentNode)
        {
            // The move is carried out by the shared Drop action with the target as the active
            // node. This is the same path the paste command uses, so its checks and undo apply.
            DropActionEventArgs args = new DropActionEventArgs(true, sourceNode, targetParentNode);
            // The active node must be set before ExecuteAction, because the action reads its
            // target from the project service.
            ProjectService.ActiveNode = targetParentNode;
            BaseApplicationActions.Drop.ExecuteAction(args);
        }

        /// <summary>
        /// The private method is used for setting the right drag cursor
        /// </summary>
        private void AllowMoveDtmDrop(DragDropManagerBase sourceManager, bool allowDrop)
        {
            // The flag is set on the source manager, not on this manager. OnDrop reads
            // sourceManager.AllowDrop.
            sourceManager.AllowDrop = allowDrop;
            ClearDragInfo(sourceManager);
        }

        /// <summary>
        /// The private method is used for Dragging from the tree
        /// </summary>
        private void MoveDtmDragOver(DragDropManagerBase sourceManager)
        {
            NetworkInfo treeSource = GetTreeSource(sourceManager);
            if (treeSource == null)
            {
                AllowMoveDtmDrop(sourceManager, false);
                return;
            }

            // The node is fetched before the remaining checks, because DropForMoveDtm uses it on
            // drop. It can be null if the id is not in the project.
            _treeViewSourceNode = ProjectService.GetProjectNode(treeSource.DtmId);

            if (!GetTreeSourceCanMove(sourceManager, treeSource))
            {
                AllowMoveDtmDrop(sourceManager, false);
                return;
            }

            // No extra reset is needed on failure here, because GetSourceFromProjectCanMove
            // already clears the drag info itself.
            if (!GetSourceFromProjectCanMove(sourceManager))
            {
                return;
            }

            // A node cannot be dropped onto itself.
            if (Equals(_treeViewSourceNode, _targetNode))
            {
                AllowMoveDtmDrop(sourceManager, false);
                return;
            }

            // Only the device type's fit under the target is checked here. Whether the target is a
            // descendant of the source is not checked in this method.
            if (_treeViewSourceNode == null || !ProjectService.ValidateFitDTM(_treeViewSourceNode.ListItem.DTMTypeInfo, _targetNode))
            {
                AllowMoveDtmDrop(sourceManager, false);
                return;
            }

            //  Allow move DTM 
            AllowMoveDtmDrop(sourceManager, true);
        }

        /// <summary>
        /// Gets the source node corresponding to the treeview selection.
        /// </summary>
        private NetworkInfo GetTreeSource(DragDropManagerBase sourceManager)
        {
            // Only the first dragged row is considered, so multi-row drags move just that one
            // node.
            return sourceManager.GetObject(sourceManager.DraggingRows[0]) as NetworkInfo;
        }

        /// <summary>
        /// Ensures that the currently opened project supports paste operations.
        /// </summary>
        private bool GetSourceFromProjectCanMove(DragDropManagerBase sourceManager)
        {
            IFrameProject project = ProjectService.FrameProject;
            // Both the paste operation context and edit access to the frame project are required.
            // A null project counts as not editable.
            if (!ProjectService.IsValidOperationContext(OperationContextEnum.Paste))
            {
                AllowMoveDtmDrop(sourceManager, false);
                return false;
            }

            if (project == null || project.DataAccessMode != DataAccessModeEnum.Edit)
            {
                AllowMoveDtmDrop(sourceManager, false);
                return false;
            }

            return true;
        }

        private bool GetTreeSourceCanMove(DragDropManagerBase sourceManager, NetworkInfo treeSource)
        {
            //  Ensures a switch is not dragged into the newly introduced "switch port" column.
            if (string.IsNullOrEmpty(treeSource.DtmId))
            {
                AllowMoveDtmDrop(sourceManager, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The private method is used for Drag over from device catalogue
        /// </summary>
        private void DragOverFromDeviceCatalogue(DragDropManagerBase sourceManager)
        {
            // This is null when the dragged row is not a DeviceCatalogue. The result then depends
            // on how ValidateFitDTM treats a null type.
            _sourceDtmTypeInfo = GetSourceDtmTypeInfo(sourceManager);
            if (ProjectService.ValidateFitDTM(_sourceDtmTypeInfo, _targetNode))
            {
                AllowDrop = true;
                return;
            }

            AllowDrop = false;
            ClearDragInfo(sourceManager);
        }

        /// <summary>
        /// The private method is used after drop DTM type from device catalogue
        /// </summary>
        private void DroppedFromDeviceCatalogue()
        {
            // Fit is checked again at drop time with the cached type and target, in case the
            // project changed since the last drag-over.
            if (ProjectService.ValidateFitDTM(_sourceDtmTypeInfo, _targetNode))
            {
                DTMDeviceTypeInfoEventArgs tempArgs = new DTMDeviceTypeInfoEventArgs(_sourceDtmTypeInfo);
                ProjectService.ActiveNode = _targetNode;
                BaseApplicationActions.AddCatalogueDevice.ExecuteAction(tempArgs);
            }
        }

        /// <summary>
        /// The private method is used after drop DTM from network view
        /// </summary>
        private void DropForMoveDtm(DragDropManagerBase sourceManager, TreeListDropEventArgs dropEventArgs, NetworkInfo droppedRow, IProjectNode targetNode)
        {
            NetworkInfo sourceData = sourceManager.GetObject(sourceManager.DraggingRows[0]) as NetworkInfo;
            DropTargetType dropType = dropEventArgs.DropTargetType;
            if (sourceData != null)
            {
                // Dropping a node into the parent it already has is a no-op. This avoids running
                // the Drop action for an unchanged hierarchy.
                if (dropType == DropTargetType.InsertRowsIntoNode && droppedRow.DtmId == sourceData.ParentDtmId)
                {
                    return;
                }
                MoveDtm(_treeViewSourceNode, targetNode);
            }
        }

        /// <summary>
        /// The private method is used to get the IprojectNode
        /// </summary>
        private IProjectNode GetTargetNode(FrameworkElement row)
        {
            NetworkInfo targetRow = GetTargetRow(row);
            if (targetRow == null)
            {
                return null;
            }

            return ProjectService.GetProjectNode(targetRow.DtmId);
        }

        /// <summary>
        /// The private method is used to get the device type info
        /// </summary>
        private ITypeInfoProvider GetSourceDtmTypeInfo(DragDropManagerBase sourceManager)
        {
            DeviceCatalogue deviceCatalogue = sourceManager.DraggingRows[0] as DeviceCatalogue;
            if (deviceCatalogue == null)
            {
                return null;
            }

            // The device name is set as the dragging caption shown by the grid's drag indicator.
            sourceManager.ViewInfo.FirstDraggingObject = deviceCatalogue.DeviceName;
            return deviceCatalogue.TypeInfo;
        }

        /// <summary>
        /// Returns the <see cref="NetworkInfo"/> that is part of the <paramref name="row"/>.
        /// </summary>
        private NetworkInfo GetTargetRow(FrameworkElement row)
        {
            // This is a direct cast and throws if the DataContext is some other type. OnDragOver
            // filters out filter cells before calling this.
            TreeListRowData rowData = (TreeListRowData)row.DataContext;
            if (rowData == null)
            {
                return null;
            }

            // This cast throws if the row content is not a NetworkInfo.
            return (NetworkInfo)rowData.Node.Content;
        }
        #endregion
    }
}
