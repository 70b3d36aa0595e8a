/*
 * Downloads DTM setups one after another through ILorveZaService as an asynchronous, cancelable
 * progress action. When all downloads succeed, it opens the install dialog with the collected
 * setup information. Run, or the command handler, passes a MultipleDtmSetupDownloadEventArgs to
 * Execute. Cancel sets a flag that Execute checks between entries and that the service polls
 * during a download. A download-limit exception or a null result shows a localized error and ends
 * the run, and no dialog opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using MelmeNix.Application;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using lorveZa.Exceptions;
using CommonServiceLocator;
using System.Threading.Tasks;

namespace MelmeNix.lorveZa.Integration
{
	[Export( typeof( IDownloadDeviceFileAction ) )]
	[PartCreationPolicy( CreationPolicy.NonShared )]
	public class DownloadDeviceFileAction : ProgressAction, IDownloadDeviceFileAction
	{
		private readonly ILorveZaService _lorveZaService;
		private readonly IMarshal _marshal;
		private readonly IMessageBoxService _messageBoxService;
		private readonly ILocalizeService _localizeService;
		/// <summary>
		/// Written by Cancel, reset by PrepareExecute, and read by Execute and by the callback
		/// handed to the service.
		/// </summary>
		private bool _isCanceled;
		private IList<DownloadDtmEntry> _dtmInfoListToBeDownload;
		private DownloadDtmEntry _currentDownloadingDtmInfo;
		/// <summary>
		/// Zero-based position of the current entry. It is advanced only after a successful
		/// download and is used by UpdateProgress to compute overall progress.
		/// </summary>
		private int _currentDownloadingIndex;

		public DownloadDeviceFileAction()
			: base( "", "" )
		{
		}

		[ImportingConstructor]
		public DownloadDeviceFileAction( ILorveZaService lorveZaService, IMarshal marshal, ILocalizeService localizeService, IMessageBoxService messageBoxService )
			: this()
		{
			_lorveZaService = lorveZaService;
			_marshal = marshal;
			_messageBoxService = messageBoxService;
			_localizeService = localizeService;

			Title = localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Progress_Title_DownloadingDtmFromLorveZa");
			Label = localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Progress_Text_DownloadingDtmFromLorveZa");
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override bool IsExecutable
		{
			get
			{
				return true;
			}
		}

		public override bool IsAsynchronous
		{
			get
			{
				return true;
			}
		}

		protected override bool PrepareExecute()
		{
			_isCanceled = false;
			return true;
		}

		public override void Execute( EventArgs e )
		{
			// Event args of any other type are ignored and nothing is downloaded.
			var downloadFileEventArgs = e as MultipleDtmSetupDownloadEventArgs;
			if ( downloadFileEventArgs == null )
			{
				return;
			}

			_dtmInfoListToBeDownload = downloadFileEventArgs.DownloadDtmEntries;
			var dtmSetupInformations = new List< DownloadDtmSetupInformation >();
			_currentDownloadingIndex = 0;
			foreach ( var dtmInfoEntry in _dtmInfoListToBeDownload )
			{
				if ( _isCanceled )
				{
					return;
				}
				_currentDownloadingDtmInfo = dtmInfoEntry;
				DownloadDtmSetupInformation dtmSetupInformation = null;
				try
				{
					// Progress and cancellation are delegated to the service through the two
					// callbacks below.
					dtmSetupInformation = _lorveZaService.DownloadDtmSetupFromLorveZa( dtmInfoEntry, UpdateProgress, IsCanceledWhenDownloading );
				}
				catch ( DownloadLimitExceededException )
				{
					var message = _localizeService.GetLocalizedStringByKey( ResourceCategory.Text, "DownloadlorveZaDtm_DownloadLimitReached" );
					_messageBoxService.Show( message, MessageBoxButtons.OK, MessageBoxIcon.Error );

					return;
				}
				// A null result while cancellation is set is treated as a silent cancel, not as a
				// failure.
				if ( dtmSetupInformation == null && !_isCanceled )
				{
					var message = _localizeService.GetLocalizedStringByKey( ResourceCategory.Text, "DownloadlorveZaDtm_DownloadFailedMessage" );
					_messageBoxService.Show( message, MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}
				if ( _isCanceled )
				{
					return;
				}
				dtmSetupInformations.Add( dtmSetupInformation );
				_currentDownloadingIndex++;
			}
			if ( _isCanceled )
			{
				return;
			}
			// Waits 200 ms on a pool thread, then marshals to the UI thread, where the dialog is
			// opened with all collected setups.
			Task.Factory.StartNew( () =>
				{
					Thread.Sleep( 200 );
					_marshal.ToUiThread( () => ShowDtmInstallDialog( dtmSetupInformations ) );
				} );
		}

		private bool IsCanceledWhenDownloading()
		{
			return _isCanceled;
		}

		private void UpdateProgress(int progress)
		{
			if (_currentDownloadingDtmInfo != null)
			{
				// Integer arithmetic. For example, with 4 entries, the second one (index 1) at 50%
				// gives 1*100/4 + 50/4 = 25 + 12 = 37.
				var multipleDownloadProgress = _currentDownloadingIndex*100/_dtmInfoListToBeDownload.Count + progress/_dtmInfoListToBeDownload.Count;
				Progress(Title, multipleDownloadProgress, Label + _currentDownloadingDtmInfo.DeviceTypeName);
			}
		}

		public override bool CanExecute( EventArgs eventArgs )
		{
			return true;
		}

		public override bool IsCancelable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Only raises the flag. A running download stops only when the service polls
		/// IsCanceledWhenDownloading.
		/// </summary>
		public override bool Cancel()
		{
			_isCanceled = true;
			return _isCanceled;
		}

		/// <summary>
		/// Calls PrepareExecute itself so that a cancel flag left over from an earlier run is
		/// cleared before CommandHandler runs the entries.
		/// </summary>
		public void Run( IList<DownloadDtmEntry> downloadDtmEntries )
		{
			if ( downloadDtmEntries == null )
			{
				throw new ArgumentNullException( "dtmInfo" );
			}
			_dtmInfoListToBeDownload = downloadDtmEntries;

			if ( PrepareExecute() )
			{
				CommandHandler(this, new MultipleDtmSetupDownloadEventArgs(_dtmInfoListToBeDownload));
			}
		}
		
		/// <summary>
		/// The view model is resolved by the "InstallSetupDialog" key and initialized with the
		/// downloaded setups before the dialog is shown.
		/// </summary>
		private void ShowDtmInstallDialog( List< DownloadDtmSetupInformation > dtmSetupInformations )
		{
			var dialogService = ServiceLocator.Current.GetInstance< IDialogService >();
			var vm = ServiceLocator.Current.GetInstance< IDialogViewModel >( "InstallSetupDialog" );
			vm.Initialize( dtmSetupInformations );
			dialogService.ShowDialog( vm );
		}
	}
}
