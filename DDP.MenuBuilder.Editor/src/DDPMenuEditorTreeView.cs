using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DDPMenuEditor.ColorHelper;
using Callalor.DDP.DDPMenuEditor.TextHelper;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// TreeView with multiple selection and custom drawn nodes.
	/// </summary>
	public class DDPMenuEditorTreeView : TreeView
	{
    // reflected WM_NOTIFY message
    private const int OCM_NOTIFY = 0x204E;
    // custom draw result: request post paint notification for the item
    private const int CDRF_NOTIFYPOSTPAINT = 0x10;
    // TVM_GETITEMW message
    private const int TVM_GETITEMW = 0x113E;

    /// <summary>
    /// Raised only from the SelectedNodes setter. Selection changes made by clicking go through
    /// OnAfterSelect and do not raise it.
    /// </summary>
    public event EventHandler SelectedNodesChanged;

    /// <summary>
    /// Holds the multi-selection as TreeNode entries. The native single selection marks only one of
    /// them.
    /// </summary>
    protected ArrayList nodes = new ArrayList();
    /// <summary>
    /// While true, OnAfterSelect passes straight to the base handler, so programmatic changes to
    /// SelectedNode leave the multi-selection as it is.
    /// </summary>
    protected bool ignoreSelectEvents;
    protected bool itemHasFocus;

    /// <summary>
    /// firstNode is the anchor of a Shift range. lastNode records the node most recently about to
    /// be selected.
    /// </summary>
    protected TreeNode firstNode  = null;
    protected TreeNode lastNode = null;

    public DDPMenuEditorTreeView() : base()
    {
      this.AllowDrop = true;
      // Keeps the selection visible when focus moves to the buttons or to another tree.
      this.HideSelection = false;
    }

    public bool IgnoreSelectEvents
    {
      get
      {
        return ignoreSelectEvents;
      }
      set
      {
        ignoreSelectEvents = value;
      }
    }

    public System.Collections.ArrayList SelectedNodes
    {
      get
      {
        // The list is sorted in place, so callers holding a reference to it see the new order too.
        nodes.Sort();      
        return nodes;
      }
      set
      {
        // Colors are reset on the old list before it is replaced, because afterwards the old nodes
        // are no longer reachable from this view.
        RemoveHightlightFromSelectedNodes();    
        if (!object.ReferenceEquals(nodes, value)) nodes.Clear();    
        // The passed list is kept by reference, not copied. Later selection changes modify the
        // caller's list as well.
        nodes = value;
        HighlightSelectedNodes();
        OnSelectedNodesChanged();
      }
    }

    /// <summary>
    /// Reacts on the event before an item is selected
    /// </summary>
    /// <param name="e">Contains event data</param>    
    protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
    {      
      base.OnBeforeSelect (e);

      // current key state
      bool isCtrlDown = (Control.ModifierKeys == Keys.Control);
      // The modifier checks compare for equality, so Ctrl and Shift held together count as
      // neither.
      bool isShiftDown = (Control.ModifierKeys == Keys.Shift);

      // deselect currently selected node if ctrl key is pressed
      if (isCtrlDown && this.nodes.Contains(e.Node))
      {
        // Cancelling keeps the native selection from moving to a node that this Ctrl-click
        // removes. OnAfterSelect is therefore not run for it.
        e.Cancel = true;
        RemoveHightlightFromSelectedNodes();      
        this.nodes.Remove(e.Node);
        HighlightSelectedNodes();
        return;
      }
      lastNode = e.Node;
      // set start selection point for shift select func.
      if(!isShiftDown)
      {
        // Shift-click keeps the previous anchor, so the range runs from that anchor to the new
        // node.
        firstNode = e.Node;
      }
    }

    /// <summary>
    /// Reacts on the event after an item is selected
    /// </summary>
    /// <param name="e">Contains event data</param>    
    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
      if (ignoreSelectEvents)
      {
        base.OnAfterSelect(e);
        return;
      }

      // current key state
      bool isCtrlDown = (Control.ModifierKeys == Keys.Control);
      bool isShiftDown = (Control.ModifierKeys == Keys.Shift);      

      // up or down key pressed
      if (isCtrlDown)
      {        
        // only add selected node to list if it is not already in here
        if (!this.nodes.Contains(e.Node))
        {
          nodes.Add(e.Node);          
        }
        else
        {
          // Colors of all selected nodes are reset first, so the removed node loses its highlight.
          // The remaining nodes are highlighted again below.
          RemoveHightlightFromSelectedNodes();
          nodes.Remove(e.Node);
        }
        HighlightSelectedNodes();
      }
      else if (isShiftDown)
      {
        // Collects only nodes that are not yet selected, so AddRange never adds duplicates.
        Queue q = new Queue();

        TreeNode firstChildOrParentsNode= firstNode;
        TreeNode secondChildOrParentsNode = e.Node;

        // check if first selected node is parent of last selected node
        bool nodesInTreeLine= isParent(firstNode, e.Node);
        if (!nodesInTreeLine)
        {
          // check other way round, too
          nodesInTreeLine = isParent(secondChildOrParentsNode, firstChildOrParentsNode);
          if (nodesInTreeLine)
          {
            // swap variables to make working route easier
            TreeNode tempNode = firstChildOrParentsNode;
            firstChildOrParentsNode = secondChildOrParentsNode;
            secondChildOrParentsNode = tempNode;
          }
        }
        // When one node is an ancestor of the other, the path from the descendant up to and
        // including the ancestor is selected. For example, an anchor on a root and a click on its
        // grandchild selects three nodes.
        if (nodesInTreeLine)
        {    
          // save every child node from the childNode to the parent node
          for(TreeNode x = secondChildOrParentsNode; x != firstChildOrParentsNode.Parent; x = x.Parent)
          {
            if (!this.nodes.Contains(x))
            {
              q.Enqueue(x);
            }
          }
        }              
        // ok first and last selected nodes are in the same tree line or level - select all nodes that lie in dispersal range
        else if ((firstChildOrParentsNode.Parent == null && secondChildOrParentsNode.Parent == null)
          || ((firstChildOrParentsNode.Parent != null && firstChildOrParentsNode.Parent.Nodes.Contains(secondChildOrParentsNode))))
        {
          // For siblings, or two root nodes, the range is taken in Index order, so selecting
          // upward works like selecting downward. For example, indices 4 and 1 select siblings 1
          // through 4.
          int firstChildIndex = firstChildOrParentsNode.Index;
          int secondChildIndex = secondChildOrParentsNode.Index;
          if (secondChildIndex < firstChildIndex)
          {
            TreeNode tn = firstChildOrParentsNode;
            firstChildOrParentsNode = secondChildOrParentsNode;
            secondChildOrParentsNode = tn;
            firstChildIndex = firstChildOrParentsNode.Index;
            secondChildIndex = secondChildOrParentsNode.Index;
          }

          TreeNode tmpNode = firstChildOrParentsNode;
          for(; firstChildIndex <= secondChildIndex; firstChildIndex++)
          {
            if (!this.nodes.Contains(tmpNode))
            {
              q.Enqueue(tmpNode);
            }  
            tmpNode = tmpNode.NextNode;          
          }         
        }
        else
        {
          // For nodes in unrelated branches, only the two end points are selected and not the
          // nodes between them.
          if (!this.nodes.Contains(firstChildOrParentsNode))
          {
            q.Enqueue(firstChildOrParentsNode);
          }
          if (!this.nodes.Contains(secondChildOrParentsNode))
          {
            q.Enqueue(secondChildOrParentsNode);
          }
        }               
        
        nodes.AddRange(q);       
        HighlightSelectedNodes();
        
        // reset start selection point
        firstNode = e.Node;
      }
      else
      {        
        // no key pressed - only one selected node
        if (nodes != null && nodes.Count > 0)
        {
          RemoveHightlightFromSelectedNodes();
          nodes.Clear();
        }
        // On a plain click the node becomes the only selected one. It is not highlighted here; the
        // custom drawing paints list members as selected.
        nodes.Add(e.Node);      
      } 
      // The base call comes last, so AfterSelect subscribers already see the updated list.
      base.OnAfterSelect (e);
    }

    /// <summary>
    /// Determines if parentNode is a parent of childNode
    /// </summary>
    /// <param name="parentNode">Potential parent of childNode</param>
    /// <param name="childNode">Potential child of parentNode</param>
    /// <returns>true if parentNode is a parent of childNode, false otherwise</returns>
    protected bool isParent(TreeNode parentNode, TreeNode childNode)
    {
      // A node counts as its own parent. A Shift range ending on the anchor therefore takes the
      // ancestor branch and selects just that node.
      if (parentNode == childNode)
      {
        return true;
      }
      else
      {
        // walk the tree line up to the root
        TreeNode tn = childNode;
        bool isParent = false;
        while((!isParent) && (tn != null))
        {
          tn = tn.Parent;        
          isParent= (tn == parentNode);        
        }
        return isParent;        
      }
    }

    /// <summary>
    /// Highlights all selected TreeNodes
    /// </summary>
    protected void HighlightSelectedNodes()
    {
      foreach (TreeNode tn in nodes)
      {
        tn.BackColor = SystemColors.Highlight;

        if (tn.ForeColor != Color.FromArgb(unchecked((int)0xFFFF0000)) ||
            tn.ForeColor != Color.FromArgb(unchecked((int)0xFF008000)))          
        {
          tn.ForeColor = SystemColors.HighlightText;
        }        
      }

      // Keeps the native selection inside the multi-selection. The flag stops this assignment from
      // rebuilding the list in OnAfterSelect.
      if (this.nodes.Count > 0 && !this.nodes.Contains(this.SelectedNode))
      {
        ignoreSelectEvents = true;
        this.SelectedNode = this.nodes[this.nodes.Count - 1] as TreeNode;
        ignoreSelectEvents = false;
      }
    }    

    protected void RemoveHightlightFromSelectedNodes()
    {
      if (this.nodes.Count == 0)
      {
        return;
      }
      // The first node's TreeView supplies the default colors. If that node is no longer in a
      // tree, no colors are reset.
      TreeNode tn = this.nodes[0] as TreeNode;
      if (tn.TreeView == null)
      {
        return;
      }
      Color backColor = tn.TreeView.BackColor;
      Color foreColor = tn.TreeView.ForeColor;
      // restore original colors for nodes and remove all nodes from current selection
      foreach (TreeNode sn in this.nodes)
      {
        sn.BackColor = backColor;
        if (sn.ForeColor != Color.FromArgb(unchecked((int)0xFF008000)) ||
          sn.ForeColor !=	Color.FromArgb(unchecked((int)0xFFFF0000)))
        {
          sn.ForeColor = foreColor;
        }
      }      
    }    

    protected void OnSelectedNodesChanged()
    {
      if (this.SelectedNodesChanged != null)
      {
        this.SelectedNodesChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
		/// Manages process of win32 messages on TreeViews
		/// Overridden to make own drawing
		/// </summary>
		/// <param name="message">The windows message</param>
		protected override void WndProc(ref Message message)
		{
			// Base processing runs first, so the custom draw result set below replaces the default
			// result.
			base.WndProc (ref message);

			switch(message.Msg)
			{
        case OCM_NOTIFY:
        {
          // OCM_NOTIFY is WM_NOTIFY reflected back to the control, so the tree's own NM_CUSTOMDRAW
          // notifications arrive here.
          NativeAPI.NMHDR nmhdr = (NativeAPI.NMHDR) message.GetLParam(typeof(NativeAPI.NMHDR));
          switch (nmhdr.code)
          {
            case (int)NativeAPI.TreeViewNotifications.NM_CUSTOMDRAW:
              this.NotifyTreeCustomDraw(ref message);
              break;
          }
          break;
        }
			}
		}

		/// <summary>
		/// notifying the layoutTreeView to start custom drawing of TreeNodes
		/// </summary>
		/// <param name="m">The windows message</param>
		/// <returns>Always false; the result is set in the message</returns>
		private bool NotifyTreeCustomDraw(ref Message m)
		{
			// set default result
			m.Result = (IntPtr)NativeAPI.CDRF.DODEFAULT;
			
			// get custom draw struct
			NativeAPI.NMTVCUSTOMDRAW customDraw = (NativeAPI.NMTVCUSTOMDRAW) m.GetLParam(typeof(NativeAPI.NMTVCUSTOMDRAW));

			// only handle notifications of this tree view
			if (customDraw.nmcd.hdr.hwndFrom != this.Handle)
			{
				// Notifications from other windows keep the default result.
				return false;
			}
      
			switch (customDraw.nmcd.dwDrawStage)
			{
          // begin the prepaint cycle
				case (int) NativeAPI.CDDS.PREPAINT:
					// Without NOTIFYITEMDRAW the control sends no per-item stages.
					m.Result = (IntPtr) NativeAPI.CDRF.NOTIFYITEMDRAW;
					break;          
          // start painting the items
				case (int) (NativeAPI.CDDS.ITEM | NativeAPI.CDDS.PREPAINT):
				{
					// Focus state is kept in a field because the post-paint stage for the same
					// item reads it.
					this.itemHasFocus = false;
					if ((customDraw.nmcd.uItemState & (int)NativeAPI.CDIS.FOCUS) != 0)
					{
						this.itemHasFocus = true;
					}
          // get backColor - needed to draw behind lines
				  Color backColor = SystemColors.Window;
					// Text and text background are set to the window color, so the default
					// painting leaves no visible text under what post paint draws.
					customDraw.clrText = ColorHelper.ColorHelper.RGB(backColor.R, SystemColors.Window.G, SystemColors.Window.B);
          customDraw.clrTextBk = ColorHelper.ColorHelper.RGB(backColor.R, SystemColors.Window.G, SystemColors.Window.B);

          // write modified NMTVCustomDraw struct back to pointer
          Marshal.StructureToPtr(customDraw, m.LParam, true);
          // request a post paint notification for the item
          m.Result = (IntPtr)CDRF_NOTIFYPOSTPAINT;
				}
					break;
          // begin painting the treeview item here
        case (int) (NativeAPI.CDDS.ITEM | NativeAPI.CDDS.POSTPAINT):
        {
          // Post paint draws the whole item over the default painting and then skips the default.
          this.DoTreeCustomDrawing(ref m);          
					break;
        }          
			}
      // default windows handling should do the rest for us...
      return false;
		}

    /// <summary>
    /// Own TreeView drawing
    /// </summary>
    /// <param name="m">Message for TreeView</param>
		private void DoTreeCustomDrawing(ref Message m)
		{
			// Get CustomDraw Struct
      NativeAPI.NMTVCUSTOMDRAW customDraw = (NativeAPI.NMTVCUSTOMDRAW) m.GetLParam(typeof(NativeAPI.NMTVCUSTOMDRAW));
			// get treenode reference
			IntPtr hTreeItem = customDraw.nmcd.dwItemSpec;
			// get rect of the node
			System.Drawing.Rectangle itemRect = GetItemRect( hTreeItem);
			DDPMenuEditorTreeNode node;
			// check some margin issues
			int lineIndentPos = itemRect.Left;
			// Items scrolled horizontally report a negative left edge. Clamping keeps the hit-test
			// point inside the client area.
			if (itemRect.Left < 0)
			{
				lineIndentPos = 0;
			}
			Point nodePoint = new Point(lineIndentPos, itemRect.Top);
			// The node is found by hit testing at its rectangle, not from the item handle. Nodes
			// not of type DDPMenuEditorTreeNode are drawn without icon, state color or list
			// highlight.
			node = this.GetNodeAt(nodePoint) as DDPMenuEditorTreeNode;
			bool enabled= true;
			bool deletedOrNew = false;
			Brush deleteOrNewBrush = null;
			Icon icon = null;
			if (node != null)
			{
				enabled = node.Enabled;
				icon = node.Icon;
				deletedOrNew = node.DeletedObject | node.NewObject;
				if (deletedOrNew)
				{
					if (node.DeletedObject)
					{
						deleteOrNewBrush = new SolidBrush(Color.FromArgb(unchecked((int)0xFFFF0000)));
					}
					else
					{
						deleteOrNewBrush = new SolidBrush(Color.FromArgb(unchecked((int)0xFF008000)));
					}
				}
			}

			// Get Graphics-Object			
			IntPtr hdc = customDraw.nmcd.hdc; 
			using (Graphics g2 = Graphics.FromHdc(hdc))
			{
        // background drawing
			  bool hasFocus = false;
			  Brush backGroundBrush = null;
			  if (node != null)
			  {				
          // draw icon if one is existing - draw disabled images if needed
          if (icon != null)
          {
            if (enabled)
            {
              g2.DrawIcon(icon, new Rectangle(itemRect.Left, itemRect.Top, 16, 16));
            }
            else
            {
              Bitmap bmp = new Bitmap(icon.ToBitmap(), 16, 16);
              try 
              {
                ControlPaint.DrawImageDisabled(g2, bmp, itemRect.X, itemRect.Y, this.BackColor);
              }
              finally
              {
                bmp.Dispose();
              }
            }
            // Text and highlight start after the 16-pixel icon.
            itemRect.Offset(16, 0);
            lineIndentPos = lineIndentPos + 16;
          }
        
          // change backGround-color of marked node
				  if (this.nodes.Contains(node) || this.itemHasFocus)
				  {
					  hasFocus = true;
					  backGroundBrush = new SolidBrush(SystemColors.Highlight);
					  using (backGroundBrush)
					  {
						  if (itemRect.Left < 0)
						  {
							  lineIndentPos = 0;
						  }
						  // The highlight spans to the control's right edge because GetItemRect
						  // uses the control width.
						  g2.FillRectangle(backGroundBrush, lineIndentPos, itemRect.Top, itemRect.Width - 1, itemRect.Height - 1);
						  g2.DrawRectangle(SystemPens.Highlight, lineIndentPos, itemRect.Top, itemRect.Width - 1, itemRect.Height - 1);
					  }
				  }
			  }
			  // - Item hasn't FocusRect -> draw FocusRect
			  else if (this.itemHasFocus)
			  {
				  hasFocus = true;
				  backGroundBrush = new SolidBrush(SystemColors.Highlight);
				  using (backGroundBrush)
				  {
					  g2.FillRectangle(backGroundBrush, itemRect.Left, itemRect.Top, itemRect.Width - 1, itemRect.Height - 1);
					  g2.DrawRectangle(SystemPens.Highlight, itemRect.Left, itemRect.Top, itemRect.Width - 1, itemRect.Height - 1);
				  }
			  }
      
			  string text = this.GetItemText(hTreeItem);
			  Size textSize = TextHelper.TextHelper.GetTextSize(g2, text, this.Font);
			  // Centers the text vertically in the item height; for example, a 20-pixel row and
			  // 14-pixel text give a 3-pixel offset.
			  Point textLocation = new Point(itemRect.Left, itemRect.Top + (itemRect.Height - textSize.Height)/2);
			  if (!hasFocus)
			  {
				  if (enabled)
				  {
					  if (!deletedOrNew)
					  {
						  // if it's not a marked item draw the text
						  g2.DrawString(text, this.Font, SystemBrushes.ControlText, textLocation);
					  }
					  else
					  {
						  // otherwise draw the text in colored font ...
						  g2.DrawString(text, this.Font, deleteOrNewBrush, textLocation);
					  }
				  }
				  else
				  {
					  // ...or in gray...
					  SolidBrush grayBrush = new SolidBrush(Color.Gray);
					  try 
					  {
						  g2.DrawString(text, this.Font, grayBrush, textLocation);
					  }
					  finally
					  {
						  grayBrush.Dispose();
					  }					
				  }
			  }
			  else
			  {	// start drawing text on colored background			
				  if (enabled)
				  {
					  g2.DrawString(text, this.Font, SystemBrushes.HighlightText, textLocation);
				  }
				  else
				  {
					  SolidBrush grayBrush = new SolidBrush(Color.Gray);
					  try 
					  {
						  g2.DrawString(text, this.Font, grayBrush, textLocation);
					  }
					  finally
					  {
						  grayBrush.Dispose();
					  }					
				  }
			  }
        // Release the brush
			  if (deleteOrNewBrush != null)
			  {
				  deleteOrNewBrush.Dispose();
			  }
			}
      // write modified customDraw struct back to pointer in the message
      Marshal.StructureToPtr(customDraw, m.LParam, true);
      // set result for TreeView to notify it that we have finished
			m.Result = (IntPtr)NativeAPI.CDRF.SKIPDEFAULT;
		}

    /// <summary>
    /// Gets the rectangle of the TreeViewNode to be drawn
    /// </summary>
    /// <param name="hTreeItem">Handle for the TreeViewNode</param>
    /// <returns>Rectangle of the node</returns>
    private unsafe System.Drawing.Rectangle GetItemRect(IntPtr hTreeItem)
    {      
      NativeAPI.RECT rect = new NativeAPI.RECT();
      *(IntPtr*)(&rect) = hTreeItem;

      // TVM_GETITEMRECT expects the item handle in the first bytes of the RECT, and wParam 1 asks
      // for the text area only. The returned width is replaced by the control width.
      NativeAPI.SendMessage(this.Handle, (int)NativeAPI.TV.GETITEMRECT, 1, ref rect);
      return new Rectangle(rect.left, rect.top, this.Width, rect.bottom - rect.top);
    }

    /// <summary>
    /// Gets the short text of the treeViewNode
    /// </summary>
    /// <param name="hTreeItem">Handle for the TreeViewNode</param>
    /// <returns>The text of the node</returns>
    private string GetItemText(IntPtr hTreeItem)
    {
      NativeAPI.TVITEM item = new NativeAPI.TVITEM();
      item.hItem = hTreeItem;
      item.mask = (uint)NativeAPI.TVIF.TEXT;
      // 100 UTF-16 characters fill the 200 bytes allocated below; longer texts are cut by the
      // control.
      item.cchTextMax = 100;
      item.pszText = Marshal.AllocHGlobal(200);
      
      NativeAPI.SendMessage(this.Handle, TVM_GETITEMW, 0, ref item);
      string text = Marshal.PtrToStringAuto(item.pszText);
      Marshal.FreeHGlobal(item.pszText);
      // Line breaks are replaced so multi-line text draws on one row.
      return text.Replace("\n", " ");
    }
	}
}
