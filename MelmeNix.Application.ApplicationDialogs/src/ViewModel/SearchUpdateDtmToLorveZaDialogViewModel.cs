/*
 * Builds the list of DTM downloads offered for a set of network nodes, and lets the user check and
 * install them. Initialize takes the node list and records whether several nodes are involved. For
 * each node it asks the lorveZa service for matching or newer DTMs and fills DownloadDtmEntries,
 * then creates the commands. The command properties stay null until Initialize has run with a
 * valid list. Checking an entry unchecks other entries of the same device type and vendor, and
 * installing passes the checked entries to the download action, one per device package.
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
using DevExpress.Xpf.Grid;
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
  /// The view model is exported under a contract name so dialog code can resolve it by string.
  /// NonShared creation gives each resolution a fresh instance with its own entry list.
  /// </summary>
  [Export( "SearchUpdateDtmToLorveZaDialog", typeof ( IDialogViewModel ) )]
  [DialogViewModel( DialogType = typeof ( SearchUpdateDtmToLorveZaDialog ) )]
  [PartCreationPolicy( CreationPolicy.NonShared )]
  public class SearchUpdateDtmToLorveZaDialogViewModel : DialogViewModelBase {
    private bool _hasMultipleProjectNodes;
    private readonly ILorveZaService _lorveZaService;
    private readonly IDownloadDeviceFileAction _downloadDeviceFileAction;

    private readonly ILocalizeService _localizeService;

    [ImportingConstructor]
    public SearchUpdateDtmToLorveZaDialogViewModel( IDialogService dialogService,
                                                    ILocalizeService localizeService,
                                                    ILorveZaService lorveZaService,
                                                    IDownloadDeviceFileAction downloadDeviceFileAction ) :
      base( dialogService ) {
      _lorveZaService = lorveZaService;
      _localizeService = localizeService;
      _downloadDeviceFileAction = downloadDeviceFileAction;
      DownloadDtmEntries = new ObservableCollection<DownloadDtmEntry>();
    }

    /// <summary>
    /// GetDownloadDtmEntries also reads this value, so it has to be set before the entries are
    /// built.
    /// </summary>
    public bool HasMultipleProjectNodes {
      get { return _hasMultipleProjectNodes; }
      set {
        _hasMultipleProjectNodes = value;
        NotifyPropertyChanged( "HasMultipleProjectNodes" );
      }
    }

	public ICommand CancelCommand { get; set; }

    public ICommand InstallSelectedCommand { get; set; }

    public ICommand CheckedCommand { get; set; }
	 
    public Visibility DeviceCatalogueVisibility { get; set; }

    public Visibility NoDtmToUploadVisibility { get; set; }

    public Visibility ShowInstallAllSelectedButton { get; set; }

    public ObservableCollection<DownloadDtmEntry> DownloadDtmEntries {
      get;
      private set;
    }

    public DownloadDtmEntry FocusedDeviceEntry { get; set; }

	/// <summary>
	/// Expects exactly one argument, and it must be an IList&lt;INetworkInfo&gt;. Any other input
	/// returns early and leaves the entries, title and commands as they were.
	/// </summary>
	public override void Initialize( params object[] parameters ) {
      if ( parameters.Count() != 1 ) {
	      return;
      }

      var deviceNodes = parameters[0] as IList<INetworkInfo>;
      if (deviceNodes == null) {
	      return;
      }
	  
      // The count includes any root node, although GetDownloadDtmEntries skips root nodes, so a
      // root plus one device already counts as multiple.
      HasMultipleProjectNodes = deviceNodes.Count > 1;
      ShowInstallAllSelectedButton = HasMultipleProjectNodes ? Visibility.Visible : Visibility.Collapsed;

      // This has to come after HasMultipleProjectNodes is set, because that flag decides whether
      // each entry keeps its access command.
      var newList = GetDownloadDtmEntries(deviceNodes);

      DownloadDtmEntries.Clear();

      DownloadDtmEntries.AddRange(newList);


      if (newList.Any()) {
	      DeviceCatalogueVisibility = Visibility.Visible;
	      NoDtmToUploadVisibility = Visibility.Hidden;
      }
      else {
	      DeviceCatalogueVisibility = Visibility.Hidden;
	      NoDtmToUploadVisibility = Visibility.Visible;
      }

      Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "SearchUpdateDtmDialog_Title_Text");
      CancelCommand = new DelegateCommand( CloseDialog );
      // The command is enabled only while at least one entry is checked.
      InstallSelectedCommand = new SimpleCommand<object, object>(CanInstallSelected, InstallSelected);
      CheckedCommand = new DelegateCommand<object>( DeviceChecked );
    }

	  /// <summary>
	  /// Keeps at most one checked entry per device type name and vendor. When the focused entry
	  /// becomes checked, every other checked entry with the same name and vendor is unchecked, and
	  /// unchecking an entry does nothing here. obj must be an EventToCommandArgs whose
	  /// CommandParameter is the grid; the grid is refreshed so the cleared checkboxes show.
	  /// </summary>
	  private void DeviceChecked( object obj ) {
	    if ( FocusedDeviceEntry == null ) {
		    return;
	  }
	  
	  if ( FocusedDeviceEntry.HasChecked ) {
        foreach ( var downloadDtmEntry in DownloadDtmEntries ) {
          if ( downloadDtmEntry.DeviceTypeName == FocusedDeviceEntry.DeviceTypeName
               && downloadDtmEntry.DeviceVendor == FocusedDeviceEntry.DeviceVendor
               && FocusedDeviceEntry != downloadDtmEntry
               && downloadDtmEntry.HasChecked ) {
	          downloadDtmEntry.HasChecked = false;
          }
        }

        var gridControl = ( (EventToCommandArgs)obj ).CommandParameter as GridControl;
	      if ( gridControl != null ) {
          gridControl.RefreshData();
        }
	    }
	  }

	  /// <summary>
	  /// Reduces the checked entries to one per DevicePackageId, keeping the first in list order.
	  /// For example, three checked entries where two share a package give two entries to the
	  /// download action.
	  /// </summary>
	  private void InstallSelected( object parameter ) {
      var checkedDeviceTypeInfos = DownloadDtmEntries.Where( dtm => dtm.HasChecked ).ToList();
      var deviceTypeDic = new Dictionary<Guid, DownloadDtmEntry >();
      foreach ( var checkedDeviceInfo in checkedDeviceTypeInfos ) {
	    // A single checked entry without StoreDeviceTypeInfo stops the whole install, and the
	    // download action is not run.
	    if( checkedDeviceInfo.StoreDeviceTypeInfo == null ) {
		    return;
	    } 
	  
		if( !deviceTypeDic.ContainsKey( checkedDeviceInfo.StoreDeviceTypeInfo.DeviceType.DevicePackageId ) ) {
          deviceTypeDic.Add( checkedDeviceInfo.StoreDeviceTypeInfo.DeviceType.DevicePackageId, checkedDeviceInfo );
        }
      }

      _downloadDeviceFileAction.Run( deviceTypeDic.Values.ToList() );
    }

	  private bool CanInstallSelected( object parameter ) {
	    return DownloadDtmEntries.Count( dtm => dtm.HasChecked ) > 0;
	  }

    /// <summary>
    /// Skips root nodes. For each other node it asks for matching DTMs when none is installed and
    /// for newer ones when one is, then turns each result into an entry.
    /// </summary>
    private IList<DownloadDtmEntry> GetDownloadDtmEntries( IEnumerable<INetworkInfo> deviceNodes ) {
      var downloadDtmEntriesTemp = new List<DownloadDtmEntry>();
      foreach ( var node in deviceNodes ) {
        var deviceTypeInfosTemp = new List<StoreDeviceTypeInfo>();
        if (node.IsRootNode)
        {
          continue;
        }

        var tempList = new List<StoreDeviceTypeInfo>();
        if ( node.IsDtmNotInstalled ) {
          tempList.AddRange( _lorveZaService.GetMatchedDtmInfosFromLorveZa( node.DtmInfo ) );
        }
        else {
          tempList.AddRange( _lorveZaService.GetNewerDtmInfosFromLorveZa( node.DtmInfo ) );
        }

        // Drops repeats within one node's results, using the equality of StoreDeviceTypeInfo.
        foreach ( var item in tempList ) {
          if ( !deviceTypeInfosTemp.Contains( item ) ) {
            deviceTypeInfosTemp.Add( item );
          }
        }

        foreach ( var deviceTypeInfo in deviceTypeInfosTemp ) {
          // The device type id comes from the node's own TypeInfo rather than from the catalogue
          // result, so every entry built for one node shares it.
          var downloadDtmEntry = new DownloadDtmEntry
            (ServiceLocator.Current.GetInstance<ILorveZaDeviceTypeIdentificationHelper>().GenerateDeviceTypeId( node.DtmInfo.TypeInfo ),
             deviceTypeInfo, _downloadDeviceFileAction);
          downloadDtmEntry.DeviceTypeName = deviceTypeInfo.DeviceType.Name;
          downloadDtmEntry.DtmId = deviceTypeInfo.DeviceType.Id.ToString();
          downloadDtmEntry.DeviceCategory = deviceTypeInfo.DeviceType.Category.ToString();
          downloadDtmEntry.DeviceVendor = deviceTypeInfo.DeviceType.Vendor;
          downloadDtmEntry.DeviceVersion = deviceTypeInfo.DeviceType.Version;
          downloadDtmEntry.LorveZaState = _lorveZaService.CheckLorveZaState( node.DtmInfo, !node.IsDtmNotInstalled );
          var downloadDtmEntryTemp = downloadDtmEntry;

          if ( HasMultipleProjectNodes ) {
            downloadDtmEntryTemp.LorveZaAccessCommand = null;
          }

          // Across nodes, an entry is dropped if one with the same Key and Version is already
          // listed, so the first node to offer a given version wins.
          if ( !downloadDtmEntriesTemp.Any( dtm => dtm.StoreDeviceTypeInfo.Key == deviceTypeInfo.Key && dtm.StoreDeviceTypeInfo.DeviceType.Version == deviceTypeInfo.DeviceType.Version ) ) {
            downloadDtmEntriesTemp.Add( downloadDtmEntryTemp );
          }
        }
      }

      return downloadDtmEntriesTemp;
    }
  }
}
