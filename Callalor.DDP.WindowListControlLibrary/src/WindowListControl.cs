using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using Callalor.DDP.DesktopServices;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary>
	/// New public WindowListControl event argument object class
	/// </summary>
	public class ActiveItemChangedEventArgs : System.EventArgs
	{
        #region private member data
        private readonly int previousActiveItem;
		private readonly int activeItem;
		#endregion
		#region Constructors
		///<summary>
		/// Constructor: ActiveItemChangedEventArgs
		/// </summary>
		/// <param name="previousActiveItem">Item index to previously active item</param>
		/// <param name="activeItem">Item index to currently active item</param>
		public ActiveItemChangedEventArgs (int previousActiveItem, int activeItem)
		{
			this.previousActiveItem = previousActiveItem;
			this.activeItem = activeItem;
		}
		#endregion
		#region Public methods and properties
		/// <summary>
		/// Gets the index to the previously active item
		/// </summary>
		public int PreviousActiveItem
		{
			get {return this.previousActiveItem;}
		}

		/// <summary>
		/// Gets the index to the currently active item
		/// </summary>
		public int ActiveItem
		{
			get {return this.activeItem;}
		}
		#endregion
	}

	/// <summary>
	/// Control that lists management windows as a row of buttons
	/// </summary>
	public class WindowListControl : System.Windows.Forms.UserControl
	{
		#region Construction and Disposal
		
		#region Constructor
		public WindowListControl() 
		{
			this.rm = new ResourceManager("Callalor.DDP.WindowListControlLibrary.strings",
				System.Reflection.Assembly.GetExecutingAssembly());
			this.itemsList = new ArrayList();
			this.integrator = new DesktopIntegrator (this);
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
		}
		#endregion Constructor

		#region Dispose
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (this.integrator != null)
				{
					this.integrator.Dispose();
					this.integrator = null;
				}
				if (this.itemsList != null)
				{
					// Remove any event handler
					foreach (object o in this.itemsList)
					{
						ItemWrapper item = o as ItemWrapper;
						if (item != null)
						{
							// Handlers are detached before the list is cleared, so that items
							// which outlive the control do not call back into it after disposal.
							item.ItemProperty.ContentChangedEvent -= new WindowItemProperty.ContentChangedEventHandler(ContentChangedHandler);
							item.ButtonProperty.Click -= new EventHandler (OnClickButton);
						}
					}

					this.itemsList.RemoveRange (0, this.itemsList.Count);
					this.itemsList = null;
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion Dispose

		#endregion Construction and Disposal

		#region public Control methods and properties
		/// <summary>
		/// Gets or sets the maximum number of management interfaces that may be
		/// listed by this control.
		/// </summary>
		public int MaxWindowList
		{
			get
			{
				return this.maxWindowList;
			}
			set
			{
				// The lower bound of 1 means the overflow check and the window count always have
				// at least one slot. Changing the limit refreshes only the message text; the
				// layout is not redone until the next positioning pass.
				if (value < 1)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(
						"MaxWindowList", value, "must be >= 1"); 
					throw e;
				}
				this.maxWindowList = value;
				// The limit change itself does not reposition the controls. The next resize, add
				// or removal applies it.
				this.ReinitializeComponent();
			}
		}

		/// <summary>
		/// Gets the number of items currently displayed by this control.
		/// </summary>
		public int Count
		{
			get
			{
				return this.itemsList.Count;
			}
		}

		/// <summary>
		/// Gets or sets the index of the managment interface currently active.
		/// </summary>
		/// <remarks>A value -1 indicates that no management interface is currently
		/// active.</remarks>
		public int ActiveItem
		{
			get { return this.activeItem; }
			set
			{
				this.MakeItemActive (value, false);
			}
		}

		/// <summary>
		/// Gets or sets the percentage of window list panel that should be used
		/// by items.
		/// </summary>
		/// <remarks>This percentage determines how much space is left blank 
		/// between the items</remarks>
		public int ItemsWidthPercentage
		{
			get
			{
				return this.itemsWidthPercentage;
			}
			set
			{
				// Valid values run from 20 to 100 inclusive.
				if (value < 20 || value > 100)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(
						"ItemsWidthPercentage", value,
						"value less than 20 -or- value greater than 90");
					
					throw (e);
				}
				this.itemsWidthPercentage = value;
				this.PositionControls();
				}
		}

		/// <summary>
		/// Gets or sets the percentage of window list panel height that should be
		/// used by items.
		/// </summary>
		/// <remarks>This percentage determines how much space is left blank 
		/// between the items</remarks>
		public int ItemHeightPercentage
		{
			get
			{
				return this.itemHeightPercentage;
			}
			set
			{
				if (value < 20 || value > 100)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(
						"itemHeightPercentage", value,
						"value less than 20 -or- value greater than 100");
					
					throw (e);
				}
				this.itemHeightPercentage = value;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets or sets the active item's background color.
		/// </summary>
		public Color ActiveColor
		{
			get { return this.activeColor; }
			// Changing a colour does not repaint existing buttons. RefreshItems or an activation
			// applies it.
			set { this.activeColor = value; }
		}

		/// <summary>
		/// Gets or sets the inactive items' background color.
		/// </summary>
		public Color InactiveColor
		{
			get { return this.inactiveColor; }
			set { this.inactiveColor = value; }
		}

		public enum EllipseStyle {EllipseEnd, EllipseMiddle};

		/// <summary>
		/// Gets or sets the style in which a management window title should be 
		/// displayed when its text indicates an ellipse because of lack of space.
		/// </summary>
		public EllipseStyle DisplayStyle
		{
			get { return this.displayStyle; }
			set
			{
				this.displayStyle = value;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets or sets the margin on top of the management button.
		/// </summary>
		public int TopMargin
		{
			get { return this.topMargin; }
			set
			{
				if (value < 0)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException (
						"topMargin", value, "value less than 0");
					throw e;
				}
				this.topMargin = value;
				// Setting any absolute margin switches the layout to absolute mode for good, since
				// nothing in this control sets it back to false.
				this.absolutePositioning = true;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets or sets the margin on bottom of the management button.
		/// </summary>
		public int BottomMargin
		{
			get { return this.bottomMargin; }
			set
			{
				if (value < 0)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException (
						"bottomMargin", value, "value less than 0");
					throw e;
				}
				this.bottomMargin = value;
				this.absolutePositioning = true;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets or sets the margin left of the first item.
		/// </summary>
		public int LeftMargin
		{
			get {return this.leftMargin;}
			set
			{
				if (value < 0)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException (
						"leftMargin", value, "value less than 0");
					throw e;
				}
				this.leftMargin = value;
				this.absolutePositioning = true;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets or sets the margin right of the last item.
		/// </summary>
		public int RightMargin
		{
			get { return this.rightMargin; }
			set
			{
				if (value < 0)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException (
						"rightMargin", value, "value less than 0");
					throw e;
				}
				this.rightMargin = value;
				this.absolutePositioning = true;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets or sets the space between items.
		/// </summary>
		public int ItemDistance
		{
			get { return this.itemDistance; }
			set
			{
				if (value < 0)
				{
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException (
						"itemDistance", value, "value less than 0");
					throw e;
				}
				this.itemDistance = value;
				this.absolutePositioning = true;
				this.PositionControls();
			}
		}

		/// <summary>
		/// Gets a reference to the item at the specified index.
		/// </summary>
		/// <param name="index">index to item</param>
		/// <returns>WindowItemProperty object</returns>
		public WindowItemProperty this[int index]
		{
			get
			{
				ItemWrapper wrapper = (ItemWrapper) this.itemsList[index];
				return wrapper.ItemProperty;
			}
		}

		/// <summary>
		/// Adds a navigation item to this navigation group, which consists of a
		/// visual button, styled with the control's Font property.
		/// </summary>
		/// <param name="text">Window title for item</param>
		/// <returns>index to newly added item</returns>
		public int AddItem (string text)
		{
			WindowItemProperty item = new WindowItemProperty (text, this.Font);
			return this.AddItem (item);
		}

		/// <summary>
		/// Adds a navigation item to this navigation group, which consists of a
		/// visual button, styled with the given font.
		/// </summary>
		/// <param name="text">Window title for item</param>
		/// <param name="displayFont">Font to display item</param>
		/// <returns>index to newly added item</returns>
		public int AddItem (string text, Font displayFont)
		{
			WindowItemProperty item = new WindowItemProperty (text, displayFont);
			return this.AddItem (item);
		}

		/// <summary>
		/// Removes an item previously added to this navigation group.
		/// </summary>
		/// <remarks>Throws ArgumentOutOfrangeException if index not valid</remarks>
		/// <param name="index">index to item that Remove</param>
		public void RemoveItem (int index)
		{
			ItemWrapper wrapper = this.itemsList[index] as ItemWrapper;
			if (wrapper == null )
			{
				ArgumentOutOfRangeException e = new ArgumentOutOfRangeException (
					"index", index, "not a valid index");
				throw e;
			}

			// Remove event handler and client
			wrapper.ItemProperty.ContentChangedEvent -= new WindowItemProperty.ContentChangedEventHandler(ContentChangedHandler);
			wrapper.ButtonProperty.Click -= new EventHandler (OnClickButton);
			this.Controls.Remove (wrapper.ButtonProperty);
			// The wrapper is unhooked from both events and from Controls before it leaves the
			// list, so the control holds no further references to it.
			this.itemsList.RemoveAt (index);

			this.PositionControls();
			// The active item is cleared when it was the one removed. Removing an item before
			// it shifts activeItem down so it still refers to the same item.
			if (index == this.activeItem)
				this.MakeItemActive (-1, false);
			else if (index < this.activeItem)
				this.activeItem--;
		}

		/// <summary>
		/// Refresh all items' colors
		/// </summary>
		public void RefreshItems ()
		{
			// Set colors for all items.
			foreach (object o in this.itemsList)
			{
				ItemWrapper wrapper = o as ItemWrapper;

				if (wrapper != null)
				{
					WindowListCtrlButton button = wrapper.ButtonProperty;
					button.BackColor = this.inactiveColor;
				}
			}

			// Set color for Active Item
			if (this.activeItem >= 0)
			{
				// The cast assumes activeItem is still inside the list. RemoveItem keeps it in range
				// by shifting or resetting it, RemoveAll by resetting it to -1.
				ItemWrapper wrapper = this.itemsList[this.activeItem] as ItemWrapper;
				if (wrapper != null)
					wrapper.ButtonProperty.BackColor = this.activeColor;
			}
		}
			
		/// <summary>
		/// Removes all the items previously added to this navigation group.
		/// </summary>
		public void RemoveAll ()
		{
			foreach (object o in this.itemsList)
			{
				ItemWrapper wrapper = o as ItemWrapper;

				if (wrapper != null)
				{
					// Remove event handler and client
					wrapper.ItemProperty.ContentChangedEvent -= new WindowItemProperty.ContentChangedEventHandler(ContentChangedHandler);
					wrapper.ButtonProperty.Click -= new EventHandler (OnClickButton);
					this.Controls.Remove (wrapper.ButtonProperty);
				}
			}
			this.itemsList.RemoveRange (0, this.itemsList.Count);
			this.PositionControls();
			this.MakeItemActive (-1, false);
		}

		/// <summary>
		/// Re-initializes the UserControl upon a change in UI Culture.
		/// </summary>
		public void UICultureChanged ()
		{
			this.ReinitializeComponent();
		}

		/// <summary>
		/// Suspends the positioning of controls until ResumePositioning
		/// is called.
		/// </summary>
		public void SuspendPositioning ()
		{
			this.suspendPositioning = true;
			// Calls must be paired with ResumePositioning. Until it is called, every
			// PositionControls call does nothing.
			this.SuspendLayout();
		}

		/// <summary>
		/// Resumes the positioning of controls.
		/// </summary>
		/// <remarks>This method needs to be called after PositionControls has
		/// been suspended, otherwise other controls may not resume positioning
		/// either.</remarks>
		public void ResumePositioning ()
		{
			this.suspendPositioning = false;
			this.PositionControls();
			this.ResumeLayout();
		}
		#endregion

		#region Event handler
		public delegate void ActiveItemChangedHandler(object sender, ActiveItemChangedEventArgs eArgs);
		public event ActiveItemChangedHandler ActiveItemChangedEvent;
		#endregion Event handler

		#region private Control methods and properties
		private void MakeItemActive (int index, bool fireEvent)
		{
			ItemWrapper wrapper = null;
			if (index >= 0)
			{
				// An index past the end throws from ArrayList before any colours change. Any
				// negative value means that no item is active.
				wrapper = this.itemsList[index] as ItemWrapper;
			}

			// Remove color from all items.
			foreach (object o in this.itemsList)
			{
				ItemWrapper item = o as ItemWrapper;
				if (item != null)
				{
					WindowListCtrlButton button = item.ButtonProperty;
					button.BackColor = this.inactiveColor;
				}
			}

			// Set color for Active Item
			if (wrapper != null)
				wrapper.ButtonProperty.BackColor = this.activeColor;

			// notify listener if one is registered
			ActiveItemChangedEventArgs args = new ActiveItemChangedEventArgs
				(this.activeItem, index);
			// The event args take the old index before activeItem is overwritten. The event fires
			// only when fireEvent is set, which happens on a user click; setting ActiveItem from
			// code is silent.
			this.activeItem = index;
			if (this.ActiveItemChangedEvent != null)
			{
				if (fireEvent)
					this.ActiveItemChangedEvent (this, args);
			}
		}

		private bool ShowExceededMessage ()
		{
			// While positioning is suspended, this only reports the overflow state and leaves the
			// label and the buttons as they are.
			if(this.suspendPositioning)
			{
				return (this.itemsList.Count > this.maxWindowList);
			}

			// Once Count goes over maxWindowList, every button is hidden and one full-size label
			// takes their place. The label is created lazily and then reused.
			if (this.itemsList.Count > this.maxWindowList)
			{
				if (this.exceededMessageLabel == null)
				{
					this.exceededMessageLabel = new Label();
					this.exceededMessageLabel.TextAlign =
						System.Drawing.ContentAlignment.MiddleCenter;
					this.exceededMessageLabel.Font = this.Font;
					this.Controls.Add (this.exceededMessageLabel);
				}

				// Hide all buttons of items
				foreach (object o in this.itemsList)
				{
					ItemWrapper item = o as ItemWrapper;
					if (item != null)
					{
						WindowListCtrlButton button = item.ButtonProperty;
						button.Visible = false;
					}
				}
				// Add and show warning message label
				this.exceededMessageLabel.Text =
					String.Format (this.rm.GetString ("MaxWindowListExceeded"),
					this.itemsList.Count);
				this.exceededMessageLabel.Left = 0;
				this.exceededMessageLabel.Top = 0;
				this.exceededMessageLabel.Width = this.ClientRectangle.Width;
				this.exceededMessageLabel.Height = this.ClientRectangle.Height;
				this.exceededMessageLabel.Visible = true;
				return true;
			}
			// Below the limit the label is only hidden, never removed. The buttons become visible
			// again through the positioning methods.
			if (this.exceededMessageLabel != null)
				this.exceededMessageLabel.Visible = false;
			return false;
		}

		/// <summary>
		/// Tells the control to reposition the contained content
		/// </summary>
		private void PositionControls ()
		{
			// Each layout change is skipped while suspended. ResumePositioning runs a single pass
			// once the batch is done.
			if (this.suspendPositioning)
				return;

			// Returning on an empty list also keeps the positioning methods from dividing by zero
			// windows.
			if (this.itemsList.Count == 0)
			{
				if (this.exceededMessageLabel != null)
					this.exceededMessageLabel.Visible = false;
				return;
			}

			if (ShowExceededMessage())
				return;

			// absolutePositioning starts true, and setting any margin or ItemDistance forces it
			// back to true. The percentage properties affect layout only when it is false.
			if (absolutePositioning)
				this.PositionControlsAbsolutely();
			else
				this.PositionControlsRelatively();
		}

		/// <summary>
		/// Places the controls at the control's top, left, right, bottom and
		/// item-boundary margins.
		/// </summary>
		private void PositionControlsAbsolutely()
		{
			// Get number of windows, considering MaxWindowList
			int managedWindows = (this.itemsList.Count < this.maxWindowList ?
				this.itemsList.Count : this.maxWindowList);

			// Array of item widthes
			int[] itemWidths = new int [managedWindows];

			// First get total height and width for items
			int totalHeight = this.ClientRectangle.Height - this.TopMargin - this.BottomMargin;

			int totalWidth;
			if (managedWindows > 0)
			{
				totalWidth = this.ClientRectangle.Width - this.LeftMargin - this.RightMargin
					- this.ItemDistance * (managedWindows - 1);

				int itemWidth = totalWidth / managedWindows;

				// Divide total width by num items
				for (int i = 0; i < managedWindows; i++)
					itemWidths[i] = itemWidth;

				// Pixels lost to integer division are handed out one each from the first button
				// onward, so the widths add up exactly to totalWidth. Example: totalWidth 103 over
				// 4 windows gives 25 each plus 3 left over, so the widths become 26, 26, 26, 25.
				int remainingWidth = totalWidth - (itemWidth * managedWindows);
				int iListIndex = 0;
				while (remainingWidth > 0)
				{
					itemWidths[iListIndex]++;
					remainingWidth--;
					iListIndex++;
					iListIndex = iListIndex % managedWindows;
				}
			}

			int position = this.LeftMargin;

			// Walk through the list of items
			IEnumerator enumerator = this.itemsList.GetEnumerator();
			int index = 0;
			while (enumerator.MoveNext())
			{
				ItemWrapper wrapper = enumerator.Current as ItemWrapper;
				if (wrapper != null)
				{
					WindowListCtrlButton button = wrapper.ButtonProperty;

					// Set position and size for button
					button.Left = position;
					button.Top = this.TopMargin;
					button.Width = itemWidths[index];
					button.Height = totalHeight;

					// Format and set text
					FormatText (button, wrapper.ItemProperty.Text);

					// A button whose left edge lies at or beyond the right edge of the client area
					// is hidden rather than clipped. Buttons that start inside stay visible even
					// if they run past the edge.
					button.Visible = (position < this.ClientRectangle.Right);
				}
				// The position still advances when an entry is not an ItemWrapper, so the slot
				// keeps its place. The index walks the whole list, and itemWidths has only
				// managedWindows entries, so this relies on the caller having already shown the
				// exceeded message whenever Count > maxWindowList.
				position += itemWidths[index] + this.ItemDistance;
				index ++;
			}
		}

		/// <summary>
		/// Place the controls at the control's items percentage width, 
		/// item-boundary margins and between the items, via the space between the
		/// items has to be at least MinSeparatorSpace.
		/// </summary>
		private void PositionControlsRelatively()
		{
			// Get number of windows, considering MaxWindowList
			int managedWindows = (this.itemsList.Count < this.maxWindowList ? this.itemsList.Count : this.maxWindowList);

			// figure out width and height for buttons
			int width = this.ClientRectangle.Width * this.itemsWidthPercentage / 100;
			// managedWindows is never zero here, because PositionControls returns early on an
			// empty list. Example: a width of 320 at 80% is 256, and over 4 windows that gives 64
			// per button.
			width /= managedWindows;
			width = width < MinControlWidth ? MinControlWidth : width;
			int height = this.ClientRectangle.Height * this.itemHeightPercentage / 100;
			height = height < MinControlHeight ? MinControlHeight : height;

			// Determine distance between buttons
			int separator = this.ClientRectangle.Width - width * managedWindows;
			// The leftover width is split into managedWindows + 1 gaps, one before each button and
			// one after the last. Example: 320 - 4*64 = 64, divided by 5 gives 12. When the
			// buttons were widened to MinControlWidth the result can go negative, and it is then
			// raised to MinSeparatorSpace.
			separator /= managedWindows + 1;
			separator = separator < MinSeparatorSpace ? MinSeparatorSpace : separator;

			// Position button of each item
			int position = separator;
			// Buttons are centred vertically. When the height was raised to MinControlHeight, top
			// can become negative.
			int top = (this.ClientRectangle.Height - height) / 2;

			IEnumerator enumerator = this.itemsList.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ItemWrapper wrapper = enumerator.Current as ItemWrapper;
				if (wrapper != null)
				{
					WindowListCtrlButton button = wrapper.ButtonProperty;

					// Set size for button
					button.Left = position;
					button.Top = top;
					button.Width = width;
					button.Height = height;

					// Format and set text
					FormatText (button, wrapper.ItemProperty.Text);

					if (position < this.ClientRectangle.Right)
						button.Visible = true;
					else
						button.Visible = false;
				}
				position += width + separator;
			}
		}

		/// <summary>
		/// Formats the text acccording to the current property, DisplayStyle
		/// </summary>
		/// <param name="button">Button containing the text</param>
		/// <param name="text">String to be formatted</param>
		private void FormatText (WindowListCtrlButton button, string text)
		{
			Graphics graphics = button.CreateGraphics();
			int dispWidth = button.ClientRectangle.Width;	// display width
			try
			{
				StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
				SizeF displaySize = new SizeF(button.ClientRectangle.Width,
					button.ClientRectangle.Height);
				// Initial width is button width minus margin;
				displaySize.Width = displaySize.Width - graphics.MeasureString(
					"aF",button.Font).Width;

				// Find out how many characters will fit
				int chars, lines;

				graphics.MeasureString(text, button.Font, displaySize,
					format, out chars, out lines);

				// chars is the count of characters that MeasureString fitted on one line with
				// NoWrap. Fewer than the full length means the text has to be shortened.
				if (chars < text.Length)
				{
					// It doesn't fit; apply ellipse
					SizeF sizeEllipse = graphics.MeasureString(Ellipse, 
						button.Font);
					// When even the ellipsis alone is wider than the button, the button shows only
					// the ellipsis and no part of the title.
					if ((int)sizeEllipse.Width > dispWidth)
					{
						// Something is wrong; the button is too tight to display the
						// ellipse itself.
						button.Text = Ellipse;
						return;
					}

					// Calculate space for ellipse appended and measure again.
					displaySize.Width -= sizeEllipse.Width;

					// The text is measured again in the width left over after the ellipsis, so
					// that chars counts only what fits beside it.
					graphics.MeasureString(text, button.Font, displaySize,
						format, out chars, out lines);

					// Get format of ellipsis
					if (this.displayStyle == EllipseStyle.EllipseEnd)
					{
						string tmp = text.Substring (0, chars);
						tmp += Ellipse;
						button.Text = tmp;
					}
					else
					{
						// Split characters evenly
						int leftChars = chars / 2;
						int rightChars = chars - leftChars;

						string tmp = text.Substring (0, leftChars);
						tmp += Ellipse;
						tmp += text.Substring (text.Length - rightChars, rightChars);

						button.Text = tmp;
					}
				}
				else button.Text = text;	// We can display it

			}
			finally
			{
				// The Graphics from CreateGraphics holds a device context, so it is released on
				// every path, including the early return and any exception.
				graphics.Dispose();
			}
		}
		#endregion
		#region private item class for bundling

		/// <summary>
		/// Reacts on notifications from a management window title that
		/// some property has changed.
		/// </summary>
		/// <list>
		/// Handles the following updates:
		/// <item>font,</item>
		/// <item>text,</item>
		/// <item>foreColor, and</item>
		/// <item>backColor.</item>
		/// </list>
		/// <param name="wrapper">wrapper around WindowItemProperty object</param>
		private void ContentChangedHandler (object wrapper)
		{
			this.PositionControls();
		}

		/// <summary>
		/// The handlers are attached before the button is added and positioned, so the first layout
		/// already sees the new item. The returned index equals Count - 1 at the time of the call.
		/// </summary>
		private int AddItem (WindowItemProperty item)
		{
			WindowListCtrlButton button = new WindowListCtrlButton();
			ItemWrapper wrapper = new ItemWrapper (item, button);

			// Register handler to receive property update notifications
			item.ContentChangedEvent += new WindowItemProperty.ContentChangedEventHandler(ContentChangedHandler);

			// Register event handler
			button.Click += new System.EventHandler(OnClickButton);

			// add to collection
			int index = this.itemsList.Add (wrapper);
			this.Controls.Add (button);
			this.PositionControls();
			return index;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.PositionControls();
		}
		#endregion

		#region Button click handling
		// event handler for mouse-click on one of the buttons
		private void OnClickButton(object sender, System.EventArgs e)
		{
			WindowListCtrlButton button = sender as WindowListCtrlButton;
			// find the item of the sender button
			int i = 0;
			int index = -1;
			while (i < this.itemsList.Count)
			{
				ItemWrapper wrapper = this.itemsList[i] as ItemWrapper;
				// The button is found by reference. A click from a button no longer in the list
				// leaves the active item unchanged.
				if (wrapper != null && wrapper.ButtonProperty == button)
				{
					index = i;
					break;
				}
				i++;	// next index
			}
			if (index >= 0)
				this.MakeItemActive (index,true);
		}
		#endregion Button click handling

		#region Re-initialization
		private void ReinitializeComponent()
		{
			// rm is null only after outside tampering, since the constructor always sets it. It is
			// rebuilt here so that a culture change can reload the strings.
			if (this.rm == null)
			{
				this.rm = new ResourceManager("Callalor.DDP.WindowListControlLibrary.strings",
					System.Reflection.Assembly.GetExecutingAssembly());
			}
			if (this.exceededMessageLabel != null)
			{
				this.exceededMessageLabel.Text =
					String.Format (this.rm.GetString ("MaxWindowListExceeded"),
					this.itemsList.Count);
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// WindowListControl
			// 
			this.Name = "WindowListControl";
			this.Size = new System.Drawing.Size(320, 168);
			this.ResumeLayout(false);
		}
		#endregion

		#region private member data

		/// <summary>
		/// Four is both the default and the starting limit for the number of buttons shown before
		/// the overflow message replaces them.
		/// </summary>
		private const int maxWindowListDefault  = 4;	// maximum and default window list
		private int maxWindowList = maxWindowListDefault;

		/// <summary>
		/// -1 means that no item is active.
		/// </summary>
		private int activeItem = -1;					// index to active item

		private const int itemsWidthPercentageDefault = 80;						// default percenatge ratio width items to total width
		private int itemsWidthPercentage = itemsWidthPercentageDefault;

		private const int itemHeightPercentageDefault = 95;						// default percenatge ratio height items to total height
		private int itemHeightPercentage = itemHeightPercentageDefault;


										//--- Private variables for drawing
		private const int MinControlWidth = 40;			// minimum control width
		private const int MinControlHeight = 15;		// minimum control height
		private const int MinSeparatorSpace = 5;			// minimum space between items

		private Color activeColor = Color.DarkGray;		// item background color for active item
		private Color inactiveColor = SystemColors.Control;	// item background color for inactive items

		private const EllipseStyle EllipseStyleDefault = EllipseStyle.EllipseEnd;	// Style of ellipsis when to much text
		private EllipseStyle displayStyle = EllipseStyleDefault;

		private const string Ellipse = "...";	// Ellipse is of fixed size

		private const int TopMarginDefault		= 0;	// margin above buttons
		private int topMargin = TopMarginDefault;

		private const int BottomMarginDefault	= 0;	// margin below buttons
		private int bottomMargin = BottomMarginDefault;

		private const int LeftMarginDefault		= 3;	// margin left of buttons
		private int leftMargin = LeftMarginDefault;

		private const int RightMarginDefault	= 3;	// margin right of buttons
		private int rightMargin = RightMarginDefault;

		private const int ItemDistanceDefault	= 1;	// distance between items
		private int itemDistance = ItemDistanceDefault;

		private Label exceededMessageLabel;				// something to tell the user
		private const bool AbsolutePositioningDefault = true;	// Default to absolute positioning
		private bool absolutePositioning = AbsolutePositioningDefault;

		private System.ComponentModel.Container components;

		// Collection of WindowItemProperty objects to be displayed on this
		// WindowListControl instance
		private ArrayList itemsList;

		// Window Manager integration
		private DesktopIntegrator integrator;

		// Resource manager class
		private ResourceManager rm;

		// allow updating the whole group in its entirety
		private bool suspendPositioning = false;
		#endregion private member data
	}
}
