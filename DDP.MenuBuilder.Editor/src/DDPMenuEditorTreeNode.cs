/*
 * A tree node that carries an icon, an enabled flag, markers for new and deleted objects, and
 * optional resource-driven text. The Icon and Enabled setters refresh the owning tree so the
 * change is drawn. Comparison orders nodes by their Index among siblings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
    public class DDPMenuEditorTreeNode : TreeNode, System.IComparable
	{
		#region Fields
		private Icon icon = null;
		private bool enabled = true;

		private bool selfLocalizing = false;
		private ResourceString resourceString = null;

        private bool representsNewObject = false;
        private bool representsDeletedObject = false;

        /// <summary>
        /// Selection colors to distinguish objects
        /// </summary>
        public enum SelectionColors 
        {
            DeletedObject = -65536,
            NewObject = -16744448,
        }


		#endregion

		#region Properties
        /// <summary>
        /// Plain flags; unlike Icon and Enabled, setting them does not refresh the tree.
        /// </summary>
        public bool NewObject
        {
            get
            {
                return representsNewObject;
            }
            set 
            {
                representsNewObject = value;
            }
        }

        public bool DeletedObject
        {
            get
            {
                return representsDeletedObject;
            }
            set
            {
                representsDeletedObject = value;
            }
        }


        public Icon Icon 
		{
			get 
			{
				return icon;
			}
			set 
			{
				icon = value;
                if (TreeView != null)
                {
                    TreeView.Refresh();
                }
			}
		}


		public bool Enabled 
		{
			get {return enabled;}
			set
			{
				enabled = value;
                if (TreeView != null)
                {
                    TreeView.Refresh();
                }
			}
		}

		/// <summary>
		/// Write-only. Setting it to true uses the current Text as the resource key, replaces Text
		/// with the resource text and subscribes to later changes. Setting it to false only stores
		/// the flag, and an earlier subscription stays.
		/// </summary>
		public bool SelfLocalizing
		{
			set
			{
				selfLocalizing = value;
				if (selfLocalizing)
				{
					resourceString = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString(this.Text);
					this.Text = resourceString.Text;
					resourceString.ResourceItemChanged += new ResourceItemChangedEventHandler(resourceString_ResourceItemChanged);
				}
			}
		}
			
		#endregion
		#region Constructors

		public DDPMenuEditorTreeNode(string text) : base(text)
		{
		}


		public DDPMenuEditorTreeNode() : base()
		{

		}

		#endregion

        #region System.IComparable implementation
        /// <summary>
        /// The argument must be a TreeNode, otherwise node2 is null and Index throws. For example,
        /// this.Index 2 and node2.Index 5 give -1.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            TreeNode node2 = obj as TreeNode;

            if (node2.Index == this.Index)
            {
                return 0;
            }
            else if (node2.Index > this.Index)
            {
                return -1;
            }
            else if (node2.Index < this.Index)
            {
                return 1;
            }
            return 0;
        }
        #endregion

		#region eventhandler self-localizing tree nodes
		/// <summary>
		/// Text is updated only while the node sits in a tree that has not been disposed.
		/// </summary>
		private void resourceString_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			if (this.TreeView != null && !this.TreeView.IsDisposed)
			{
				this.Text = resourceString.Text;
			}
		}
		#endregion


	}
}
