/*
 * Hosts the option pages. A tree of folders and pages fills the left side, and the selected page,
 * headed by its title and description, fills the right. Callers build the form, call Initialize
 * with the top-level folders, optionally SetDefaultPage, and call PrepareShowDialog before each
 * ShowDialog. Every page's IsDirty feeds the Apply button. OK and Apply save only the dirty pages,
 * and Cancel closes without saving. All layout is computed by ArrangeControls from one page-area
 * size, and the form's client size follows from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// The option dialog: the tree of folders and pages on the left, the selected page on the
	/// right. OK and Apply save the pages that were changed; Cancel leaves the settings as they were.
	/// </summary>
	public class OptionDialogForm : Form
	{
		/// <summary>
		/// Layout constants in pixels, used only by ArrangeControls.
		/// </summary>
		private const int TreeWidth = 200;
		private const int Spacing = 8;
		private const int HeaderHeight = 40;
		private const int ButtonHeight = 23;
		private const int ButtonWidth = 80;

		private readonly TreeView _tree;
		private readonly Label _titleLabel;
		private readonly Label _descriptionLabel;
		private readonly Panel _pageHost;
		private readonly Button _okButton;
		private readonly Button _cancelButton;
		private readonly Button _applyButton;
		private readonly Button _defaultsButton;
		private readonly Button _helpButton;
		/// <summary>
		/// Every page found while building the tree, in tree order; loading, saving and the dirty
		/// check all loop over this list.
		/// </summary>
		private readonly List<OptionPage> _pages = new List<OptionPage>();
		/// <summary>
		/// Name token or GUID of the page to select first; when null or not found, the first page
		/// in the tree is selected.
		/// </summary>
		private string _defaultPage;
		private Size _minPageSize = new Size(300, 300);
		private Size _startPageSize = Size.Empty;

		/// <summary>Builds the empty dialog; <see cref="Initialize"/> fills its tree.</summary>
		public OptionDialogForm()
		{
			ShowInTaskbar = false;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			_tree = new TreeView();
			_tree.Name = "OptionTree";
			_tree.HideSelection = false;
			_tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			_tree.AfterSelect += TreeAfterSelect;

			_titleLabel = new Label();
			// Built from the form's own Font, so the title uses the form's font family and size in
			// bold.
			_titleLabel.Font = new Font(Font, FontStyle.Bold);
			_titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			_descriptionLabel = new Label();
			_descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			_pageHost = new Panel();
			_pageHost.Name = "PageHost";
			_pageHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			_okButton = NewButton("OkButton", OkButtonClick);
			// No click handler: the Cancel DialogResult alone closes the dialog, so no page is
			// saved.
			_cancelButton = NewButton("CancelButton", null);
			_cancelButton.DialogResult = DialogResult.Cancel;
			_applyButton = NewButton("ApplyButton", ApplyButtonClick);
			_defaultsButton = NewButton("DefaultsButton", DefaultsButtonClick);
			// Defaults and Help override NewButton's bottom-right anchor so they stay on the left
			// when the dialog is resized.
			_defaultsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			_helpButton = NewButton("HelpButton", HelpButtonClick);
			_helpButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

			Controls.AddRange(new Control[] { _tree, _titleLabel, _descriptionLabel, _pageHost, _okButton, _cancelButton, _applyButton, _defaultsButton, _helpButton });
			AcceptButton = _okButton;
			CancelButton = _cancelButton;

			// The button names set by NewButton serve as resource tokens, so ReInitializeComponent
			// can give each button its text here.
			ReInitializeComponent();
			// Sizes the form for the default 300 by 300 page area.
			ArrangeControls(_minPageSize);
		}

		/// <summary>Whether the user may resize the dialog.</summary>
		public bool AllowResize
		{
			get { return FormBorderStyle == FormBorderStyle.Sizable; }
			set { FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog; }
		}

		/// <summary>The smallest size of the page area.</summary>
		public Size MinPageSize
		{
			get { return _minPageSize; }
			set
			{
				_minPageSize = value;
				ArrangeControls(_minPageSize);
				// MinimumSize is taken from the whole form size after rearranging, so a resizable
				// dialog can't shrink below the smallest page area.
				MinimumSize = Size;
			}
		}

		/// <summary>The size of the page area when the dialog first opens; empty keeps the smallest.</summary>
		public Size StartPageSize
		{
			get { return _startPageSize; }
			set
			{
				_startPageSize = value;
				// A size with a zero or negative dimension is only stored and changes no layout,
				// so the layout set by MinPageSize stays.
				if (value.Width > 0 && value.Height > 0)
				{
					ArrangeControls(value);
				}
			}
		}

		/// <summary>Fills the tree with the folders and their pages.</summary>
		public void Initialize(List<OptionFolder> topLevelNodes)
		{
			// Clears both the tree and the page list, so each call rebuilds them from the folders
			// passed in.
			_tree.Nodes.Clear();
			_pages.Clear();
			foreach (OptionFolder folder in topLevelNodes)
			{
				_tree.Nodes.Add(NewTreeNode(folder));
			}
			// Every folder starts expanded.
			_tree.ExpandAll();
		}

		/// <summary>Names the page (by GUID or name token) that is selected when the dialog opens.</summary>
		public void SetDefaultPage(string defaultPage)
		{
			_defaultPage = defaultPage;
		}

		/// <summary>
		/// Loads the settings into every page and selects the default page, before each showing.
		/// </summary>
		public void PrepareShowDialog()
		{
			foreach (OptionPage page in _pages)
			{
				// Each page reloads its settings at every showing, which also discards unsaved
				// edits left by an earlier Cancel.
				page.Control.Load();
			}
			// Disabled until a page reports itself dirty through PageDirtyChanged.
			_applyButton.Enabled = false;

			// The named page first, else the first page node in the tree, else nothing.
			TreeNode selected = FindTreeNode(_tree.Nodes, _defaultPage) ?? FindFirstPage(_tree.Nodes);
			// Clearing first makes the next assignment a real change, so AfterSelect runs and the
			// page is shown again even when the same node was already selected.
			_tree.SelectedNode = null;
			_tree.SelectedNode = selected;
		}

		/// <summary>Shows the texts of the dialog and of its tree in the current UI culture.</summary>
		public void ReInitializeComponent()
		{
			Text = LoadString("OptionDialogTitle");
			foreach (Button button in new Button[] { _okButton, _cancelButton, _applyButton, _defaultsButton, _helpButton })
			{
				button.Text = LoadString(button.Name);
			}
			UpdateTreeTexts(_tree.Nodes);
			ShowSelectedNode();
		}

		private static string LoadString(string token)
		{
			// Falls back to the token itself when the resource has no entry, so a missing text
			// shows its token instead of null.
			ResourceManager resources = new ResourceManager("Callalor.DDP.OptionDialogManager.OptionDialogManager", Assembly.GetExecutingAssembly());
			return resources.GetString(token) ?? token;
		}

		private Button NewButton(string name, EventHandler click)
		{
			Button button = new Button();
			button.Name = name;
			button.Size = new Size(ButtonWidth, ButtonHeight);
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			if (click != null)
			{
				button.Click += click;
			}
			return button;
		}

		/// <summary>
		/// Worked through for the 300 by 300 default: pageLeft = 8 + 200 + 8 = 216, pageTop = 48,
		/// buttonTop = 48 + 300 + 8 = 356, and the client size is 524 by 387. With right = 516,
		/// Apply goes at 436, Cancel at 348 and OK at 260, each 8 pixels apart. Help sits at the
		/// left edge and Defaults under the page area.
		/// </summary>
		private void ArrangeControls(Size pageSize)
		{
			int pageLeft = Spacing + TreeWidth + Spacing;
			int pageTop = Spacing + HeaderHeight;
			int buttonTop = pageTop + pageSize.Height + Spacing;
			ClientSize = new Size(pageLeft + pageSize.Width + Spacing, buttonTop + ButtonHeight + Spacing);

			_tree.SetBounds(Spacing, Spacing, TreeWidth, HeaderHeight + pageSize.Height);
			_titleLabel.SetBounds(pageLeft, Spacing, pageSize.Width, 18);
			_descriptionLabel.SetBounds(pageLeft, Spacing + 18, pageSize.Width, HeaderHeight - 18);
			_pageHost.SetBounds(pageLeft, pageTop, pageSize.Width, pageSize.Height);

			int right = ClientSize.Width - Spacing;
			_applyButton.SetBounds(right - ButtonWidth, buttonTop, ButtonWidth, ButtonHeight);
			_cancelButton.SetBounds(right - 2 * ButtonWidth - Spacing, buttonTop, ButtonWidth, ButtonHeight);
			_okButton.SetBounds(right - 3 * ButtonWidth - 2 * Spacing, buttonTop, ButtonWidth, ButtonHeight);
			_helpButton.SetBounds(Spacing, buttonTop, ButtonWidth, ButtonHeight);
			_defaultsButton.SetBounds(pageLeft, buttonTop, ButtonWidth, ButtonHeight);
		}

		/// <summary>
		/// Builds the tree recursively, depth first. Each tree node carries its OptionNode in Tag.
		/// Every page is added to _pages and subscribed to DirtyChanged, and also to
		/// DefaultButtonChanged when its control implements IOptionControl2.
		/// </summary>
		private TreeNode NewTreeNode(OptionNode node)
		{
			TreeNode treeNode = new TreeNode(node.Text);
			treeNode.Tag = node;
			OptionFolder folder = node as OptionFolder;
			if (folder != null)
			{
				foreach (OptionNode child in folder.OptionList)
				{
					treeNode.Nodes.Add(NewTreeNode(child));
				}
			}
			OptionPage page = node as OptionPage;
			if (page != null)
			{
				_pages.Add(page);
				page.Control.DirtyChanged += PageDirtyChanged;
				IOptionControl2 defaultButtonPage = page.Control as IOptionControl2;
				if (defaultButtonPage != null)
				{
					defaultButtonPage.DefaultButtonChanged += PageDefaultButtonChanged;
				}
			}
			return treeNode;
		}

		/// <summary>
		/// Searches depth first, checking a node before its children. The GUID is compared ignoring
		/// case, the name token exactly; a null or empty search returns null at once.
		/// </summary>
		private static TreeNode FindTreeNode(TreeNodeCollection nodes, string nameOrGuid)
		{
			if (string.IsNullOrEmpty(nameOrGuid))
			{
				return null;
			}
			foreach (TreeNode treeNode in nodes)
			{
				OptionNode node = (OptionNode)treeNode.Tag;
				if (string.Equals(node.Guid, nameOrGuid, StringComparison.OrdinalIgnoreCase) || node.NameToken == nameOrGuid)
				{
					return treeNode;
				}
				TreeNode found = FindTreeNode(treeNode.Nodes, nameOrGuid);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first page in the same depth-first order, passing over folders, or null if
		/// the tree holds no page.
		/// </summary>
		private static TreeNode FindFirstPage(TreeNodeCollection nodes)
		{
			foreach (TreeNode treeNode in nodes)
			{
				if (treeNode.Tag is OptionPage)
				{
					return treeNode;
				}
				TreeNode found = FindFirstPage(treeNode.Nodes);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static void UpdateTreeTexts(TreeNodeCollection nodes)
		{
			foreach (TreeNode treeNode in nodes)
			{
				// Re-reads Text from each node's OptionNode, so a change of UI culture reaches the
				// tree.
				treeNode.Text = ((OptionNode)treeNode.Tag).Text;
				UpdateTreeTexts(treeNode.Nodes);
			}
		}

		private OptionPage SelectedPage
		{
			get { return _tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as OptionPage; }
		}

		private void TreeAfterSelect(object sender, TreeViewEventArgs args)
		{
			ShowSelectedNode();
		}

		private void ShowSelectedNode()
		{
			// Guards the call through ReInitializeComponent, which runs ShowSelectedNode as part
			// of updating the texts.
			if (_tree == null)
			{
				return;
			}
			OptionNode node = _tree.SelectedNode == null ? null : (OptionNode)_tree.SelectedNode.Tag;
			_titleLabel.Text = node == null ? string.Empty : node.Text;
			_descriptionLabel.Text = node == null ? string.Empty : node.Description;

			// Only the selected page's control stays in the host. That control is still held by
			// its OptionPage and is added back, docked to fill, when the page is selected again.
			_pageHost.Controls.Clear();
			OptionPage page = SelectedPage;
			Control control = page == null ? null : page.Control as Control;
			if (control != null)
			{
				control.Dock = DockStyle.Fill;
				_pageHost.Controls.Add(control);
			}
			// A folder node shows its title and description but no page, and Defaults and Help
			// stay disabled.
			_defaultsButton.Enabled = page != null;
			_helpButton.Enabled = page != null;
			// Each newly shown page decides the accept button again, so an earlier page's default
			// button doesn't carry over.
			PageDefaultButtonChanged(this, EventArgs.Empty);
		}

		private void PageDefaultButtonChanged(object sender, EventArgs args)
		{
			OptionPage page = SelectedPage;
			IOptionControl2 defaultButtonPage = page == null ? null : page.Control as IOptionControl2;
			// Enter goes to the page's DefaultButton when it supplies one, otherwise to OK.
			AcceptButton = defaultButtonPage != null && defaultButtonPage.DefaultButton != null ? defaultButtonPage.DefaultButton : _okButton;
		}

		private void PageDirtyChanged(object sender, EventArgs args)
		{
			// Checks every page rather than the sender alone, so Apply stays enabled while any
			// page still has unsaved changes.
			_applyButton.Enabled = _pages.Exists(page => page.Control.IsDirty);
		}

		private void SaveChangedPages()
		{
			foreach (OptionPage page in _pages)
			{
				if (page.Control.IsDirty)
				{
					page.Control.Save();
				}
			}
			// The dirty state belongs to the page controls and Save is expected to clear it; the
			// button is disabled here either way.
			_applyButton.Enabled = false;
		}

		private void OkButtonClick(object sender, EventArgs args)
		{
			SaveChangedPages();
			// The DialogResult is set after saving, so the dialog closes only once every dirty
			// page has been saved.
			DialogResult = DialogResult.OK;
		}

		private void ApplyButtonClick(object sender, EventArgs args)
		{
			SaveChangedPages();
		}

		private void DefaultsButtonClick(object sender, EventArgs args)
		{
			if (SelectedPage != null)
			{
				// Resets only the page currently shown; other pages keep their values.
				SelectedPage.Control.ResetToDefaults();
			}
		}

		private void HelpButtonClick(object sender, EventArgs args)
		{
			if (SelectedPage != null)
			{
				SelectedPage.Control.Help();
			}
		}
	}
}
