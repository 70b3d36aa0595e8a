/*
 * Base class for controls shown in a customized common file dialog. Each instance takes a
 * process-wide unique id when constructed. Property setters store their value, then push it to the
 * hosting dialog through ApplyPropertyChange. Until HostingDialog is set, changes stay in the
 * fields only and no dialog call is made.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System.Threading;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// Base of the controls added to a common file dialog. Each control gets a unique id; once a
    /// dialog hosts it, changes of its state are pushed to that dialog.
    /// </summary>
    public abstract class FileDialogControl
    {
        /// <summary>
        /// Shared by all instances. Interlocked.Increment makes the first id 1001 and keeps ids
        /// unique even when controls are created on several threads.
        /// </summary>
        private static int _nextId = 1000;
        private string _text;
        private bool _enabled = true;
        private bool _visible = true;

        protected FileDialogControl()
            : this(string.Empty)
        {
        }

        protected FileDialogControl(string text)
            : this(string.Empty, text)
        {
        }

        /// <summary>
        /// The shorter constructors chain here with an empty name and, when none is given, an empty
        /// text, so every path takes an id.
        /// </summary>
        protected FileDialogControl(string name, string text)
        {
            Id = Interlocked.Increment(ref _nextId);
            Name = name;
            _text = text;
        }

        public int Id { get; private set; }

        public string Name { get; set; }

        public virtual string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                ApplyPropertyChange("Text");
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                ApplyPropertyChange("Enabled");
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                ApplyPropertyChange("Visible");
            }
        }

        internal IFileDialogCustomize HostingDialog { get; set; }

        /// <summary>
        /// Each derived control adds itself to the given dialog here.
        /// </summary>
        internal abstract void Attach(IFileDialogCustomize dialog);

        /// <summary>
        /// Pushes the enabled and visible state to the hosting dialog.
        /// </summary>
        internal void SyncUnmanagedProperties()
        {
            if (HostingDialog == null)
            {
                return;
            }

            // Flags are combined starting from Inactive. For example, enabled false and visible
            // true gives Inactive | Visible, which is sent for this control's id.
            ControlState state = ControlState.Inactive;
            if (_enabled)
            {
                state |= ControlState.Enable;
            }

            if (_visible)
            {
                state |= ControlState.Visible;
            }

            HostingDialog.SetControlState(Id, state);
        }

        /// <summary>
        /// Pushes the changed property to the hosting dialog; without one, nothing happens.
        /// </summary>
        internal void ApplyPropertyChange(string propertyName)
        {
            if (HostingDialog == null)
            {
                return;
            }

            // Text sets the label. SelectedIndex is pushed only by controls that implement
            // IFileDialogIndexedControls. Every other name, including Enabled, Visible and any
            // unknown name, resends both state flags together.
            switch (propertyName)
            {
                case "Text":
                    HostingDialog.SetControlLabel(Id, _text);
                    break;
                case "SelectedIndex":
                    var indexed = this as IFileDialogIndexedControls;
                    if (indexed != null)
                    {
                        HostingDialog.SetSelectedControlItem(Id, indexed.SelectedIndex);
                    }
                    break;
                default:
                    SyncUnmanagedProperties();
                    break;
            }
        }
    }
}
