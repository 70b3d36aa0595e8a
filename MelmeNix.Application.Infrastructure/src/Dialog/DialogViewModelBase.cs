using System;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Dialog
{
    /// <summary>
    /// Base of the dialogs' view models: title, placement and result, and closing through the
    /// dialog service that showed it.
    /// </summary>
    public abstract class DialogViewModelBase : NotifyPropertyChangedBase, IDialogViewModel
    {
        private readonly IDialogService _dialogService;
        private string _title;

        protected DialogViewModelBase()
        {
        }

        protected DialogViewModelBase(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public event EventHandler DialogClosed;

        public bool? DialogResult { get; set; }

        public bool IsTopMost { get; set; }

        public DialogPosition DialogPosition { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public virtual void Initialize(params object[] parameters)
        {
        }

        /// <summary>
        /// Closes the dialog with the current DialogResult and tells the subscribers.
        /// </summary>
        protected void CloseDialog()
        {
            if (_dialogService != null)
            {
                _dialogService.Close(this);
            }

            var handler = DialogClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
