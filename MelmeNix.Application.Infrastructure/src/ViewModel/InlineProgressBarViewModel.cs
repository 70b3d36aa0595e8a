/*
 * View model for an inline progress bar with a cancel button, notifying bindings through cached
 * PropertyChangedEventArgs. Title doubles as the button caption. While the bar is visible, the
 * title becomes the localized cancel text and the previous non-empty title is saved; hiding the
 * bar restores it. The view model also keeps the control it serves, so it can close the window
 * that contains that control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Cinch;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Infrastructure.View;

namespace MelmeNix.Application.Infrastructure.ViewModel
{
    public class InlineProgressBarViewModel : NotifyPropertyChangedBase
    {
        private const string Cancel = "Application_Text_Cancel";
        /// <summary>
        /// This prefix is joined with the Cancel key to form the full key passed to the
        /// localization service.
        /// </summary>
        const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";

        /// <summary>
        /// The args are built once per property from these lambdas and reused on every
        /// notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs _valueArgs = ObservableHelper.CreateArgs<InlineProgressBarViewModel>(x => x.Value);
        private static readonly PropertyChangedEventArgs _titleArgs = ObservableHelper.CreateArgs<InlineProgressBarViewModel>(x => x.Title);
        private static readonly PropertyChangedEventArgs _progressBarVisibilityArgs = ObservableHelper.CreateArgs<InlineProgressBarViewModel>(x => x.ProgressBarVisibility);
        private static readonly PropertyChangedEventArgs _isCancelableArgs = ObservableHelper.CreateArgs<InlineProgressBarViewModel>(x => x.IsCancelable);
        private static readonly PropertyChangedEventArgs _clickCommandArgs = ObservableHelper.CreateArgs<InlineProgressBarViewModel>(x => x.ClickCommand);

        private int _value;
        private Visibility _progressBarVisibility;
        private string _buttonContent;
        private readonly InlineProgressBar _inlineProgressBar;
        private bool _isCancelable;
        private ICommand _clickCommand;
        private string _title;

        public InlineProgressBarViewModel(InlineProgressBar inlineProgressBar)
        {
            _inlineProgressBar = inlineProgressBar;
        }

        public ICommand ClickCommand
        {
            get { return _clickCommand; }

            set
            {
                // Assigning the same command instance raises no notification.
                if (value != _clickCommand)
                {
                    _clickCommand = value;
                    NotifyPropertyChanged(_clickCommandArgs);
                }
            }
        }

        public int Value
        {
            get { return _value; }

            set
            {
                if (value != _value)
                {
                    _value = value;
                    NotifyPropertyChanged(_valueArgs);
                }
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                if (value != _title)
                {
                    _title = value;
                    NotifyPropertyChanged(_titleArgs);
                }
            }
        }

        public Visibility ProgressBarVisibility
        {
            get { return _progressBarVisibility; }

            // Every assignment notifies and updates the caption, even when the visibility does not
            // change.
            set
            {
                _progressBarVisibility = value;
                NotifyPropertyChanged(_progressBarVisibilityArgs);
                UpdateButtonContent();
            }
        }

        public bool IsCancelable
        {
            get { return _isCancelable; }
            set
            {
                _isCancelable = value;
                NotifyPropertyChanged(_isCancelableArgs);
            }
        }

        public void CloseParentWindow()
        {
            // Returns without doing anything when the control is not inside a window, for example
            // before it is loaded.
            var parentWindow = Window.GetWindow(_inlineProgressBar);
            if (parentWindow == null)
            {
                return;
            }
            parentWindow.Close();
        }

        private void UpdateButtonContent()
        {
            if (_progressBarVisibility == Visibility.Visible)
            {
                var localizationService = ServiceLocator.Current.GetInstance<ILocalizeService>();
                var cancelString = localizationService.GetLocalizedStringByFullKey($"{ResourceKey}{Cancel}");

                // The title is saved only when it is non-empty and not already the cancel text.
                // Repeated calls while the bar is visible therefore do not overwrite the saved
                // title with the cancel caption.
                if (cancelString != Title && String.IsNullOrEmpty(Title) == false)
                {
                    _buttonContent = Title;
                }
                Title = cancelString;    
            }
            else
            {
                // Restores the saved title, or sets Title to null if nothing was ever saved.
                // Example: Title "Import" with the bar shown saves "Import" and shows the cancel
                // text; hiding the bar sets Title back to "Import".
                Title = _buttonContent;
            }
        }
    }
}
