using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.DDPMenuEditor
{
    /// <summary>
    /// Main control of the menu editor, hosted in its document window: the applications view and
    /// the global actions view on the left (one shown at a time, see SwitchViews), the buttons in
    /// the middle and the menu view on the right. Each new instance hands its views and buttons to
    /// the UI manager, which handles them.
    /// </summary>
    public class DDPMenuEditorControl : UserControl
    {
        private readonly DDPMenuEditorTreeView applicationsTreeView = new DDPMenuEditorTreeView();
        private readonly DDPMenuEditorTreeView actionsTreeView = new DDPMenuEditorTreeView();
        private readonly DDPMenuEditorTreeView menuTreeView = new DDPMenuEditorTreeView();
        private readonly Panel buttonPanel = new Panel();
        private readonly Splitter splitter = new Splitter();

        public DDPMenuEditorControl()
        {
            this.applicationsTreeView.Name = "applicationsTreeView";
            this.actionsTreeView.Name = "actionsTreeView";
            this.menuTreeView.Name = "menuTreeView";

            // Root nodes of the applications view: applications, frame slots, deleted items.
            this.applicationsTreeView.Nodes.Add(CreateRootNode("Applications"));
            this.applicationsTreeView.Nodes.Add(CreateRootNode("FrameSlots"));
            this.applicationsTreeView.Nodes.Add(CreateRootNode("DeletedItems"));
            this.actionsTreeView.Nodes.Add(CreateRootNode("GlobalActions"));
            this.menuTreeView.Nodes.Add(CreateRootNode("Menubar"));

            Panel leftPanel = new Panel();
            leftPanel.Dock = DockStyle.Left;
            leftPanel.Width = 300;
            this.applicationsTreeView.Dock = DockStyle.Fill;
            this.actionsTreeView.Dock = DockStyle.Fill;
            leftPanel.Controls.Add(this.actionsTreeView);
            leftPanel.Controls.Add(this.applicationsTreeView);

            this.splitter.Dock = DockStyle.Left;
            this.buttonPanel.Dock = DockStyle.Left;
            this.buttonPanel.Width = 90;
            this.menuTreeView.Dock = DockStyle.Fill;

            DDPMenuEditorUIManager uiManager = DDPMenuEditorUIManager.GetInstance();
            uiManager.OnButton = AddButton("onButton", "On");
            uiManager.OffButton = AddButton("offButton", "Off");
            uiManager.AddButton = AddButton("addButton", "Add");
            uiManager.RemoveButton = AddButton("removeButton", "Remove");
            uiManager.MoveUpButton = AddButton("moveUpButton", "MoveUp");
            uiManager.MoveDownButton = AddButton("moveDownButton", "MoveDown");
            uiManager.ApplicationsTreeView = this.applicationsTreeView;
            uiManager.ActionsTreeView = this.actionsTreeView;
            uiManager.MenuTreeView = this.menuTreeView;

            this.Controls.Add(this.menuTreeView);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.splitter);
            this.Controls.Add(leftPanel);
        }

        /// <summary>
        /// A root node, disabled until a project is created or loaded; its text is the localized
        /// text of the key.
        /// </summary>
        private static DDPMenuEditorTreeNode CreateRootNode(string key)
        {
            DDPMenuEditorTreeNode node = new DDPMenuEditorTreeNode(key);
            node.SelfLocalizing = true;
            node.Enabled = false;
            return node;
        }

        private Button AddButton(string name, string key)
        {
            OwnerDrawButton button = new OwnerDrawButton();
            button.Name = name;
            button.Text = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString(key).Text;
            button.Bounds = new Rectangle(5, 10 + this.buttonPanel.Controls.Count * 35, 80, 28);
            this.buttonPanel.Controls.Add(button);
            return button;
        }
    }
}
