// Stand-in for the DevComponents DotNetBar library (not served): the item kinds the DDP parts use
// (popup, button, text box, combo box and customize items), written from their callers. Each is
// shown through a WinForms ToolStripItem; popups open as real drop-downs.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>An item that can open a popup: a menu of its sub items or a container control.</summary>
	public class PopupItem : BaseItem
	{
		private MenuPanel _contextPopup;
		private PopupContainerControl _popupContainerControl;
		private ToolStripControlHost _popupContainerHost;

		public event EventHandler PopupContainerLoad;
		public event EventHandler PopupContainerUnload;

		public PopupItem()
		{
		}

		public PopupItem(string name)
			: base(name)
		{
		}

		public PopupItem(string name, string text)
			: base(name, text)
		{
		}

		/// <summary>What the item opens; a change builds the item's view anew where it is shown.</summary>
		public ePopupType PopupType
		{
			get { return _popupType; }
			set
			{
				if (_popupType == value)
				{
					return;
				}
				_popupType = value;
				if (View != null && Parent != null)
				{
					Parent.RefreshChildViews();
				}
			}
		}

		private ePopupType _popupType;

		public ePersonalizedMenus PersonalizedMenus { get; set; }

		/// <summary>The control a container popup shows; filled by PopupContainerLoad handlers.</summary>
		public PopupContainerControl PopupContainerControl
		{
			get { return _popupContainerControl; }
		}

		internal override Control OpenPopup
		{
			get
			{
				if (_contextPopup != null)
				{
					return _contextPopup;
				}
				ToolStripDropDownItem dropDownItem = View as ToolStripDropDownItem;
				return dropDownItem != null && dropDownItem.HasDropDownItems ? dropDownItem.DropDown : null;
			}
		}

		/// <summary>Shows the sub items as a context menu at the given screen point.</summary>
		public void PopupMenu(Point position)
		{
			ClosePopup();
			OnBeforeExpandChange();
			_contextPopup = new MenuPanel();
			BuildChildViews(_contextPopup.Items);
			_contextPopup.Closed += HandleContextPopupClosed;
			SetExpandedFromView(true);
			_contextPopup.Show(position);
		}

		public void PopupMenu(int x, int y)
		{
			PopupMenu(new Point(x, y));
		}

		/// <summary>Closes the popup that is open.</summary>
		public void ClosePopup()
		{
			if (_contextPopup != null)
			{
				_contextPopup.Close();
			}
			ToolStripDropDownItem dropDownItem = View as ToolStripDropDownItem;
			if (dropDownItem != null && dropDownItem.DropDown.Visible)
			{
				dropDownItem.HideDropDown();
			}
		}

		internal override void ApplyExpanded(bool expanded)
		{
			if (!expanded)
			{
				ClosePopup();
				return;
			}
			ToolStripDropDownItem dropDownItem = View as ToolStripDropDownItem;
			if (dropDownItem != null && !dropDownItem.DropDown.Visible && dropDownItem.Owner != null && dropDownItem.Owner.Visible)
			{
				_ignoreOpening = true;
				try
				{
					PrepareDropDown(dropDownItem);
					dropDownItem.ShowDropDown();
				}
				finally
				{
					_ignoreOpening = false;
				}
			}
		}

		private bool _ignoreOpening;

		internal override ToolStripItem CreateView(bool inMenu)
		{
			if (inMenu)
			{
				return new ToolStripMenuItem();
			}
			if (SubItems.Count > 0 || PopupType == ePopupType.Container)
			{
				return new ToolStripDropDownButton();
			}
			return new ToolStripButton();
		}

		internal override void ViewCreated(ToolStripItem view)
		{
			base.ViewCreated(view);
			ToolStripDropDownItem dropDownItem = view as ToolStripDropDownItem;
			if (dropDownItem == null)
			{
				return;
			}
			if (PopupType == ePopupType.Container)
			{
				dropDownItem.DropDown = new PopupContainer();
			}
			else
			{
				dropDownItem.DropDown = new MenuPanel();
			}
			FillDropDown(dropDownItem);
			dropDownItem.DropDownOpening += HandleDropDownOpening;
			dropDownItem.DropDownClosed += HandleDropDownClosed;
		}

		internal override void DetachView()
		{
			ToolStripDropDownItem dropDownItem = View as ToolStripDropDownItem;
			if (dropDownItem != null)
			{
				dropDownItem.DropDownOpening -= HandleDropDownOpening;
				dropDownItem.DropDownClosed -= HandleDropDownClosed;
				foreach (BaseItem child in SubItems)
				{
					child.DetachView();
				}
				ReleasePopupContainerHost();
			}
			base.DetachView();
		}

		internal override void RefreshChildViews()
		{
			base.RefreshChildViews();
			// A button that got its first sub items must become a drop-down: its bar builds it anew.
			Bar bar = ContainerControl as Bar;
			if (bar != null && View != null && !(View is ToolStripDropDownItem) && SubItems.Count > 0)
			{
				bar.InvalidateItems();
			}
			ToolStripDropDownItem dropDownItem = View as ToolStripDropDownItem;
			if (dropDownItem != null)
			{
				FillDropDown(dropDownItem);
			}
			if (_contextPopup != null)
			{
				foreach (BaseItem child in SubItems)
				{
					child.DetachView();
				}
				_contextPopup.Items.Clear();
				BuildChildViews(_contextPopup.Items);
			}
		}

		/// <summary>
		/// Fills the drop-down with the sub item views; a container popup holds the container
		/// control instead (an empty one until it is opened).
		/// </summary>
		private void FillDropDown(ToolStripDropDownItem dropDownItem)
		{
			foreach (BaseItem child in SubItems)
			{
				child.DetachView();
			}
			dropDownItem.DropDownItems.Clear();
			if (PopupType == ePopupType.Container)
			{
				if (_popupContainerControl == null)
				{
					_popupContainerControl = new PopupContainerControl();
				}
				ReleasePopupContainerHost();
				_popupContainerHost = new ToolStripControlHost(_popupContainerControl);
				_popupContainerHost.AutoSize = true;
				dropDownItem.DropDownItems.Add(_popupContainerHost);
			}
			else
			{
				BuildChildViews(dropDownItem.DropDownItems);
			}
		}

		private void ReleasePopupContainerHost()
		{
			if (_popupContainerHost != null)
			{
				if (_popupContainerHost.Owner != null)
				{
					_popupContainerHost.Owner.Items.Remove(_popupContainerHost);
				}
				_popupContainerHost = null;
			}
		}

		private void PrepareDropDown(ToolStripDropDownItem dropDownItem)
		{
			FillDropDown(dropDownItem);
			if (PopupType == ePopupType.Container && PopupContainerLoad != null)
			{
				PopupContainerLoad(this, EventArgs.Empty);
				_popupContainerHost.Size = _popupContainerControl.Size;
			}
		}

		private void HandleDropDownOpening(object sender, EventArgs e)
		{
			if (_ignoreOpening)
			{
				return;
			}
			// The sub items are filled by OnBeforeExpandChange before the menu is built from them.
			SetExpandedFromView(true);
			PrepareDropDown((ToolStripDropDownItem)sender);
		}

		private void HandleDropDownClosed(object sender, EventArgs e)
		{
			SetExpandedFromView(false);
			if (PopupType == ePopupType.Container)
			{
				if (PopupContainerUnload != null)
				{
					PopupContainerUnload(this, EventArgs.Empty);
				}
				_popupContainerControl.Controls.Clear();
			}
		}

		private void HandleContextPopupClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			MenuPanel popup = (MenuPanel)sender;
			popup.Closed -= HandleContextPopupClosed;
			// The menu closes before the chosen entry raises its Click, so its views are released after that.
			popup.BeginInvoke((MethodInvoker)delegate { ReleaseContextPopup(popup); });
		}

		private void ReleaseContextPopup(MenuPanel popup)
		{
			if (popup == _contextPopup)
			{
				foreach (BaseItem child in SubItems)
				{
					child.DetachView();
				}
				_contextPopup = null;
				SetExpandedFromView(false);
			}
			popup.Dispose();
		}
	}

	/// <summary>A button or menu entry, with an image, a checked state and sub items.</summary>
	public class ButtonItem : PopupItem
	{
		private eButtonStyle _buttonStyle;
		private Image _image;
		private Image _disabledImage;
		private Icon _icon;
		private bool _checked;

		public ButtonItem()
		{
		}

		public ButtonItem(string name)
			: base(name)
		{
		}

		public ButtonItem(string name, string text)
			: base(name, text)
		{
		}

		public virtual eButtonStyle ButtonStyle
		{
			get { return _buttonStyle; }
			set
			{
				_buttonStyle = value;
				Refresh();
			}
		}

		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
				Refresh();
			}
		}

		public Image DisabledImage
		{
			get { return _disabledImage; }
			set
			{
				_disabledImage = value;
				Refresh();
			}
		}

		public Icon Icon
		{
			get { return _icon; }
			set
			{
				_icon = value;
				Refresh();
			}
		}

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
				{
					return;
				}
				_checked = value;
				OnCheckedChanged();
				Refresh();
			}
		}

		protected virtual void OnCheckedChanged()
		{
		}

		protected override void CopyToItem(BaseItem copy)
		{
			base.CopyToItem(copy);
			ButtonItem button = copy as ButtonItem;
			if (button != null)
			{
				button.ButtonStyle = ButtonStyle;
				button.Image = Image;
				button.DisabledImage = DisabledImage;
				button.Icon = Icon;
				button.Checked = Checked;
				button.PopupType = PopupType;
			}
		}

		internal override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			Image image = _image;
			if (image == null && _icon != null)
			{
				image = _icon.ToBitmap();
			}
			if (!Enabled && _disabledImage != null)
			{
				image = _disabledImage;
			}
			view.Image = image;
			bool onMenu = view is ToolStripMenuItem;
			if (onMenu)
			{
				view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			}
			else if (_buttonStyle == eButtonStyle.TextOnlyAlways || image == null)
			{
				view.DisplayStyle = ToolStripItemDisplayStyle.Text;
			}
			else if (_buttonStyle == eButtonStyle.ImageAndText)
			{
				view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			}
			else
			{
				view.DisplayStyle = ToolStripItemDisplayStyle.Image;
			}
			ToolStripMenuItem menuItem = view as ToolStripMenuItem;
			if (menuItem != null)
			{
				menuItem.Checked = _checked;
			}
			ToolStripButton button = view as ToolStripButton;
			if (button != null)
			{
				button.Checked = _checked;
			}
		}
	}

	/// <summary>An item that shows a text box.</summary>
	public class TextBoxItem : BaseItem
	{
		private readonly TextBox _textBox = new TextBox();
		private int _textBoxWidth = 64;

		public TextBoxItem()
		{
			_textBox.LostFocus += HandleTextBoxLostFocus;
			_textBox.Click += HandleTextBoxClick;
			_textBox.Width = _textBoxWidth;
		}

		public TextBoxItem(string name)
			: base(name)
		{
			_textBox.LostFocus += HandleTextBoxLostFocus;
			_textBox.Click += HandleTextBoxClick;
			_textBox.Width = _textBoxWidth;
		}

		/// <summary>The text box the item shows.</summary>
		public TextBox TextBox
		{
			get { return _textBox; }
		}

		public int TextBoxWidth
		{
			get { return _textBoxWidth; }
			set
			{
				_textBoxWidth = value;
				_textBox.Width = value;
				Refresh();
			}
		}

		protected virtual void OnLostFocus()
		{
		}

		internal override ToolStripItem CreateView(bool inMenu)
		{
			if (_textBox.Parent != null)
			{
				_textBox.Parent.Controls.Remove(_textBox);
			}
			return new ToolStripControlHost(_textBox);
		}

		internal override void UpdateView(ToolStripItem view)
		{
			view.Available = Visible;
			view.Enabled = Enabled;
			view.Width = _textBoxWidth;
		}

		private void HandleTextBoxLostFocus(object sender, EventArgs e)
		{
			OnLostFocus();
		}

		private void HandleTextBoxClick(object sender, EventArgs e)
		{
			RaiseClick();
		}
	}

	/// <summary>An item that shows a combo box, with its caption beside it when asked.</summary>
	public class ComboBoxItem : BaseItem
	{
		private readonly ComboBox _comboBox = new ComboBox();
		private int _comboWidth = 64;

		public ComboBoxItem()
		{
			_comboBox.Width = _comboWidth;
		}

		public ComboBoxItem(string name)
			: base(name)
		{
			_comboBox.Width = _comboWidth;
		}

		/// <summary>The combo box the item shows.</summary>
		public ComboBox ComboBoxEx
		{
			get { return _comboBox; }
		}

		public int ComboWidth
		{
			get { return _comboWidth; }
			set
			{
				_comboWidth = value;
				_comboBox.Width = value;
				Refresh();
			}
		}

		public ComboBoxStyle DropDownStyle
		{
			get { return _comboBox.DropDownStyle; }
			set { _comboBox.DropDownStyle = value; }
		}

		public int SelectedIndex
		{
			get { return _comboBox.SelectedIndex; }
			set { _comboBox.SelectedIndex = value; }
		}

		/// <summary>Shows the item's text beside the combo box on bars too.</summary>
		public bool AlwaysShowCaption { get; set; }

		internal override ToolStripItem CreateView(bool inMenu)
		{
			if (_comboBox.Parent != null)
			{
				_comboBox.Parent.Controls.Remove(_comboBox);
			}
			return new ToolStripControlHost(_comboBox);
		}

		internal override void UpdateView(ToolStripItem view)
		{
			view.Available = Visible;
			view.Enabled = Enabled;
			view.Width = _comboWidth;
			view.ToolTipText = AlwaysShowCaption ? Text : null;
		}
	}

	/// <summary>
	/// The item at the end of a toolbar that opens the customize dialog of the bar's manager.
	/// </summary>
	public class CustomizeItem : PopupItem
	{
		private readonly ButtonItem _customizeEntry = new ButtonItem("$customize$");

		public CustomizeItem()
		{
			CanCustomize = false;
			_customizeEntry.Click += HandleCustomizeClick;
			SubItems.Add(_customizeEntry);
			ReloadResources();
		}

		/// <summary>Reads the item's texts again, after the UI culture changed.</summary>
		public void ReloadResources()
		{
			Tooltip = BarFunctionsAccessor.GetString("CustomizeTooltip");
			_customizeEntry.Text = BarFunctionsAccessor.GetString("CustomizeEntry");
		}

		internal override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			view.Text = "\u00BB";
			view.Alignment = ToolStripItemAlignment.Right;
			DotNetBarManager manager = FindManager();
			Bar bar = ContainerControl as Bar;
			view.Available = Visible && (manager == null || manager.AllowUserBarCustomize) && (bar == null || bar.CanCustomize);
		}

		private void HandleCustomizeClick(object sender, EventArgs e)
		{
			DotNetBarManager manager = FindManager();
			if (manager != null)
			{
				manager.Customize();
			}
		}
	}

	/// <summary>The drop-down that shows a menu of items.</summary>
	public class MenuPanel : ToolStripDropDownMenu
	{
		/// <summary>Lays the menu out again after its items changed.</summary>
		public void RecalcSize()
		{
			PerformLayout();
		}
	}

	/// <summary>The drop-down window of a container popup.</summary>
	public class PopupContainer : ToolStripDropDown
	{
	}

	/// <summary>The control a container popup shows; its content comes from PopupContainerLoad.</summary>
	public class PopupContainerControl : Panel
	{
	}
}
