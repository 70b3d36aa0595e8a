using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System.ComponentModel;

    /// <summary>
    /// This is the view model class for exceptions.
    /// </summary>
    [Export("ExceptionDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(ExceptionDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExceptionServiceDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// The clipboard service.
        /// </summary>
        private readonly IClipboardService _clipboardService;

        /// <summary>
        /// The property changed event arguments of <see cref="Description"/>.
        /// </summary>
        private static readonly PropertyChangedEventArgs _descriptionArgs = Cinch.ObservableHelper.CreateArgs<ExceptionServiceDialogViewModel>(args => args.Description);

        /// <summary>
        /// The property changed event arguments of <see cref="Exception"/>.
        /// </summary>
        private static readonly PropertyChangedEventArgs _exceptionArgs = Cinch.ObservableHelper.CreateArgs<ExceptionServiceDialogViewModel>(args => args.Exception);

        /// <summary>
        /// The property changed event arguments of <see cref="ExceptionMessage"/>.
        /// </summary>
        private static readonly PropertyChangedEventArgs _exceptionMessageArgs = Cinch.ObservableHelper.CreateArgs<ExceptionServiceDialogViewModel>(args => args.ExceptionMessage);

        /// <summary>
        /// Backing field for exception information.
        /// </summary>
        private Exception _exception;

        /// <summary>
        /// Backing field for exception description.
        /// </summary>
        private string _description;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionServiceDialogViewModel" /> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="clipboardService">The clipboard service.</param>
        [ImportingConstructor]
        public ExceptionServiceDialogViewModel(IDialogService dialogService, IClipboardService clipboardService)
            : base(dialogService)
        {
            _clipboardService = clipboardService;
            CloseCommand = new DelegateCommand(Close);
            CopyToClipboardCommand = new DelegateCommand(CopyToClipboard);
        }

        /// <summary>
        /// Initializes the specified dialog with parameters.
        /// </summary>
        /// <param name="parameters">The parameters passed to this dialog.</param>
        /// <remarks>
        /// Title, exception and description information are sender from exception service.
        /// Description is optional, when it is empty string, the description text box will not be visible. 
        /// </remarks>
        public override void Initialize(params object[] parameters)
        {
            // The title comes from the caller rather than from a localized resource.
            Title = parameters[0] as string;

            // Title and Exception only
            if (parameters.Length == 2)
            {
                // An empty description hides the description text box in the view.
                Description = string.Empty;
                Exception = parameters[1] as Exception;
            }
            else
            {
                Description = parameters[1] as string;
                Exception = parameters[2] as Exception;
            }
        }

        /// <summary>
        /// Closes the exception message box.
        /// </summary>
        private void Close()
        {
            CloseDialog();
        }

        /// <summary>
        /// Gets or sets exception information.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return _exception;
            }

            set
            {
                _exception = value;
                NotifyPropertyChanged(_exceptionArgs);
                // ExceptionMessage is derived from the exception, so its binding must be refreshed
                // whenever the exception changes.
                NotifyPropertyChanged(_exceptionMessageArgs);
            }
        }

        /// <summary>
        /// Gets message information from current exception.
        /// </summary>
        public string ExceptionMessage
        {
            get
            {
                // Throws when no exception was passed, since a non-Exception parameter leaves the
                // field null.
                return _exception.Message;
            }
        }

        /// <summary>
        /// Gets or sets exception description(optional).
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
                NotifyPropertyChanged(_descriptionArgs);
            }
        }

        /// <summary>
        /// Gets close command to close message box.
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the copy to clipboard command.
        /// </summary>
        public DelegateCommand CopyToClipboardCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Copies exception details to clipboard.
        /// </summary>
        private void CopyToClipboard()
        {
            // ToString includes the type, message and stack trace, giving more detail than the
            // displayed message.
            _clipboardService.SetText(_exception.ToString());
        }
    }
}
