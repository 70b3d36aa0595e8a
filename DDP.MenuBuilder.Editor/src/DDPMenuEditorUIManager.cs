/*
 * Wires three multi-select tree views (applications, global actions and menu), a property viewer
 * and six buttons into one editor screen, and keeps the buttons' enabled state in line with what
 * is selected. Each tree view and button is handed in through a property setter, which subscribes
 * this class's handlers and starts the control disabled. Selection changes, view switches and
 * button clicks all end in EnableDisableAdditionalControls, so every view and button must be
 * assigned before any of them fires. Drag and drop, the add button and right clicks pass the
 * selected nodes to the DDPWrapper in each node's Tag, which does the actual editing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This class is responsible for the menu editor UI
	/// </summary>
	public class DDPMenuEditorUIManager
	{
    /// <summary>
    /// GetInstance obtains the instance through this one static creation manager.
    /// </summary>
    private static readonly ServicesCreationManager<DDPMenuEditorUIManager> _serviceCreationManager = new ServicesCreationManager<DDPMenuEditorUIManager>();

    protected DDPMenuEditorTreeView applicationsTreeView;
    protected DDPMenuEditorTreeView menuTreeView;
    protected DDPMenuEditorTreeView actionsTreeView;

    protected PropertyViewerControl propertyViewerControl;

    protected Button onButton;
    protected Button offButton;
    protected Button addButton;    
    protected Button removeButton;
    protected Button moveUpButton;
    protected Button moveDownButton;
    

    /// <summary>
    /// True shows the applications view and false shows the global actions view; it decides what
    /// ApplicationsTreeView returns.
    /// </summary>
    protected bool applicationsTreeViewActive = true;    

    public static DDPMenuEditorUIManager GetInstance()
    {
      return _serviceCreationManager.GetServiceInstance();    
    }

    public DDPMenuEditorUIManager()
    {     
    }    

    public PropertyViewerControl PropertyViewerControl
    {
      set
      {
        this.propertyViewerControl = value;
      }
      get
      {
        return this.propertyViewerControl;
      }
    }

    /// <summary>
    /// TreeView with basic actions
    /// </summary>
    public DDPMenuEditorTreeView ActionsTreeView
    {
      get
      {
        return this.actionsTreeView;
      }
      set
      {
        this.actionsTreeView = value;
        // only present when actions are present
        this.actionsTreeView.Visible = false;
        // The actions view shares every handler with the other two views, so the handlers work out
        // which view raised an event from the sender.
        this.actionsTreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
        this.actionsTreeView.MouseDown += new MouseEventHandler (TreeView_MouseDown);
        this.actionsTreeView.ItemDrag += new ItemDragEventHandler(TreeView_ItemDrag);
        this.actionsTreeView.DragOver+=new DragEventHandler(TreeView_DragOver);
        this.actionsTreeView.DragDrop+=new DragEventHandler(TreeView_DragDrop);      
        this.actionsTreeView.SelectedNodesChanged += new EventHandler(TreeView_SelectedNodesChanged);
        this.actionsTreeView.Enabled=false;
      }
    }

    /// <summary>
    /// Applications TreeView holds the applications / global actions
    /// </summary>
    public DDPMenuEditorTreeView MasterTreeView
    {
      // Always the applications view, whichever view SwitchViews has made visible.
      get
      {
        return this.applicationsTreeView;
      }
    }

    /// <summary>
    /// Applications TreeView holds the applications / global actions
    /// </summary>
    public DDPMenuEditorTreeView ApplicationsTreeView
    {
      get
      {
        // Returns whichever of the two switchable views is visible, so every "application"
        // selection check in this class follows the view the user is looking at.
        if (applicationsTreeViewActive)
        {
          return this.applicationsTreeView;
        }
        else
        {
          return this.actionsTreeView;
        }
      }
      set
      {
        this.applicationsTreeView = value;
        this.applicationsTreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
        this.applicationsTreeView.MouseDown += new MouseEventHandler (TreeView_MouseDown);
        this.applicationsTreeView.ItemDrag += new ItemDragEventHandler(TreeView_ItemDrag);
        this.applicationsTreeView.DragOver+=new DragEventHandler(TreeView_DragOver);
        this.applicationsTreeView.DragDrop+=new DragEventHandler(TreeView_DragDrop);
        this.applicationsTreeView.SelectedNodesChanged += new EventHandler(TreeView_SelectedNodesChanged);
        this.applicationsTreeView.Enabled=false;
      }
    }

    /// <summary>
    /// Menu TreeView holds all the menu stuff
    /// </summary>
    public DDPMenuEditorTreeView MenuTreeView
    {
      get
      {
        return this.menuTreeView;
      }
      set
      {
        this.menuTreeView = value;
        this.menuTreeView.AfterSelect+=new TreeViewEventHandler(TreeView_AfterSelect);
        this.menuTreeView.MouseDown += new MouseEventHandler (TreeView_MouseDown);
        this.menuTreeView.ItemDrag += new ItemDragEventHandler(TreeView_ItemDrag);
        this.menuTreeView.DragOver+=new DragEventHandler(TreeView_DragOver);
        this.menuTreeView.DragDrop+=new DragEventHandler(TreeView_DragDrop);
        this.menuTreeView.SelectedNodesChanged += new EventHandler(TreeView_SelectedNodesChanged);
        this.menuTreeView.Enabled=false;
      }
    }    

    public Button OnButton
    {
      set
      {
        this.onButton = value;
        this.onButton.Enabled = false;
        this.onButton.Click += new EventHandler(onButton_Click);
      }
    }

    public Button OffButton
    {
      set
      {
        this.offButton = value;
        this.offButton.Enabled = false;
        this.offButton.Click += new EventHandler(offButton_Click);
      }
    }

    public Button AddButton
    {
      set
      {
        this.addButton = value;
        this.addButton.Enabled = false;
        this.addButton.Click += new EventHandler(addButton_Click);
      }
    }

    public Button RemoveButton
    {
      set
      {
        this.removeButton = value;
        this.removeButton.Enabled = false;
        this.removeButton.Click += new EventHandler(removeButton_Click);
      }
    }  

  public Button MoveUpButton
  {
    set
    {
      this.moveUpButton = value;
      this.moveUpButton.Enabled = false;
      this.moveUpButton.Click += new EventHandler(moveUpButton_Click);
    }
  }  

  public Button MoveDownButton
  {
    set
    {
      this.moveDownButton = value;
      this.moveDownButton.Enabled = false;
      this.moveDownButton.Click += new EventHandler(moveDownButton_Click);
    }
  }  

  /// <summary>
  /// Switches between the two TreeViews (applications/global actions)
  /// </summary>
  public void SwitchViews()
  {     
    this.applicationsTreeViewActive = !this.applicationsTreeViewActive;
    // Only one of the two views is visible at a time, and BringToFront puts the active one on top.
    this.applicationsTreeView.Visible = this.applicationsTreeViewActive;    
    this.actionsTreeView.Visible = !this.applicationsTreeViewActive;
    if (this.applicationsTreeViewActive)
    {
      this.applicationsTreeView.BringToFront();
    }
    else
    {
      this.actionsTreeView.BringToFront();
    }
    // The on, off and add buttons depend on the ApplicationsTreeView selection, which has just
    // changed views, so the states are worked out again.
    this.EnableDisableAdditionalControls();
  }    

  private void TreeView_AfterSelect(object sender, TreeViewEventArgs args)
  {
    DDPMenuEditorTreeView tv = sender as DDPMenuEditorTreeView;
    // Two or more selected nodes clear the property viewer, exactly one shows that node's wrapper,
    // and zero leaves the viewer unchanged.
    if (tv.SelectedNodes.Count > 1)
    {
      this.propertyViewerControl.SelectedDDPObject = null;
    }
    else if (tv.SelectedNodes.Count == 1)
    {
      DDPWrapper ddpW = ((TreeNode)tv.SelectedNodes[0]).Tag as DDPWrapper;
      this.propertyViewerControl.SelectedDDPObject = ddpW;
    }
    this.EnableDisableAdditionalControls();
  }    

  private void TreeView_MouseDown (object sender, MouseEventArgs args)
  {
    /*
     * Right mouse button has been pressed on a node
     * single node selected        
     */
    bool singleNodeSelected = false;
    // The comparisons are exact, so Ctrl and Shift held together count as neither and still allow
    // the context menu.
    bool isCtrlDown = (Control.ModifierKeys == Keys.Control);
    bool isShiftDown = (Control.ModifierKeys == Keys.Shift);
    singleNodeSelected = !isCtrlDown & !isShiftDown;
    if (args.Button == MouseButtons.Right & singleNodeSelected)
    {    
      DDPWrapper itemWrapper = null;
      TreeView tView = (TreeView) sender;
      // The node under the cursor is looked up here, not taken from the selection, so the menu
      // belongs to the clicked node.
      TreeNode nd = tView.GetNodeAt(args.X, args.Y);
      if (nd != null)
      {
        itemWrapper = nd.Tag as DDPWrapper;
        if (itemWrapper != null)
        {
          itemWrapper.ShowContextMenu();
        }
      }
    }
  }

  /// <summary>
  /// Starts with every button enabled and turns buttons off by rule; it reads the menu view's and
  /// the active view's selections, so all three views and all six buttons must already be assigned.
  /// </summary>
  public void EnableDisableAdditionalControls()
  {    
    bool addButtonEnabled = true;
    bool removeButtonEnabled = true;
    bool onButtonEnabled = true;
    bool offButtonEnabled = true;    
    bool moveUpButtonEnabled = true;
    bool moveDownButtonEnabled = true;
    // sanity
    if (this.menuTreeView.SelectedNodes.Count == 0)
    {
      addButtonEnabled = false;
      removeButtonEnabled = false;
      moveUpButtonEnabled = false;
      moveDownButtonEnabled = false;
    }
    else
    {
      // Moving needs exactly one selected menu node, and the menubar wrapper cannot be removed.
      if (this.menuTreeView.SelectedNodes.Count == 1)
      {
        TreeNode tn = (TreeNode) this.menuTreeView.SelectedNodes[0];
        // switch the enable/disable state according to the selection
        DDPWrapper ddpW = tn.Tag as DDPWrapper;
        moveUpButtonEnabled = ddpW.CanMoveUp;
        moveDownButtonEnabled = ddpW.CanMoveDown;
        if (ddpW.GetType() == typeof(DDPMenubarWrapper))
        {
          removeButtonEnabled = false;
        }
      }
      else if (this.menuTreeView.SelectedNodes.Count > 1)
      {
        moveDownButtonEnabled = false;
        moveUpButtonEnabled = false;        
      }
      // check against all nodes for accepting 
      for (int i=0; i < this.menuTreeView.SelectedNodes.Count; i++)
      {
        TreeNode tn = (TreeNode) this.menuTreeView.SelectedNodes[i];
        DDPWrapper ddpW = tn.Tag as DDPWrapper;
        // Every selected menu node must accept the whole application selection; the loop stops at
        // the first refusal, so add stays disabled once one node refuses.
        addButtonEnabled = ddpW.CanAccept(this.ApplicationsTreeView.SelectedNodes);
        if (!addButtonEnabled)
        {
          break;
        }
      }            
    }

    // check if selected apps can be added
    for (int i=0; i < this.ApplicationsTreeView.SelectedNodes.Count; i++)
    {
      TreeNode tn = (TreeNode) this.ApplicationsTreeView.SelectedNodes[i];
      DDPWrapper ddpW = tn.Tag as DDPWrapper;
      if (ddpW != null)
      {
        // An action group or frame slot item can only be added to a single menu node, and not at
        // all once a slot item with its GUID has been created.
        if (ddpW.GetType() == typeof(DDPActionGroupWrapper))
        {
          if (this.menuTreeView.SelectedNodes.Count > 1)
          {
            addButtonEnabled = false;
          }
          if (DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPActionGroupWrapper) ddpW).ActionGroupSlotItemReferenceGUID))
          {
            // client created slot item - should be already present
            addButtonEnabled = false;
          }
        }
        
        
        if (ddpW.GetType() == typeof(DDPFrameActionGroupSlotItemWrapper))
        {
          if (this.menuTreeView.SelectedNodes.Count > 1)
          {
            addButtonEnabled = false;
          }
          if (DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPFrameActionGroupSlotItemWrapper) ddpW).GUID))
          {
            // client created slot item - should be already present
            addButtonEnabled = false;
          }   
        }
      }
    }
    // count the switched on and switched off applications in the selection
    int nodesActive = 0;
    int nodesInactive = 0;
    for (int i=0; i < this.ApplicationsTreeView.SelectedNodes.Count; i++)
    {
      TreeNode tn = (TreeNode) this.ApplicationsTreeView.SelectedNodes[i];
      DDPDesktopApplicationWrapper ddpA = tn.Tag as DDPDesktopApplicationWrapper;
      // A selected node that is not a desktop application disables both switch buttons and ends
      // the count.
      if (ddpA == null)
      {
        offButtonEnabled = false;
        onButtonEnabled = false;
        break;
      }
      else if (ddpA.SwitchedOn == false)
      {
        // node is inactive
        nodesInactive++;
      }
      else if (ddpA.SwitchedOn == true)
      {
        // node is active
        nodesActive++;
      }
    }
    // Examples: two on and none off enables only off; none on and two off enables only on; one on
    // and one off disables both.
    if ((nodesActive == 0) && (nodesInactive > 0))
    {
      onButtonEnabled = true;
      offButtonEnabled = false;
    }
    if ((nodesActive > 0) && (nodesInactive == 0))
    {
      onButtonEnabled = false;
      offButtonEnabled = true;
    }
    // Equal counts, including zero and zero, disable both buttons and override the checks above.
    if (nodesActive == nodesInactive)
    {
      onButtonEnabled = false;
      offButtonEnabled = false;
    }
    // With nothing selected in the active view, both switch buttons are always off.
    if (this.ApplicationsTreeView.SelectedNodes.Count == 0)
    {
      onButtonEnabled = false;
      offButtonEnabled = false;
    }
    
    this.addButton.Enabled = addButtonEnabled;
    this.removeButton.Enabled = removeButtonEnabled;
    this.onButton.Enabled = onButtonEnabled;
    this.offButton.Enabled = offButtonEnabled;    
    this.moveUpButton.Enabled = moveUpButtonEnabled;
    this.moveDownButton.Enabled = moveDownButtonEnabled;
    
  }

  /// <summary>
  /// Defines the redraw resp. update policy of the treeviews
  /// </summary>
  /// <param name="redraw">true -> redraw</param>
  public void SetRedrawForTreeViews(bool redraw)
  {
    // WM_SETREDRAW with FALSE stops a window repainting until it is sent again with TRUE, so
    // callers can pair a false call before bulk changes with a true call after them.
    IntPtr param = IntPtr.Zero;
    if (redraw)
    {
      param = new IntPtr(NativeAPI.TRUE);
    }
    else
    {
      param = new IntPtr(NativeAPI.FALSE);
    }
    // Sending WM_SETREDRAW needs each view's window handle, so all three views must be assigned.
    NativeAPI.SendMessage (this.applicationsTreeView.Handle, (uint)NativeAPI.WM.SETREDRAW, param, IntPtr.Zero);
    NativeAPI.SendMessage (this.actionsTreeView.Handle, (uint)NativeAPI.WM.SETREDRAW, param, IntPtr.Zero);
    NativeAPI.SendMessage (this.menuTreeView.Handle, (uint)NativeAPI.WM.SETREDRAW, param, IntPtr.Zero);
    
  }   

  /// <summary>
  /// Activate selected desktop applications
  /// </summary>
  /// <param name="sender">Sender object (button)</param>
  /// <param name="args">Event arguments</param>
  private void onButton_Click(object sender, System.EventArgs args)
  {
    DDPMenuEditorManager.GetInstance().ActivateDesktopApplications();    
    // The switch state of the selected applications may have changed, so the on and off buttons
    // are worked out again.
    this.EnableDisableAdditionalControls();
  }

  /// <summary>
  /// Deactivates selected desktop applications
  /// </summary>
  /// <param name="sender">Sender object (button)</param>
  /// <param name="args">Event arguments</param>
  private void offButton_Click(object sender, System.EventArgs args)
  {
    DDPMenuEditorManager.GetInstance().DeactivateDesktopApplications();    
    this.EnableDisableAdditionalControls();
  }

  /// <summary>
  /// Adds selected (applications-)nodes to selected menu-nodes
  /// Does it by calling UpdateWrappedObject() of the menu-node and
  /// passing a collection of (application-)nodes.
  /// </summary>
  /// <param name="sender">Sender object (button)</param>
  /// <param name="args">Event arguments</param>
  private void addButton_Click(object sender, System.EventArgs args)
  {
    // The list comes from whichever view is visible, so either applications or global actions can
    // be added.
    System.Collections.ArrayList applicationNodes = this.ApplicationsTreeView.SelectedNodes;
    System.Collections.ArrayList menuNodes = this.menuTreeView.SelectedNodes;
    // call the UpdateWrappedObject method on the tags of all selected menu nodes
    for (int x = 0; x < menuNodes.Count; x++)
    {
      ((DDPWrapper) ((TreeNode)(menuNodes[x])).Tag).UpdateWrappedObject(applicationNodes);
    }    
    // After the wrappers change, the buttons are set from the selection as it now stands.
    this.EnableDisableAdditionalControls();
  }  

  /// <summary>
  /// Removes selected nodes from the menu-tree
  /// </summary>
  /// <param name="sender">Sender object (button)</param>
  /// <param name="args">Event arguments</param>
  private void removeButton_Click(object sender, System.EventArgs args)
  {    
    DDPMenuEditorManager.GetInstance().DoDelete();    
    this.EnableDisableAdditionalControls();     
  }

  /// <summary>
  /// Raised when a view's SelectedNodes setter replaces the selection, a path that does not go
  /// through AfterSelect.
  /// </summary>
  private void TreeView_SelectedNodesChanged(object sender, System.EventArgs args)
  {        
    this.EnableDisableAdditionalControls();
  }
  
  private void TreeView_ItemDrag(object sender, ItemDragEventArgs args)
  {
    /* args.Item returns the node being dragged - make sure it is selected */
    if (!((DDPMenuEditorTreeView)sender).SelectedNodes.Contains(args.Item))
    {
      // Dragging an unselected node replaces the whole selection with that node, through the
      // SelectedNodes setter, so the drag carries only what the user sees highlighted.
      ArrayList nodes = new ArrayList();
      nodes.Add(args.Item);      
      ((DDPMenuEditorTreeView)sender).SelectedNodes = nodes;
    }
    /* DoDragDrop starts the Drag/Drop operation */
    ((TreeView) sender).DoDragDrop(((DDPMenuEditorTreeView)sender).SelectedNodes, DragDropEffects.Move);
  }
  
  private void TreeView_DragOver(object sender, DragEventArgs args)
  {
    /* Check whether dragging is allowed at this point */
    TreeView tree = sender as TreeView;
    // Drag coordinates are in screen space and must be made relative to the tree before a node can
    // be found.
    Point pos = tree.PointToClient(new Point(args.X, args.Y));
    DDPMenuEditorTreeNode n = tree.GetNodeAt(pos) as DDPMenuEditorTreeNode;    
    if (n != null)
    {
      DDPWrapper w = n.Tag as DDPWrapper;
      // The payload is the ArrayList of selected nodes that TreeView_ItemDrag handed to
      // DoDragDrop.
      ArrayList nodeCollection = args.Data.GetData(typeof(ArrayList)) as ArrayList;       
      // Over a node the effect is Move only if that node's wrapper accepts the whole dragged list;
      // away from nodes the effect is left as it was.
      if (w.CanAccept(nodeCollection))
      {
        args.Effect = DragDropEffects.Move;    
      }
      else
      {
        /* cancel the drag */
        args.Effect = DragDropEffects.None;
      }
    }        
  }
  
  private void TreeView_DragDrop(object sender, DragEventArgs args)
  {
    TreeView tree = sender as TreeView;
    Point pos = tree.PointToClient(new Point(args.X, args.Y));
    // The drop target is found the same way as in TreeView_DragOver, and its wrapper receives the
    // whole dragged list.
    DDPMenuEditorTreeNode n = tree.GetNodeAt(pos) as DDPMenuEditorTreeNode;    
    if (n != null)
    {
      DDPWrapper w = n.Tag as DDPWrapper;      
      ArrayList nodeCollection = args.Data.GetData(typeof(ArrayList)) as ArrayList;
      w.UpdateWrappedObject(nodeCollection);
    }        
  }

  private void moveUpButton_Click(object sender, System.EventArgs args)
  {    
    // Uses the first selected node; the move buttons are enabled only when exactly one menu node
    // is selected and its wrapper reports it can move.
    TreeNode tn = this.MenuTreeView.SelectedNodes[0] as TreeNode;
    DDPWrapper w = tn.Tag as DDPWrapper;
    w.MoveUp();
    // After a move the node may have reached the first or last position, so CanMoveUp and
    // CanMoveDown are checked again.
    this.EnableDisableAdditionalControls();
  }

  private void moveDownButton_Click(object sender, System.EventArgs args)
  {    
    TreeNode tn = this.MenuTreeView.SelectedNodes[0] as TreeNode;
    DDPWrapper w = tn.Tag as DDPWrapper;
    w.MoveDown();
    // The same recheck as after moving up, since the node may now be at the end of its list.
    this.EnableDisableAdditionalControls();
  }
	}
}
