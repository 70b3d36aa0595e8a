/*
 * Renames the active device node through the project service and reports a rejected rename back
 * through the event args. It is offered only for an installed DTM in a project whose access mode
 * is not None.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.FoundationObjects.Actions;

namespace MelmeNix.Application.Actions
{
  /// <summary>
  /// This action handles the renaming of a device.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class RenameDeviceAction : DeviceAction
  {
    #region Constructors

    public RenameDeviceAction()
    {
      Operation = UserAccountOperationEnum.DtmRename;
    }

    #endregion
    #region Methods

    /// <summary>
    /// Filled by property import; IsExecutable reads it to check whether the active node's DTM is
    /// installed.
    /// </summary>
    [Import]
    public IFdtProject FdtProject { get; set; }

    #endregion

    #region IAction Members

    /// <summary>
    /// Executes the <see cref="ICommand" />.
    /// </summary>
    public override void Execute(EventArgs eventArgs)
    {
      var renameAction = (RenameActionEventArgs)eventArgs;
      // Cancel is set when the project service rejects the new label for the active node.
      renameAction.Cancel = !ProjectService.RenameNode(ProjectService.ActiveNode , renameAction.Label);
    }

    #endregion
    #region Properties

    protected override Boolean IsExecutable
    {
      get
      {
        var projectService = ProjectService;
        // Unlike move and remove, renaming needs only the DeviceAvailable context and any access
        // mode except None, so ReadOnly projects qualify. It also needs an open project, an active
        // node and an installed DTM.
        if (!projectService.IsValidOperationContext(OperationContextEnum.DeviceAvailable))
        {
          return false;
        }
        var frameProject = projectService.FrameProject;
        if (frameProject == null)
        {
          return false;
        }
        var item = projectService.ActiveNode;
        if (item == null)
        {
          return false;
        }
        DataAccessModeEnum dataAccessMode = frameProject.DataAccessMode;
        if (dataAccessMode == DataAccessModeEnum.None)
        {
          return false;
        }
        if (FdtProject.ActiveNode.IsDtmNotInstalled)
        {
            return false;
        }
        return base.IsExecutable;
      }
    }
    #endregion
  }
}
