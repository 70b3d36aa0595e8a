namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary>
	/// Bundles an item of the <see cref="WindowListControl"/> with the button that shows it; the
	/// button takes the item's font.
	/// </summary>
	internal class ItemWrapper
	{
		private readonly WindowItemProperty itemProperty;
		private readonly WindowListCtrlButton buttonProperty;

		public ItemWrapper(WindowItemProperty item, WindowListCtrlButton button)
		{
			this.itemProperty = item;
			this.buttonProperty = button;
			this.ApplyFont(item);
			item.ContentChangedEvent += new WindowItemProperty.ContentChangedEventHandler(this.ApplyFont);
		}

		public WindowItemProperty ItemProperty
		{
			get { return this.itemProperty; }
		}

		public WindowListCtrlButton ButtonProperty
		{
			get { return this.buttonProperty; }
		}

		private void ApplyFont(object item)
		{
			if (this.itemProperty.Font != null)
			{
				this.buttonProperty.Font = this.itemProperty.Font;
			}
		}
	}
}
