/*
 * Base for controls that can be marked prominent. The flag is only stored here; subclasses such as
 * FileDialogGroupBox call MakeProminent on the dialog during Attach when it is true.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System.Windows.Markup;

    [ContentProperty("Items")]
    public abstract class FileDialogProminentControl : FileDialogControl
    {
        public bool IsProminent { get; set; }

        protected FileDialogProminentControl()
        {
        }

        protected FileDialogProminentControl(string text)
            : base(text)
        {
        }

        protected FileDialogProminentControl(string name, string text)
            : base(name, text)
        {
        }
    }
}
