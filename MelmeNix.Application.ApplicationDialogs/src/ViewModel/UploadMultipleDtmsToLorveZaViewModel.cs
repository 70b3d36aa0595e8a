/*
 * Shows the DTMs from a node list that can be uploaded to lorveZa and starts the upload dialog for
 * the checked ones. Initialize reads the project name from the root node and builds one entry per
 * distinct DTM id. It keeps only the entries whose lorveZa state permits an upload. UploadAll then
 * opens a separate dialog with the checked entries and closes this one when that dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Windows.Extensions;
using Cinch;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel {
  /// <summary>
  /// With the Shared creation policy one instance serves every request, so Initialize clears the
  /// entries each time. ProjectName is overwritten only when a root node is present, so otherwise
  /// it keeps the value from an earlier call.
  /// </summary>
  [Export( "UploadMultipleDtmsToLorveZaDialog", typeof ( IDialogViewModel ) )]
  [DialogViewModel( DialogType = typeof ( UploadMultipleDtmsToLorveZaDialog ) )]
  [PartCreationPolicy( CreationPolicy.Shared )]
  public class UploadMultipleDtmsToLorveZaViewModel : DialogViewModelBase {
    private readonly ILorveZaService _lorveZaService;

    private readonly ILocalizeService _localizeService;

    [ImportingConstructor]
    public UploadMultipleDtmsToLorveZaViewModel( IDialogService dialogService,
                                                 ILocalizeService localizeService,
                                                 ILorveZaService lorveZaService ) :
      base( dialogService ) {
      _lorveZaService = lorveZaService;
      _localizeService = localizeService;
      UploadDtmEntries = new ObservableCollection<UploadDtmEntry>();
    }


	public ICommand CancelCommand { get; set; }

    public Visibility DeviceCatalogueVisibility { get; set; }

    public Visibility NoDTMToUploadVisibility { get; set; }

    public string ProjectName { get; set; }

    public ICommand UploadAllCommand { get; set; }

    public ObservableCollection<UploadDtmEntry> UploadDtmEntries {
      get;
      private set;
    }

    /// <summary>
    /// Needs a first argument that is an IList&lt;INetworkInfo&gt;; otherwise it returns before the
    /// title and commands are set. Any further arguments are ignored.
    /// </summary>
    public override void Initialize( params object[] parameters ) {
      if ( !parameters.Any() ) {
        return;
      }

      var deviceNodes = parameters[0] as IList<INetworkInfo>;
      if (deviceNodes == null)
      {
        return;
      }

      Title = _localizeService.GetLocalizedStringByKey( ResourceCategory.Text, "UploadDtmsDialog_Text_Title" );
      CancelCommand = new DelegateCommand( CloseDialog );
      UploadAllCommand = new SimpleCommand<object, object>( CanUploadAll, UploadAll );

      IEnumerable<UploadDtmEntry> uploadDtmEntriesTemp = GetUploadDtmEntries(deviceNodes);

      UploadDtmEntries.Clear();
	  // Only entries in the states NoVersionDeactivatedInLorveZa or NoVersionActivatedInLorveZa
	  // are kept. If none remain, the no-DTM message is shown instead of the catalogue.
	  var uploadableDtmEntries = uploadDtmEntriesTemp.Where( IsUploadingPossilbe ) .ToList();
      if ( uploadableDtmEntries.Any() ) {
        DeviceCatalogueVisibility = Visibility.Visible;
        NoDTMToUploadVisibility = Visibility.Hidden;
      }
      else {
        DeviceCatalogueVisibility = Visibility.Hidden;
        NoDTMToUploadVisibility = Visibility.Visible;
      }

      UploadDtmEntries.AddRange( uploadableDtmEntries );
    }

    private bool CanUploadAll( object obj ) {
      return UploadDtmEntries.Count( dtm => dtm.HasChecked ) > 0;
    }

    /// <summary>
    /// Root nodes supply ProjectName, and if there are several the last one wins. Each other node
    /// gives one entry per DtmId, and the first node with a given id is kept. The state is always
    /// checked with true as the second argument, and a null DeviceVersion becomes an empty string.
    /// </summary>
    private IEnumerable<UploadDtmEntry> GetUploadDtmEntries( IEnumerable<INetworkInfo> deviceNodes ) {
      var uploadDtmEntries = new List<UploadDtmEntry>();
      foreach (var node in deviceNodes) {
        if (node.IsRootNode) {
          ProjectName = node.Tag;
          continue;
        }

        if (!uploadDtmEntries.Any(tempNode => tempNode.DtmId == node.DtmInfo.DtmId)) {
          uploadDtmEntries.Add(new UploadDtmEntry(node.DtmInfo) {
            LorveZaState = _lorveZaService.CheckLorveZaState(node.DtmInfo, true),
            DeviceTypeName = node.DeviceName,
            DtmId = node.DtmInfo.DtmId,
            DeviceCategory = node.DeviceType,
            DeviceVendor = node.DeviceVendor,
            DeviceVersion = node.DeviceVersion == null ? string.Empty : node.DeviceVersion.ToString()
          });
        }
      }

      return uploadDtmEntries;
    }

    private bool IsUploadingPossilbe( UploadDtmEntry uploadDtmEntry ) {
      if ( uploadDtmEntry.LorveZaState == LorveZaState.NoVersionDeactivatedInLorveZa ||
           uploadDtmEntry.LorveZaState == LorveZaState.NoVersionActivatedInLorveZa ) {
        return true;
      }

      return false;
    }

    private void UploadAll( object obj ) {
      var dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
      var dialogViewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>( "UploadDtmToLorveZaDialog" );
      // The filter is a deferred LINQ query, so the checked set is read only when the child view
      // model enumerates it.
      dialogViewModel.Initialize( UploadDtmEntries.Where( item => item.HasChecked ) );
      // When the upload dialog closes, this dialog closes too, through the handler below.
      dialogViewModel.DialogClosed += CloseDialog;
      dialogService.ShowDialog( dialogViewModel );
    }

    private void CloseDialog( object obj, EventArgs eventArgs ) {
      CloseDialog();
    }
  }
}
