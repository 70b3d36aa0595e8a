using System.Drawing;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary>
	/// The title and font of one window of the <see cref="WindowListControl"/>; a change tells
	/// the control to show it again.
	/// </summary>
	public class WindowItemProperty
	{
		public delegate void ContentChangedEventHandler(object wrapper);

		/// <summary>
		/// Raised when the title or the font changes.
		/// </summary>
		public event ContentChangedEventHandler ContentChangedEvent;

		private string text;
		private Font font;

		public WindowItemProperty(string text, Font displayFont)
		{
			this.text = text;
			this.font = displayFont;
		}

		/// <summary>
		/// Gets or sets the window title of the item.
		/// </summary>
		public string Text
		{
			get { return this.text; }
			set
			{
				this.text = value;
				this.OnContentChanged();
			}
		}

		/// <summary>
		/// Gets or sets the font the item is shown in.
		/// </summary>
		public Font Font
		{
			get { return this.font; }
			set
			{
				this.font = value;
				this.OnContentChanged();
			}
		}

		private void OnContentChanged()
		{
			if (this.ContentChangedEvent != null)
			{
				this.ContentChangedEvent(this);
			}
		}
	}
}
