using System.Diagnostics;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;


namespace Callalor.DDP.DotNetBarImplementation.GUI
{
  /// <summary>
  /// A helper type that synchronizes with properties of an ApiImplementation instance type that represents
  /// an ActionSeparatorItem object. and helps creating an equivalent GUI item for any ActionSeparator.
  /// </summary>
  internal class ActionSeparatorItemGUI : DevComponents.DotNetBar.ButtonItem, IGuiItem
  {
    private BarGUIManager _barManager;
    private StructuredItem _structuredItem;                                   // the associated structured item
    private Callalor.DDP.BarImplementation.APILayer.ActionSeparatorItemImpl _apiObject;    // ... and the api object
    private readonly string _customizedItemForAction = string.Empty;         // never is changed 

    private bool _visible = true;

    /// <summary>
    /// a item that represents an ActionSeparatorItem object
    /// </summary>
    /// <param name="barManager"></param>
    public ActionSeparatorItemGUI(BarGUIManager barManager)
    {
      _barManager = barManager;
    }

    #region public members

    /// <summary>
    /// sets the 'IsVisible' property
    /// </summary>
    public bool IsVisible
    {
        get { return _visible; }
        set { _visible = value; }
    }
#endregion
    #region IBarGUIItem Members

    StructuredItem IGuiItem.GroupItem
    {
      get { return _structuredItem; }
    }

  

    IGuiParent IGuiItem.Parent
    {
      get
      {
        if (Parent == null)
          return null;
        // On a bar the logical parent is the hosting container control rather than the parent
        // item.
        if (IsOnBar)
          return Parent.ContainerControl as IGuiParent;
        return Parent as IGuiParent;
      }
    }

    string IGuiItem.CustomizedItemForAction
    {
      get
      {
        return _customizedItemForAction;
      }
    }

    #endregion
    #region IBarGUIItem implemementation

    /// <summary>
    /// Called when the bar manager wants the item to synchronize with its structured 
    /// item, by usually copying attributes and event handlers. 
    /// </summary>
    /// <param name="item">The associated structured item.</param>
    void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
    {
      Debug.Assert(item != null);

      // Reconnecting to the same api object only swaps the structured item; skipping the rest
      // avoids registering the item twice and attaching the visibility handler a second time.
      if (_apiObject != null && _apiObject == item.GroupItem)
      {
        if (_structuredItem != item)
          _structuredItem = item;
        return;
      }

      _structuredItem = item;
      // If the group item is not an ActionSeparatorItemImpl, _apiObject becomes null and
      // UpdateProperties will throw on its Visible read.
      _apiObject = item.GroupItem as Callalor.DDP.BarImplementation.APILayer.ActionSeparatorItemImpl;

      Name = _structuredItem.Key;
      // The button itself stays hidden; visibility is tracked through IsVisible and applied to
      // neighbouring separators by GUISeparatorHelper.
      Visible = false;

      PersonalizedMenus = DevComponents.DotNetBar.ePersonalizedMenus.None;
      CanCustomize = false;

      // Must be registered before UpdateProperties, since refreshing separators may rely on the
      // manager knowing this item.
      _barManager.RegisterItem(this);

      UpdateProperties();

      ConnectEventHandlers();
    }

    void IGuiItem.ReleaseRefs()
    {
      if (_structuredItem != null)
        _structuredItem = null;

      // Handlers are detached only when an api object is present, matching ConnectEventHandlers.
      if (_apiObject != null)
      {
        DisconnectEventHandlers();
        _apiObject = null;
      }

      // Unregistering before clearing the manager reference; calling ReleaseRefs twice would fail
      // on the null manager.
      _barManager.UnregisterItem(this);
      _barManager = null;
    }

    void IGuiItem.OnEnterCustomize()
    {
      //nothing to do
    }

    void IGuiItem.OnExitCustomize()
    {
      //nothing to do  
    }

    void IGuiItem.ResetCustomData()
    {
      // the empty customization  is held by the associated structured object
    }

    #endregion

    private void ConnectEventHandlers()
    {
      if (_apiObject != null)
      {
        _apiObject.VisibleStateChanged  += HandleVisibleStateChanged;
      }
    }

    private void DisconnectEventHandlers()
    {
      if (_apiObject != null)
      {
        _apiObject.VisibleStateChanged -= HandleVisibleStateChanged;
      }
    }

    private void HandleVisibleStateChanged(object sender, System.EventArgs e)
    {
        // Mirror the action's visibility, then refresh so adjacent separators reflect it.
        IsVisible = _apiObject.Visible;
        
      GUISeparatorHelper.RefreshSeparators(this);
    }

    /// <summary>
    /// Synchronizes GUI properties with their actions elements properties.
    /// </summary>
    private void UpdateProperties()
    {
      IsVisible = _apiObject.Visible;
      
        GUISeparatorHelper.RefreshSeparators(this);
    }

    /// <summary>
    /// Overridden to also update separators when needed.
    /// </summary>
    /// <param name="o"></param>
    public override void SetParent(DevComponents.DotNetBar.BaseItem o)
    {
      // After the parent changes, neighbours differ, so separators are recomputed.
      base.SetParent(o);

      GUISeparatorHelper.RefreshSeparators(this);
    }
  }
}
