/*
 * Static helpers shared by the bar GUI items: one removes mnemonic ampersands from display text,
 * two map between action view styles and DotNetBar button styles, and one reads the default
 * toolbar title through a resource manager cached in StaticObjectsPool. The customization helpers
 * decide whether an item stays visible while the user customizes bars, walking up the action group
 * hierarchy to find customizable slots. GetCurrentStyle turns the desktop frame style into
 * DotNetBar grab-handle and bar styles.
 */
namespace Callalor.DDP.DotNetBarImplementation.GUI
{
  using System;
  using System.Text;
  using System.Windows.Forms;

  using DevComponents.DotNetBar;

  using Callalor.DDP.BarImplementation.APILayer;
  using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
  using Callalor.DDP.DesktopObjects.Actions;
  using Callalor.DDP.DesktopServices.DesktopFrameManager;
  using Callalor.DDP.FoundationObjects;
  using Callalor.DDP.FoundationObjects.Services;

  internal class GUIHelper
  {
    private const string EngineeringDesktopResourcesFullName = "Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources";
    private const string ToolbarDefaultTitleToken = "Untitled";

    /// <summary>
    /// Private constructor; the class is used only through its static members.
    /// </summary>
    private GUIHelper()
    {
    }

    /// <summary>
    /// Returns an empty string for null or empty input.
    /// </summary>
    internal static string StripAmpersands(string text)
    {
      if (String.IsNullOrEmpty(text))
      {
        return String.Empty;
      }

      // An ampersand is dropped and sets this flag, and the next ampersand while it is set is kept
      // and clears it. Example: "Save && &Close" gives "Save & Close": the first two ampersands
      // become one and the last is removed.
      bool ampersandEncountered = false;
      StringBuilder result = new StringBuilder();
      char[] inputChars = text.ToCharArray();
      for (int i = 0; i < inputChars.Length; i++)
      {
        if (inputChars[i] == '&')
        {
          if (!ampersandEncountered)
          {
            ampersandEncountered = true;
          }
          else
          {
            // 2 char "&" -> 1 char "&"
            result.Append(inputChars[i]);
            ampersandEncountered = false;
          }
        }
        else
        {
          result.Append(inputChars[i]);
        }
      }
      return result.ToString();
    }

    /// <summary>
    /// Maps an action view style to the corresponding button style.
    /// </summary>
    /// <param name="viewStyle">The action view style.</param>
    /// <returns>The button style.</returns>
    internal static eButtonStyle GetButtonStyle(ActionViewStyle viewStyle)
    {
      switch (viewStyle)
      {
        case ActionViewStyle.Combined:
          return eButtonStyle.ImageAndText;
        case ActionViewStyle.Textual:
          return eButtonStyle.TextOnlyAlways;
        default:
          // Automatic and any other unmatched style map to Default.
          return eButtonStyle.Default;
      }
    }

    /// <summary>
    /// Maps a button style to the corresponding action view style.
    /// </summary>
    /// <param name="buttonStyle">The button style.</param>
    /// <returns>The action view style.</returns>
    internal static ActionViewStyle GetActionViewStyle(eButtonStyle buttonStyle)
    {
      switch (buttonStyle)
      {
        case eButtonStyle.Default:
          return ActionViewStyle.Automatic;
        case eButtonStyle.ImageAndText:
          return ActionViewStyle.Combined;
        case eButtonStyle.TextOnlyAlways:
          return ActionViewStyle.Textual;
      }

      // Button styles other than the three listed map to Combined; Default maps back to Automatic,
      // so Automatic survives a round trip.
      return ActionViewStyle.Combined;
    }

    /// <summary>
    /// Gets the default title for a new toolbar.
    /// </summary>
    /// <returns>String.</returns>
    internal static string GetDefaultToolbarTitle()
    {
      // Get the resource string for the toobar name token
      if (StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DotNetBarImplementation.GUI.GUIHelper.ResourceManger") == false)
      {
        BarResourceManager resMgr = BarGUIManager.GetInstance().ResourceManager;
        StaticObjectsPool.RegisterStaticObject("Callalor.DDP.DotNetBarImplementation.GUI.GUIHelper.ResourceManger", resMgr);
      }

      // The stored object is cast to ResourceManager and looked up with the "Untitled" token.
      return ((System.Resources.ResourceManager)StaticObjectsPool.GetValue("Callalor.DDP.DotNetBarImplementation.GUI.GUIHelper.ResourceManger")).
        GetString(ToolbarDefaultTitleToken);
    }

    #region Customization
    /// <summary>
    /// Adjusts the <see cref="BaseItem.Visible"/> property of the specified
    /// item during the customization mode.
    /// </summary>
    /// <param name="baseItem">
    /// The BaseItem.
    /// </param>
    internal static void SetCustomizeVisibility(BaseItem baseItem)
    {
      // The item must implement IGuiItem and already be connected to a structured item, since
      // GroupItem is dereferenced immediately.
      StructuredItem groupItem = ((IGuiItem)baseItem).GroupItem;

      // Items under a customizable slot keep their current visibility and enabled state; this
      // method returns without changing them.
      if (IsReferencingCustomizableSlotItem(groupItem.GroupItem))
      {
        //made visible via show hidden items
        return;
      }

      //ignore the items behind sublist items so that they are shown
      bool visible = false;
      // Sub-list items, items that replace an action for mobile mode, and items whose action is
      // customizable are shown; everything else is hidden.
      if (groupItem.IsActionSubListItem || groupItem.IsDynamicSubListAction)
      {
        visible = true;
      }
      else if (!String.IsNullOrEmpty(((IGuiItem)baseItem).CustomizedItemForAction))
      {
        visible = true;
      }
      else
      {
        Callalor.DDP.DesktopObjects.Actions.Action action = ((IGuiItem)baseItem).GroupItem.GetReferencedAction<Callalor.DDP.DesktopObjects.Actions.Action>();
        if (action != null && action.IsCustomizable)
        {
          visible = true;
        }
      }

      baseItem.Visible = visible;
      if (visible)
      {
        // Visible items are also enabled so they can be handled during customization; hidden items
        // keep their enabled state.
        baseItem.Enabled = true;
      }
    }

    /// <summary>
    /// Checks if the specified group item is referencing a customizable slot item.
    /// </summary>
    /// <param name="groupItem">The group item.</param>
    /// <returns><b>true</b> if the group item is referencing a customizable slot item, otherwise <b>fale</b>.</returns>
    public static bool IsReferencingCustomizableSlotItem(ActionGroupItem groupItem)
    {
      if (groupItem == null)
        return false;

      // Starts at the parent, so the group item itself is never tested as a slot.
      Callalor.DDP.DesktopObjects.DesktopObject currentItem = groupItem.Parent;
      while (currentItem != null)
      {
        if (currentItem is ActionGroupSlotItem && ((ActionGroupSlotItem)currentItem).IsCustomizable)
        {
          return true;
        }

        if (currentItem is ActionGroup)
        {
          // From an action group the walk continues at the slot item that references the group,
          // not at its parent, until a customizable slot or a null parent is reached.
          currentItem = ((ActionGroup)currentItem).ActionGroupSlotItemReference.ActionGroupSlotItem;
        }
        else
        {
          currentItem = currentItem.Parent;
        }
      }
      return false;
    }
    #endregion

    internal static ActionGUIStyle GetCurrentStyle()
    {
      // Without the frame manager service, or with an unmatched frame style, the result keeps the
      // ActionGUIStyle defaults apart from ThemeAware.
      IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;

      ActionGUIStyle retValue = new ActionGUIStyle();
      retValue.ThemeAware = false;

      if (desktopFrameManager != null)
      {
        switch (desktopFrameManager.FrameStyle)
        {
          case DesktopFrameStyle.MetalStyle:
            retValue.GrabHandleStyle = eGrabHandleStyle.Single;
            retValue.BarStyle = eDotNetBarStyle.OfficeXP;
            break;
          case DesktopFrameStyle.Office2007Black:
            retValue.GrabHandleStyle = eGrabHandleStyle.ResizeHandle;
            retValue.BarStyle = eDotNetBarStyle.Office2000;
            break;
          case DesktopFrameStyle.Office2007Blue:
            retValue.GrabHandleStyle = eGrabHandleStyle.Office2003;
            retValue.BarStyle = eDotNetBarStyle.Office2003;
            break;
          case DesktopFrameStyle.Office2007Silver:
            retValue.GrabHandleStyle = eGrabHandleStyle.Office2003;
            retValue.BarStyle = eDotNetBarStyle.VS2005;
            break;
          case DesktopFrameStyle.WindowsTheme:
            retValue.GrabHandleStyle = eGrabHandleStyle.ResizeHandle;
            retValue.BarStyle = eDotNetBarStyle.Office2000;
            // WindowsTheme is the only frame style that turns on ThemeAware.
            retValue.ThemeAware = true;
            break;
          default:
            break;
        }
      }

      return retValue;
    }
  }
}
