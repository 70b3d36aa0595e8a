namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;

    using CommonServiceLocator;

    using MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Model;

    /// <summary>
    /// the service for ShowOptionDialog.
    /// </summary>
    [Export(typeof(IShowOptionDialogService))]
    public class ShowOptionDialogService : IShowOptionDialogService
    {
        private const string OptionDialogTitleResourceKey = "OptionDialog_Text_Title";

        private readonly IDialogService _dialogService;
        private readonly ILocalizeService _localizeService;
        private readonly IOEMSettings _oemSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowOptionDialogService"/> class.
        /// </summary>
        /// <param name="dialogService">The instance of <see cref="IDialogService"/>.</param>
        /// <param name="localizeService">The instance of <see cref="ILocalizeService"/>.</param>
        /// <param name="oemSettings">the instance of <see cref="IOEMSettings"/>.</param>
        [ImportingConstructor]
        public ShowOptionDialogService(IDialogService dialogService, ILocalizeService localizeService, IOEMSettings oemSettings)
        {
            _localizeService = localizeService;
            _oemSettings = oemSettings;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Show the dialog with the specific page.
        /// </summary>
        /// <param name="pageType">The dialog page type want to show.</param>
        public void Show(OptionDialogPageType pageType)
        {
            // A fresh option dialog view model is resolved on each call through the named
            // "OptionDialog" export.
            var optionDialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("OptionDialog");
            var optionDialogTitle = _localizeService.GetLocalizedStringByKey(ResourceCategory.UserInterface, OptionDialogTitleResourceKey);
            // The localized title is a format string, and the application name fills its {0}.
            optionDialog.Title = String.Format(CultureInfo.InvariantCulture, optionDialogTitle, _oemSettings.ApplicationName);
            // The page type goes in as the only argument, so the dialog opens on that page.
            optionDialog.Initialize(new object[] { pageType });
            // A close that is not OK (the close box, Alt+F4) is a Cancel: the tabs' pending changes are undone.
            if (_dialogService.ShowDialog(optionDialog) != true)
            {
                ((OptionDialogWindowViewModel)optionDialog).CancelCommand.Execute(null);
            }
        }
    }
}
