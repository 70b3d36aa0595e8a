/*
 * Removes the active device node and all its descendants from the project after the user confirms.
 * Unless the DTM is marked as not installed, ValidateRemove first checks the whole subtree: the
 * project service must allow each removal, and no addressed DTM may have its GUI open. Remove then
 * deletes children before their parent. Both methods disable the DTM collection's memory
 * optimization while they work and restore the earlier setting afterwards.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Application.FoundationObjects.Actions;
using Fdt.Datatypes;
using CommonServiceLocator;

namespace MelmeNix.Application.Actions
{
  /// <summary>
  /// This action handles the removing of a device.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class RemoveDeviceAction : DeviceAction
  {
    #region Fields

    /// <summary>
    /// Injected project used to check whether the active node's DTM is installed.
    /// </summary>
    private readonly IFdtProject _fdtProject;

    #endregion

    #region Constructors

    [ImportingConstructor]
    public RemoveDeviceAction(IFdtProject fdtProject)
    {
      _fdtProject = fdtProject;
      Operation = UserAccountOperationEnum.DtmRemove;
      // Refreshes the action state once at construction, with itself as sender and no event args.
      OnUpdateState(this, null);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Removal needs the FrameProject context, an open project, an active node and ReadWrite access
    /// before the base class's checks apply.
    /// </summary>
    protected override Boolean IsExecutable
    {
      get
      {
        var projectService = ProjectService;
        if (!projectService.IsValidOperationContext(OperationContextEnum.FrameProject))
        {
          return false;
        }
        var frameProject = projectService.FrameProject;
        if (frameProject == null)
        {
          return false;
        }
        var activeNode = projectService.ActiveNode;
        if (activeNode == null)
        {
          return false;
        }
        DataAccessModeEnum dataAccessMode = frameProject.DataAccessMode;
        if (dataAccessMode != DataAccessModeEnum.ReadWrite)
        {
          return false;
        }
        return base.IsExecutable;
      }
    }

    #endregion

    #region IAction Members

    /// <summary>
    /// Executes the <see cref="ICommand" />.
    /// </summary>
    public override void Execute(EventArgs eventArgs)
    {
      var activeNode = ProjectService.ActiveNode;
      if (activeNode == null)
        return;

        // Nothing happens unless the user answers Yes to the removal question.
        var message = TokenBundle.ResourceManager.GetString("RemoveDTM_Text_Question");
        if (_messageBoxService.Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == MessageBoxResult.Yes)
        {
        try
        {
          // Only the first parent is used for validation; a node without parents is validated
          // against a null parent.
          IProjectNode[] parents = activeNode.Parents;
          IProjectNode parent = null;
          if (parents.Length > 0)
          {
            parent = parents[0];
          }

          // A DTM marked as not installed is removed without running ValidateRemove.
          if (_fdtProject.ActiveNode.IsDtmNotInstalled)
              Remove(activeNode);
          else
          {
            if (ValidateRemove(activeNode, parent))
              Remove(activeNode);
          }          
        }
        catch (Exception e)
        {
          // Any exception from validation or removal goes to the exception handler instead of
          // leaving Execute.
          _exceptionHandler.HandleException(e);
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Validates removing of the given node.
    /// </summary>
    /// <param name="node">Node to be validated.</param>
    /// <param name="parent">Node's parent.</param>
    protected Boolean ValidateRemove(IProjectNode node, IProjectNode parent)
    {
      // The setting is saved and switched off, and the finally block restores it on every return.
      // Nested calls for children save the already-disabled value and restore that, so only the
      // outermost call brings back the original. Validation stops at the first node that fails,
      // after showing its message.
      Boolean isMemoryOptimizationEnabled = ProjectService.FrameProject.DTMs.IsMemoryOptimizationEnabled;
      ProjectService.FrameProject.DTMs.IsMemoryOptimizationEnabled = false;
      try
      {
        if (ProjectService.ValidateRemoveDTM(node, parent))
        {
          var listItem = node.ListItem;
          // The GUI check is skipped for DTMs never addressed, so no proxy is opened for them.
          if (listItem.DTMState != DTMStateEnum.NeverAddressed)
          {
            using (var proxy = OpenDTMProxy(node))
            {
              if (proxy.IsGUIOpened)
              {
                _messageBoxService.Show(TokenBundle.ResourceManager.GetString("Remove_Error_CantRemoveDTMWithGUIOpened"));
                return false;
              }
            }
          }

          // Each child is validated with this node as its parent.
          foreach (IProjectNode child in node.Children)
          {
            if (!this.ValidateRemove(child, node))
            {
              return false;
            }
          }
          return true;
        }
        _messageBoxService.Show(TokenBundle.ResourceManager.GetString("Remove_Error_CantRemoveDTM"));
        return false;
      }
      finally
      {
        ProjectService.FrameProject.DTMs.IsMemoryOptimizationEnabled = isMemoryOptimizationEnabled;
      }
    }

    /// <summary>
    /// Removes the given node from the project.
    /// </summary>
    /// <param name="node">Node to be removed.</param>
    protected void Remove(IProjectNode node)
    {
      // Children are removed before their parent, recursively, so the deepest nodes go first.
      // Memory optimization is off during the removal and then set back to the saved value.
      Boolean isMemoryOptimizationEnabled = ProjectService.FrameProject.DTMs.IsMemoryOptimizationEnabled;
      ProjectService.FrameProject.DTMs.IsMemoryOptimizationEnabled = false;
      IProjectNode[] children = node.Children;
      foreach (IProjectNode child in children)
      {
        Remove(child);
      }
      ProjectService.RemoveDTM(node);
      ProjectService.FrameProject.DTMs.IsMemoryOptimizationEnabled = isMemoryOptimizationEnabled;
    }
    #endregion
  }
}
