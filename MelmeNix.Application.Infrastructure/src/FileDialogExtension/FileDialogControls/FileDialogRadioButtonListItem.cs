namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    /// <summary>
    /// Represents an item of <see cref="FileDialogRadioButtonList"/>.
    /// <seealso cref="FileDialogRadioButtonList"/>
    /// </summary>
    public class FileDialogRadioButtonListItem
    {
        /// <summary>
        /// Gets or sets the text displayed in control.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogRadioButtonListItem"/> class.
        /// </summary>
        public FileDialogRadioButtonListItem()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogRadioButtonListItem"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public FileDialogRadioButtonListItem(string text)
        {
            // The default constructor passes an empty string, so Text is null only if null is
            // passed in. The item carries no id; the list identifies it by its position.
            Text = text;
        }
    }
}
