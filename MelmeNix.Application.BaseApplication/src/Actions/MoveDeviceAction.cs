/*
 * Moves a device node under a new parent when it is dragged and dropped. Execute asks the
 * channel-selection action for a communication channel that fits the DTM's required protocols,
 * then lets the project service move the DTM.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Application.FoundationObjects.Actions;

namespace MelmeNix.Application.Actions
{
  /// <summary>
  /// This Action handles to move a device.
  /// </summary>
  /// <remarks>
  /// This action is executed on drag'n'drop.
  /// </remarks>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class MoveDeviceAction : DeviceAction
  {
    #region Constructors

    public MoveDeviceAction()
      : base()
    {
    }

    #endregion

    #region IAction Members

    public override void Execute(EventArgs eventArgs)
    {
      // A direct cast, so arguments of any other type throw here; a missing source or destination
      // node ends the action silently.
      var moveDevice = (DeviceActionEventArgs)eventArgs;

      if (moveDevice.SourceNode == null)
        return;

      if (moveDevice.DestinationNode == null)
        return;

      var dtmInfo = moveDevice.SourceNode.ListItem.DTMTypeInfo;
      // Limits channel selection to the protocols the source DTM requires; the selection action
      // fills in the chosen channel or sets Cancelled.
      var eventArgsCommSelect = new CommChannelSelectionActionEventArgs(dtmInfo.RequiredProtocols);
      var dtmsAction = ActionFactory.Instance.CreateAction("actionCommChannelSelect");
      dtmsAction.CommandHandler(this, eventArgsCommSelect);

      if (!eventArgsCommSelect.Cancelled)
      {
        var commChannel = eventArgsCommSelect.CommChannel;
        // The caller's Validate flag is passed through unchanged to the project service.
        ProjectService.MoveDTM(moveDevice.SourceNode, moveDevice.DestinationNode, commChannel, moveDevice.Validate);
      }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Moving needs the FrameProject context and an open project in ReadWrite mode before the base
    /// class's checks apply.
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
        DataAccessModeEnum dataAccessMode = frameProject.DataAccessMode;
        if (dataAccessMode != DataAccessModeEnum.ReadWrite)
        {
          return false;
        }
        return base.IsExecutable;
      }
    }

    #endregion
  }
}
