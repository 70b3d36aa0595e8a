using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.OptionDialogService
{
    /// <summary>
    /// An entry of a <see cref="DFLListBox"/>: a text with an optional image; entries sort by
    /// their text.
    /// </summary>
    public class DFLListBoxItem : IComparable
    {
        /// <summary>Gets or sets the text of the entry.</summary>
        public string Text { get; set; }

        /// <summary>Gets or sets the image shown before the text; may be null.</summary>
        public Image Image { get; set; }

        /// <summary>Gets or sets the object the entry stands for.</summary>
        public object Tag { get; set; }

        /// <summary>Gets or sets whether the entry is drawn as selected.</summary>
        public bool Selected { get; set; }

        public int CompareTo(object obj)
        {
            DFLListBoxItem other = obj as DFLListBoxItem;
            return string.Compare(Text, other != null ? other.Text : null, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }

    /// <summary>
    /// A list box that draws each <see cref="DFLListBoxItem"/> with its image before its text.
    /// </summary>
    public class DFLListBox : ListBox
    {
        private const int ImageWidth = 16;
        private const int ImageMargin = 4;

        private int _imageHeight = 16;

        /// <summary>
        /// Gets or sets the height of the images of the entries.
        /// </summary>
        public int ImageHeight
        {
            get { return _imageHeight; }
            set { _imageHeight = value; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                DFLListBoxItem item = Items[i] as DFLListBoxItem;
                if (item != null)
                {
                    item.Selected = GetSelected(i);
                }
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                DFLListBoxItem item = Items[e.Index] as DFLListBoxItem;
                Rectangle bounds = e.Bounds;
                if (item != null && item.Image != null)
                {
                    int top = bounds.Top + (bounds.Height - _imageHeight) / 2;
                    e.Graphics.DrawImage(item.Image, new Rectangle(bounds.Left + ImageMargin, top, ImageWidth, _imageHeight));
                }
                Rectangle textBounds = new Rectangle(bounds.Left + ImageWidth + 2 * ImageMargin, bounds.Top, bounds.Width - ImageWidth - 2 * ImageMargin, bounds.Height);
                TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), e.Font, textBounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
