/*
 * Opens the user interface of the active device's DTM through a proxy. When the DTM lists its
 * functions with a default id, that function is found in the function tree. An already open view
 * is brought to the front; otherwise the function runs if enabled. Without such a list, the DTM's
 * own default function runs and the window manager is told a default UI opened.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Dtm.Functions;
using Fdt;

namespace MelmeNix.Application.Actions
{
  /// <summary>
  /// Implements an action which handles to opening the DTM-GUI.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class OpenDTMGUIAction : DeviceAction
  {
    #region Fields

    private BaseAppEnvironmentGui    _baseAppEnvironmentGui;
    private IWindowsManagerService _windowsManagerService;
    #endregion

    #region Constructors

    [ImportingConstructor]
    public OpenDTMGUIAction(BaseAppEnvironmentGui baseAppEnvironmentGui, IWindowsManagerService windowsManagerService)  
       :base()
    {
      _baseAppEnvironmentGui = baseAppEnvironmentGui;
      Operation = UserAccountOperationEnum.OpenDTM;
      _windowsManagerService = windowsManagerService;
    }
    #endregion

    #region IAction Members

    public override void Execute(EventArgs eventArgs)
    {
      var activeNode = ProjectService.ActiveNode;
      if (activeNode != null)
      {
        var listItem = activeNode.ListItem;     

        // The proxy is disposed when the block ends, on every return path inside it.
        using (var proxy = OpenDTMProxy(activeNode))
        {
          FunctionInfo functions = proxy.DTMFunctions;
          // Both a function list and a default id are needed to pick the function here; otherwise
          // the else branch runs.
          if (functions != null && functions.DefaultFunctionId.HasValue)
          {
            ExecutableFunction defaultFunction = GetDefaultFunction(functions.FunctionItems, functions.DefaultFunctionId);
            if (defaultFunction == null)
              return;
            // When the GUI environment reports the function already shown for this DTM and brings
            // it forward, nothing new is started.
            if (_baseAppEnvironmentGui.BringToFrontIfNeeded(defaultFunction, listItem.DTMID))
              return;

            // A disabled default function is neither run nor reported.
            if (!defaultFunction.Enabled)
              return;

            proxy.ExecuteFunction(defaultFunction);
          }
          //fdt3.0dtms do not have a DTMFunction object which contains information on the default function
          else
          {
              proxy.ExecuteDefaultFunction();
              // The opened notification is raised only on this branch, not after ExecuteFunction
              // above.
              _windowsManagerService.RaiseDefaultDtmUiOpened();
          }
       }
      }
    }

    #endregion

    /// <summary>
    /// Depth-first search. Each item is compared before any of its nested groups, and a group is
    /// searched fully before its next sibling; the first match is returned, or null if none.
    /// Example: with items [group G{fn 5}, fn 5] and id 5, the function inside G is returned.
    /// </summary>
    private ExecutableFunction GetDefaultFunction(FdtList<Fdt.Dtm.Functions.FunctionItem> functionItems, int? defaultFunctionId)
    {
      foreach (FunctionItem functionItem in functionItems)
      {
        var function = functionItem as ExecutableFunction;
        if (function != null && function.FunctionId == defaultFunctionId)
          return function;

        var group = functionItem as FunctionGroup;
        if (group != null)
        {
          function = GetDefaultFunction(group.FunctionItems, defaultFunctionId);
          if (function != null)
            return function;
        }
      }
      return null;
    }
  }
}
