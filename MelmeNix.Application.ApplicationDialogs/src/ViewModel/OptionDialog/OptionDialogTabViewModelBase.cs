/*
 * Shared base for option dialog tabs. It offers a title, an automation id and an enabled flag for
 * binding, plus optional plug-in custom options whose view model is loaded, saved and reverted
 * through guarded helpers. Custom options exist only after SetCustomOptions. Until then, or while
 * their view model is null, the save, load and undo helpers return without doing anything.
 * Exceptions from the custom options view model are caught and logged with the tab name instead of
 * reaching the dialog.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    using System;
    using Cinch;
    using MelmeNix.Application.OEMInterfaces.CustomOptions;
    using MelmeNix.Application.Services;
    using System.ComponentModel;

    public class OptionDialogTabViewModelBase : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// The tab name appears only in log messages. A tab starts enabled.
        /// </summary>
        public OptionDialogTabViewModelBase(string optionsTabName, ILoggingService loggingService)
        {
            this._optionsTabName = optionsTabName;
            this._isEnabled = true;
            this.LoggingService = loggingService;
        }

        #endregion

        #region Properties

        public virtual bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                this._isEnabled = value;
                NotifyPropertyChanged(this._isEnabledArgs);
            }
        }

        public string Title
        {
            get; protected set;
        }

        public string AutomationId
        {
            get; protected set;
        }

        /// <summary>
        /// Returns null when no custom options have been set.
        /// </summary>
        public ICustomOptionsView CustomOptionsView
        {
            get
            {
                if (this.CustomOptions == null)
                {
                    return null;
                }

                return this.CustomOptions.View;
            }
        }

        protected ICustomOptions CustomOptions
        {
            get; private set;
        }

        protected ILoggingService LoggingService
        {
            get; private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing here. GeneralOptionViewModel overrides it and calls SaveCustomOptions to
        /// include the plug-in's values.
        /// </summary>
        public virtual void Save()
        {
        }

        public virtual void UndoPendingChanges()
        {
            this.UndoCustomOptionsPendingChanges();
        }

        /// <summary>
        /// A null argument is ignored and keeps any options set earlier. The view's data context is
        /// bound before the options are stored. Loading runs only after storing, because
        /// LoadCustomOptions reads the CustomOptions property.
        /// </summary>
        public void SetCustomOptions(ICustomOptions customOptions)
        {
            if (customOptions == null)
            {
                return;
            }

            var customOptionsView = customOptions.View;
            if (customOptionsView != null)
            {
                customOptionsView.SetDataContext(customOptions.ViewModel);
            }

            this.CustomOptions = customOptions;

            // Synchronize the custom options view model with the settings.
            this.LoadCustomOptions();
        }

        protected void SaveCustomOptions()
        {
            if ((this.CustomOptions == null) || (this.CustomOptions.ViewModel == null))
            {
                return;
            }

            try
            {
                this.CustomOptions.ViewModel.Save();
            }
            catch (Exception ex)
            {
                string errorMessage = "Failed to save custom options of options tab '" + this._optionsTabName + "'. Error Message: '" + ex.Message + "'.";
                // Without a logging service, the message is dropped. The exception is never
                // rethrown to the caller.
                this.LoggingService?.ErrorLogEvent(null, "OptionsDialog", errorMessage);
            }
        }

        private void LoadCustomOptions()
        {
            if ((this.CustomOptions == null) || (this.CustomOptions.ViewModel == null))
            {
                return;
            }

            try
            {
                this.CustomOptions.ViewModel.Load();
            }
            catch (Exception ex)
            {
                string errorMessage = "Failed to load custom options of options tab '" + this._optionsTabName + "'. Error Message: '" + ex.Message + "'.";
                this.LoggingService?.ErrorLogEvent(null, "OptionsDialog", errorMessage);
            }
        }

        /// <summary>
        /// Called by UndoPendingChanges. Like saving and loading, it skips when there is no view
        /// model and logs instead of throwing.
        /// </summary>
        private void UndoCustomOptionsPendingChanges()
        {
            if ((this.CustomOptions == null) || (this.CustomOptions.ViewModel == null))
            {
                return;
            }

            try
            {
                this.CustomOptions.ViewModel.UndoPendingChanges();
            }
            catch (Exception ex)
            {
                string errorMessage = "Failed to undo custom options pending changes of options tab '" + this._optionsTabName + "'. Error Message: '" + ex.Message + "'.";
                this.LoggingService?.ErrorLogEvent(null, "OptionsDialog", errorMessage);
            }
        }

        #endregion

        #region Fields

        private string _optionsTabName;

        /// <summary>
        ///     Contains a value indicating whether the options tab is enabled or not.
        /// </summary>
        private bool _isEnabled;

        #region
        /// <summary>
        /// Built once from a property expression and reused for every IsEnabled notification.
        /// </summary>
        private readonly PropertyChangedEventArgs _isEnabledArgs = ObservableHelper.CreateArgs<OptionDialogTabViewModelBase>(args => args.IsEnabled);
        #endregion

        #endregion
    }
}
