namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;

    using Cinch;

    using Microsoft.Practices.Prism.Commands;

    using MelmeNix.Application.ApplicationDialogs.View;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Dialog;

    /// <summary>
    /// Exported by contract name and created non-shared, so each dialog request gets a fresh
    /// instance with its own vendor, content and result.
    /// </summary>
    [Export("VendorRepositoryGTCDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(VendorRepositoryGTCDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VendorRepositoryGTCViewModel : DialogViewModelBase
    {
        #region Private Fields

        [Import]
        private ILocalizeService _localizeService;

        /// <summary>
        /// The vendor.
        /// </summary>
        private string _vendor;

        /// <summary>
        /// This the store the gtc content.
        /// </summary>
        private string _gtcContent;

        /// <summary>
        /// The vendor args
        /// </summary>
        private static readonly global::System.ComponentModel.PropertyChangedEventArgs _vendorArgs = global::Cinch.ObservableHelper.CreateArgs<VendorRepositoryGTCViewModel>(args => args.Vendor);

        /// <summary>
        /// The GTC content args
        /// </summary>
        private static readonly global::System.ComponentModel.PropertyChangedEventArgs _gtcContentArgs = global::Cinch.ObservableHelper.CreateArgs<VendorRepositoryGTCViewModel>(args => args.GtcContent);

        #endregion

        /// <summary>
        /// Gets or sets the vendor.
        /// </summary>
        /// <value>The vendor.</value>
        public string Vendor
        {
            get
            {
                return this._vendor;
            }

            set
            {
                this._vendor = value;
                this.NotifyPropertyChanged(_vendorArgs);
            }
        }

        /// <summary>
        /// Gets or sets the GTC content.
        /// </summary>
        /// <value>The GTC content.</value>
        public string GtcContent
        {
            get
            {
                return this._gtcContent;
            }

            set
            {
                this._gtcContent = value;
                this.NotifyPropertyChanged(_gtcContentArgs);
            }
        }

        /// <summary>
        /// Gets the accept command.
        /// </summary>
        /// <value>The accept command.</value>
        public DelegateCommand AcceptCommand { get; private set; }

        /// <summary>
        /// Gets the decline command.
        /// </summary>
        /// <value>The decline command.</value>
        public DelegateCommand DeclineCommand { get; private set; }

        /// <summary>
        /// Accepts this instance.
        /// </summary>
        private void Accept()
        {
            // DialogResult must be set before closing so the caller reads true for acceptance once
            // the dialog returns.
            this.DialogResult = true;
            this.CloseDialog();
        }

        /// <summary>
        /// Declines this instance.
        /// </summary>
        private void Decline()
        {
            // False distinguishes an explicit refusal from acceptance; the result is set before
            // the dialog closes.
            this.DialogResult = false;
            this.CloseDialog();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorRepositoryGTCViewModel"/> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        [ImportingConstructor]
        public VendorRepositoryGTCViewModel(IDialogService dialogService)
            : base(dialogService)
        {
            /*Title will be initialized in the Initialize function*/
            this.Title = string.Empty;
            this.AcceptCommand = new DelegateCommand(this.Accept);
            this.DeclineCommand = new DelegateCommand(this.Decline);
        }

        /// <summary>
        /// Initializes the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void Initialize(params object[] parameters)
        {
            // Expects at least two parameters: vendor first, terms content second. Fewer throws
            // IndexOutOfRangeException; a non-string value becomes null through "as" rather than
            // throwing.
            this.Vendor = parameters[0] as string;
            this.GtcContent = parameters[1] as string;
            // The format call has no arguments, so the localized title is used as it stands; a
            // placeholder in it would be left unfilled or make Format throw.
            this.Title = String.Format(CultureInfo.CurrentUICulture, this._localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "VendorRepositoryGTCDialog_Text_Title"));
        }
    }
}
