/*
 * Keeps the display values for one DTM node in a network view and raises a change notification for
 * each, so the node can be bound in WPF. The data comes in two steps. The constructor stores the
 * list item and the DTM info. Initialize then stores the network info service, parent id, channel
 * and DTM id, and copies the DTM info values. UpdateDtmListItemInfo later copies state and tag
 * from the list item, works out type, protocol and address through the service, and builds a tag
 * when none is set. Notes go both ways: setting DtmNotes writes the "Notes" custom attribute of
 * the list item, and UpdateDtmNotes reads it back. Initialize must run before any method that uses
 * the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Cinch;
using Fdt.Dtm;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using CommonServiceLocator;

namespace MelmeNix.Application.ApplicationViews.Model
{
	/// <summary>
	/// Implements INetworkInfo.
	/// </summary>
	[Export(typeof(INetworkInfo))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class NetworkInfo : NotifyPropertyChangedBase, INetworkInfo
	{
		/// <summary>
		/// Key of the custom attribute on the list item that holds the notes. UpdateDtmNotes reads
		/// this key and SetDtmNotes writes it.
		/// </summary>
		public const string AttributeNotes = "Notes";

		protected const string SortingOrderInfoAttribute = "FCA_SortingOrderInfoAttribute";

		private readonly ILocalizeService _localizeService;
		/// <summary>
		/// Each args object is built once from a property expression, so it follows the property
		/// name. Setters pass these ready-made args instead of a name string.
		/// </summary>
		private readonly PropertyChangedEventArgs _addressArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.Address);
		private readonly PropertyChangedEventArgs _busAddressForSortingArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.BusAddressForSorting);
		private readonly PropertyChangedEventArgs _channelArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.Channel);
		private readonly PropertyChangedEventArgs _deviceDateArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DeviceDate);
		private readonly PropertyChangedEventArgs _deviceNameArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DeviceName);
		private readonly PropertyChangedEventArgs _deviceTypeArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DeviceType);
		private readonly PropertyChangedEventArgs _deviceVendorArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DeviceVendor);
		private readonly PropertyChangedEventArgs _deviceVersionArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DeviceVersion);
		private readonly PropertyChangedEventArgs _dtmDateArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmDate);
		private readonly PropertyChangedEventArgs _dtmSmallIconArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmSmallIcon);
		private readonly PropertyChangedEventArgs _dtmLargeIconArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmLargeIcon);
		private readonly PropertyChangedEventArgs _dtmIdArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmId);
		private readonly PropertyChangedEventArgs _dtmNameArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmName);
		private readonly PropertyChangedEventArgs _dtmNotesArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmNotes);
		private readonly PropertyChangedEventArgs _dtmStateArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmState);
		private readonly PropertyChangedEventArgs _dtmVendorArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmVendor);
		private readonly PropertyChangedEventArgs _fdtVersionArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.FdtVersion);
		private readonly PropertyChangedEventArgs _parentDtmIdArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.ParentDtmId);
		private readonly PropertyChangedEventArgs _progressArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.Progress);
		private readonly PropertyChangedEventArgs _progressVisibilityArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.ProgressVisibility);
		private readonly PropertyChangedEventArgs _protocolArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.Protocol);
		private readonly PropertyChangedEventArgs _activeProtocolArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.ActiveProtocol);
		private readonly PropertyChangedEventArgs _stateArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.State);
		private readonly PropertyChangedEventArgs _isNodeChangedArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.IsNodeChanged);
		private readonly PropertyChangedEventArgs _isDtmUnInstalledArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.IsDtmNotInstalled);
		private readonly PropertyChangedEventArgs _sortOrderArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.SortOrder);
		private readonly PropertyChangedEventArgs _tagArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.Tag);
		/// <summary>
		/// The setters of IsNodeChanged, DeviceName and Tag raise this, because Summary has no
		/// setter of its own.
		/// </summary>
		private readonly PropertyChangedEventArgs _summaryArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.Summary);
		private readonly PropertyChangedEventArgs _dtmVersionArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.DtmVersion);
		private readonly PropertyChangedEventArgs _isSelectedArgs = ObservableHelper.CreateArgs<NetworkInfo>(args => args.IsSelected);

		/// <summary>
		/// Set only by Initialize and null until then. InitializeDtmInfo (when DtmInfo is not
		/// null), UpdateTypeInfo and the address helpers all use it without a null check.
		/// </summary>
		private INetworkInfoService _networkInfoService;

		/// <summary>
		///  The channel which belongs to this dtm.
		/// </summary>
		private string _channel;

		/// <summary>
		///   The device date.
		/// </summary>
		private string _deviceDate;

		/// <summary>
		///   The device name.
		/// </summary>
		private string _deviceName;

		/// <summary>
		/// The device type.
		/// </summary>
		private string _deviceType;

		/// <summary>
		/// The vendor name.
		/// </summary>
		private string _deviceVendor;

		/// <summary>
		/// A address string which is showed on the Data Management dialog.
		/// </summary>
		private string _address;

		/// <summary>
		/// Determines if the corresponding device needs to be re-initialized.
		/// </summary>
		private bool _isNodeChanged;

		/// <summary>
		/// The device version.
		/// </summary>
		private CustomVersion _deviceVersion;

		/// <summary>
		///  The DTM date.
		/// </summary>
		private string _dtmDate;

		/// <summary>
		///   The DTM version.
		/// </summary>
		private CustomVersion _dtmVersion;

		/// <summary>
		/// Tree node small icon.
		/// </summary>
		private ImageSource _dtmSmallIcon;

		/// <summary>
		///  Tree node large icon.
		/// </summary>
		private ImageSource _dtmLargeIcon;

		/// <summary>
		///  The unique id of this DTM. This is unique across all the DTMs.
		/// </summary>
		private string _dtmId;

		/// <summary>
		///  The name of a DTM.
		/// </summary>
		private string _dtmName;

		/// <summary>
		///  The comment which the user enters manually by typing inside the DTM.
		/// </summary>
		private string _dtmNotes;

		/// <summary>
		///  DTM Vendor.
		/// </summary>
		private string _dtmVendor;

		/// <summary>
		///  FDT Version.
		/// </summary>
		private CustomVersion _fdtVersion;

		/// <summary>
		///  The DTM id of the corresponding parent node.
		/// </summary>
		private string _parentDtmId;

		/// <summary>
		///  The progress percent.
		/// </summary>
		private int _progress;

		/// <summary>
		///  The visibility of the progress bar.
		/// </summary>
		private Visibility _progressVisibility;

		/// <summary>
		///  All protocols of the DTM.
		///  WPF binding does not work well with INotifyCollectionChanged, so using single string here.
		/// </summary>
		private string _protocol;

		/// <summary>
		///  The active protocols. 
		///  WPF binding does not work well with INotifyCollectionChanged, so using single string here.
		/// </summary>
		private string _activeProtocol;

		/// <summary>
		///  The state of a DTM. 
		/// </summary>
		private DTMStateEnum _state;

		/// <summary>
		///  Node display name.
		/// </summary>
		private string _tag;

		/// <summary>
		/// The constructor fills this from the list item without a notification. OnDtmInfoUpdated
		/// later updates it through the property, which does notify.
		/// </summary>
		private bool _isDtmNotInstalled;

		private bool _isSelected;

		private long _sortOrder;

		/// <summary>
		/// Sort key taken from the custom bus address. It is kept apart from the display Address,
		/// and both are cleared together when no address is found.
		/// </summary>
		private string _busAddressForSorting;

		/// <summary>
		/// Both dtmListItem and dtmInfo may be null; NetworkRootNode passes null for dtmInfo. The
		/// constructor does not call Initialize, so the service and DTM id stay unset until that
		/// call.
		/// </summary>
		public NetworkInfo(ILocalizeService localizeService, IDTMListItem dtmListItem, IDtmInfo dtmInfo)
		{
			_localizeService = localizeService;

			_state = DTMStateEnum.NotRunning;
			_progressVisibility = Visibility.Collapsed;

			DtmListItem = dtmListItem;
			DtmInfo = dtmInfo;

			IsRootNode = false;

			// This to prevent from being triggered during the initilization process
			if (DtmListItem != null)
			{
				// With a null list item the flag keeps its default of false.
				_isDtmNotInstalled = !DtmListItem.IsInstalled;
			}
		}

		public Guid LastActivedDockingWindowUniqueId { get; set; }

		public string AutomationId { get; set; }

		/// <summary>
		/// Like most setters here, it compares before it assigns, so bindings are told only about a
		/// real change.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					NotifyPropertyChanged(_isSelectedArgs);
				}
			}
		}

		/// <summary>
		/// Always false in this class. NetworkRootNode sets it to true in its constructor.
		/// </summary>
		public bool IsRootNode { get; protected set; }

		/// <summary>
		/// Computed on each read and never notified. With version text V and date D the result is
		/// "V / D". Without a date it is just V. With a null version and date D it is " / D".
		/// </summary>
		public string DisplayedDeviceVersion
		{
			get
			{
				string deviceVersion = DeviceVersion == null ? string.Empty : DeviceVersion.ToString();
				if (!string.IsNullOrEmpty(DeviceDate))
				{
					return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} / {1}", deviceVersion, DeviceDate);
				}

				return deviceVersion;
			}
		}

		/// <summary>
		/// Looks up both localized strings on each read and returns the "No" text unless
		/// IsNodeChanged is true. No notification is raised for this property.
		/// </summary>
		public string IsNodeChangedForDisplay
		{
			get
			{
				string isNodeChangedForDisplay = _localizeService.GetLocalizedStringByKey(ResourceCategory.Common, "MessageBox_Text_Yes");
				string failedStringForNo = _localizeService.GetLocalizedStringByKey(ResourceCategory.Common, "MessageBox_Text_No");

				if (!IsNodeChanged)
				{
					return failedStringForNo;
				}

				return isNodeChangedForDisplay;
			}
		}

		/// <summary>
		/// Raises Summary as well as its own change.
		/// </summary>
		public bool IsNodeChanged 
		{
			get { return _isNodeChanged; }
			set
			{
				if (_isNodeChanged != value)
				{
					_isNodeChanged = value;
					NotifyPropertyChanged(_isNodeChangedArgs);
					NotifyPropertyChanged(_summaryArgs);
				}
			}
		}

		public string BusAddressForSorting
		{
			get { return _busAddressForSorting; }
			set
			{
				if (_busAddressForSorting != value)
				{
					_busAddressForSorting = value;
					NotifyPropertyChanged(_busAddressForSortingArgs);
				}
			}
		}

		public string Address
		{
			get { return _address; }
			set
			{
				if (_address != value)
				{
					_address = value;
					NotifyPropertyChanged(_addressArgs);
				}
			}
		}

		public string Channel
		{
			get { return _channel; }
			set
			{
				if (_channel != value)
				{
					_channel = value;
					NotifyPropertyChanged(_channelArgs);
				}
			}
		}

		public string DeviceDate
		{
			get { return _deviceDate; }
			set
			{
				if (_deviceDate != value)
				{
					_deviceDate = value;
					NotifyPropertyChanged(_deviceDateArgs);
				}
			}
		}

		/// <summary>
		/// Also raises Summary on change.
		/// </summary>
		public string DeviceName
		{
			get { return _deviceName; }
			set
			{
				if (_deviceName != value)
				{
					_deviceName = value;
					NotifyPropertyChanged(_deviceNameArgs);
					NotifyPropertyChanged(_summaryArgs);
				}
			}
		}

		public string DeviceType
		{
			get { return _deviceType; }
			set
			{
				if (_deviceType != value)
				{
					_deviceType = value;
					NotifyPropertyChanged(_deviceTypeArgs);
				}
			}
		}

		public string DeviceVendor
		{
			get { return _deviceVendor; }
			set
			{
				if (_deviceVendor != value)
				{
					_deviceVendor = value;
					NotifyPropertyChanged(_deviceVendorArgs);
				}
			}
		}

		/// <summary>
		/// Uses the private Equals overload, which compares by value. InitializeDtmInfo wraps the
		/// same version in a new CustomVersion on each call, and this check stops that from raising
		/// a change when the value is equal.
		/// </summary>
		public CustomVersion DeviceVersion
		{
			get { return _deviceVersion; }
			set
			{
				if (!Equals(_deviceVersion, value))
				{
					_deviceVersion = value;
					NotifyPropertyChanged(_deviceVersionArgs);
				}
			}
		}

		public string DtmDate
		{
			get { return _dtmDate; }
			set
			{
				if (_dtmDate != value)
				{
					_dtmDate = value;
					NotifyPropertyChanged(_dtmDateArgs);
				}
			}
		}

		/// <summary>
		/// Unlike most setters, this one and DtmSmallIcon assign and notify on every set, even when
		/// the value is the same.
		/// </summary>
		public ImageSource DtmLargeIcon
		{
			get { return _dtmLargeIcon; }
			set
			{
				_dtmLargeIcon = value;
				NotifyPropertyChanged(_dtmLargeIconArgs);
			}
		}

		public ImageSource DtmSmallIcon
		{
			get { return _dtmSmallIcon; }
			set
			{
				_dtmSmallIcon = value;
				NotifyPropertyChanged(_dtmSmallIconArgs);
			}
		}

		public string DtmId
		{
			get { return _dtmId; }
			set
			{
				if (_dtmId != value)
				{
					_dtmId = value;
					NotifyPropertyChanged(_dtmIdArgs);
				}
			}
		}

		public IDTMListItem DtmListItem { get; private set; }

		public IDtmInfo DtmInfo { get; set; }

		public string DtmName
		{
			get { return _dtmName; }
			set
			{
				if (_dtmName != value)
				{
					_dtmName = value;
					NotifyPropertyChanged(_dtmNameArgs);
				}
			}
		}

		public CustomVersion DtmVersion
		{
			get { return _dtmVersion; }
			set
			{
				if (!Equals(_dtmVersion, value))
				{
					_dtmVersion = value;
					NotifyPropertyChanged(_dtmVersionArgs);
				}
			}
		}

		/// <summary>
		/// Storage is written first through SetDtmNotes, and only then are the field and the
		/// notification updated. If SetDtmNotes throws, the field keeps its old value and no change
		/// is raised.
		/// </summary>
		public string DtmNotes
		{
			get { return _dtmNotes; }
			set
			{
				if (_dtmNotes != value)
				{
					SetDtmNotes(value);
					_dtmNotes = value;

					NotifyPropertyChanged(_dtmNotesArgs);
				}
			}
		}

		/// <summary>
		/// Asks the service locator for the state service on each read and returns its text for
		/// State. The State setter raises this property too.
		/// </summary>
		public string DtmState
		{
			get
			{
				IDtmStateService dtmStateService = ServiceLocator.Current.GetInstance<IDtmStateService>();
				return dtmStateService.GetStateInformation(State);
			}
		}

		public string DtmVendor
		{
			get { return _dtmVendor; }
			set
			{
				if (_dtmVendor != value)
				{
					_dtmVendor = value;
					NotifyPropertyChanged(_dtmVendorArgs);
				}
			}
		}

		public CustomVersion FdtVersion
		{
			get { return _fdtVersion; }
			set
			{
				if (!Equals(_fdtVersion, value))
				{
					_fdtVersion = value;
					NotifyPropertyChanged(_fdtVersionArgs);
				}
			}
		}

		public string ParentDtmId
		{
			get { return _parentDtmId; }
			set
			{
				if (_parentDtmId != value)
				{
					_parentDtmId = value;
					NotifyPropertyChanged(_parentDtmIdArgs);
				}
			}
		}

		/// <summary>
		/// The stored value is not clamped; only the getter limits it to 0..100. Setting 150 stores
		/// 150 and reads back as 100. Setting 120 afterwards still raises a change, even though the
		/// value read stays 100.
		/// </summary>
		public int Progress
		{
			get
			{
				int adjustedProgress = _progress;
				if (_progress < 0)
				{
					adjustedProgress = 0;
				}

				if (_progress > 100)
				{
					adjustedProgress = 100;
				}

				return adjustedProgress;
			}

			set
			{
				if (_progress != value)
				{
					_progress = value;
					NotifyPropertyChanged(_progressArgs);
				}
			}
		}

		public Visibility ProgressVisibility
		{
			get { return _progressVisibility; }
			set
			{
				if (_progressVisibility != value)
				{
					_progressVisibility = value;
					NotifyPropertyChanged(_progressVisibilityArgs);
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the device is under a ongoing operation.
		/// </summary>
		public bool IsUnderProgressOperation { get; set; }

		/// <summary>
		///  All protocols of the DTM.
		/// </summary>
		public string Protocol
		{
			get { return _protocol; }
			set
			{
				if (_protocol != value)
				{
					_protocol = value;
					NotifyPropertyChanged(_protocolArgs);
				}
			}
		}

		/// <summary>
		/// The active protocols.
		/// </summary>
		public string ActiveProtocol
		{
			get { return _activeProtocol; }
			set
			{
				if (_activeProtocol != value)
				{
					_activeProtocol = value;
					NotifyPropertyChanged(_activeProtocolArgs);
				}
			}
		}

		/// <summary>
		/// Raises DtmState as well, because that text is derived from State.
		/// </summary>
		public DTMStateEnum State
		{
			get { return _state; }
			set
			{
				if (_state != value)
				{
					_state = value;
					NotifyPropertyChanged(_stateArgs);
					NotifyPropertyChanged(_dtmStateArgs);
				}
			}
		}

		public string Tag
		{
			get { return _tag; }
			set
			{
				if (_tag != value)
				{
					_tag = value;
					NotifyPropertyChanged(_tagArgs);
					NotifyPropertyChanged(_summaryArgs);
				}
			}
		}

		/// <summary>
		/// Same as Tag. The setters that raise _summaryArgs are what keep bindings in step.
		/// </summary>
		public string Summary
		{
			get { return Tag; }
		}

		public bool IsDtmNotInstalled
		{
			get { return _isDtmNotInstalled; }
			set
			{
				if (_isDtmNotInstalled != value)
				{
					_isDtmNotInstalled = value;
					NotifyPropertyChanged(_isDtmUnInstalledArgs);
				}
			}
		}

		public long SortOrder
		{
			get { return _sortOrder; }
			set
			{
				if (_sortOrder != value)
				{
					_sortOrder = value;
					NotifyPropertyChanged(_sortOrderArgs);
				}
			}
		}

		public long OriginalOrder { get; set; }

		/// <summary>
		/// Handle DTMInfo notify from DtmInformationService.
		/// </summary>
		/// <param name="dtmInfoService">Comes from NetworkInfoService</param>
		public void OnDtmInfoUpdated(IDtmInfoService dtmInfoService)
		{
			// Does nothing without a list item. If the service returns null DtmInfo,
			// InitializeDtmInfo returns early and the earlier device and DTM values stay.
			if (DtmListItem != null)
			{
				DtmInfo = dtmInfoService.GetDtmInfo(DtmListItem);
				InitializeDtmInfo();
				IsDtmNotInstalled = !DtmListItem.IsInstalled;
			}
		}

		/// <summary>
		/// Null until a tag has been set.
		/// </summary>
		public override string ToString()
		{
			return Tag;
		}

		/// <summary>
		/// Check the notes of <see cref="DtmListItem"/>
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "value",
			Justification = "Intuitive in this context.")]
		public virtual void UpdateDtmNotes()
		{
			// The empty string goes through the DtmNotes setter. In the base class SetDtmNotes
			// returns at once when there is no list item.
			if (DtmListItem == null)
			{
				DtmNotes = string.Empty;
				return;
			}

			ICustomAttributes attributes = DtmListItem.CustomAttributes;

			// The value read goes back through the DtmNotes setter. SetDtmNotes then finds the
			// attribute already holds it and does not write it again.
			DtmNotes = attributes.Exists(AttributeNotes)
				? attributes[AttributeNotes]
				: string.Empty;
		}

		/// <summary>
		/// Writes the fields directly, so no notifications are raised for parent id, channel,
		/// progress or DTM id. The service is stored before InitializeDtmInfo is called, because
		/// that call uses it for the DTM version.
		/// </summary>
		internal void Initialize(INetworkInfoService networkInfoService, string parentNodeId, string channelValue, string automationId)
		{
			_networkInfoService = networkInfoService;
			_parentDtmId = parentNodeId;
			_channel = channelValue;
			_progress = 0;
			if (DtmListItem != null)
			{
				_dtmId = DtmListItem.DTMID;
			}

			AutomationId = automationId;
			InitializeDtmInfo();
		}

		/// <summary>
		/// Swaps in a newer list item for the same DTM. It throws on null arguments, on a node
		/// built without a list item, and on a different DTMID. DtmInfo is not refreshed here;
		/// dtmInfoService is only checked for null.
		/// </summary>
		internal void UpdateDtmListItem(IDTMListItem listItem, IDtmInfoService dtmInfoService)
		{
			if (listItem == null)
			{
				throw new ArgumentNullException("listItem");
			}

			if (dtmInfoService == null)
			{
				throw new ArgumentNullException("dtmInfoService");
			}

			if (DtmListItem == null)
			{
				throw new InvalidOperationException("Update could only be executed on a initialized node.");
			}

			if (DtmListItem.DTMID != listItem.DTMID)
			{
				throw new InvalidOperationException("The update should be performed between two DTMs with same ID.");
			}

			DtmListItem = listItem;

			UpdateDtmListItemInfo();
		}

		/// <summary>
		/// State and Tag are copied first. UpdateTypeInfo then fills ActiveProtocol and Address,
		/// which the fallback tag below needs, so this order must stay.
		/// </summary>
		internal void UpdateDtmListItemInfo()
		{
			if (DtmListItem == null)
			{
				return;
			}

			State = DtmListItem.DTMState;
			Tag = DtmListItem.TAG;

			UpdateTypeInfo();

			// Calculate the tag.
			if (string.IsNullOrWhiteSpace(Tag))
			{
				// Channel wins over the active protocol. For example, with an empty Channel,
				// ActiveProtocol "P", Address "5" and DeviceName "N", the tag becomes "<P : 5> N".
				string nonEmptyChannel = string.IsNullOrWhiteSpace(Channel) ? ActiveProtocol : Channel;

				if (!string.IsNullOrWhiteSpace(nonEmptyChannel) && !string.IsNullOrWhiteSpace(Address))
				{
					Tag = "<" + nonEmptyChannel + " : " + Address + "> " + DeviceName;
				}
				else if (!string.IsNullOrWhiteSpace(nonEmptyChannel))
				{
					Tag = "<" + nonEmptyChannel + "> " + DeviceName;
				}
				else if (!string.IsNullOrWhiteSpace(Address))
				{
					Tag = "<" + Address + "> " + DeviceName;
				}
				else
				{
					// Tag becomes null here when DeviceName is null.
					Tag = DeviceName;
				}
			}
		}

		/// <summary>
		/// Stores the notes in the list item's custom attributes. An existing entry is overwritten
		/// only when the value differs; a missing one is added. NetworkRootNode overrides this to
		/// write the project description.
		/// </summary>
		protected virtual void SetDtmNotes(string value)
		{
			if (DtmListItem == null)
			{
				// Connecting Item, Nothing to do.
				return;
			}

			ICustomAttributes attributes = DtmListItem.CustomAttributes;
			if (attributes.Exists(AttributeNotes))
			{
				if (attributes[AttributeNotes] != value)
				{
					attributes[AttributeNotes] = value;
				}
			}
			else
			{
				attributes.Add(AttributeNotes, value, true);
			}
		}

		/// <summary>
		/// Two nulls count as equal and one null counts as unequal. Otherwise CompareTo decides.
		/// The version setters' Equals calls bind to this overload.
		/// </summary>
		private static bool Equals(CustomVersion a, CustomVersion b)
		{
			if (a == null || b == null)
			{
				return a == b;
			}

			return a.CompareTo(b) == 0;
		}

		/// <summary>
		/// Returns early when DtmInfo is null. Otherwise it copies each value through the property
		/// setters, so only values that changed raise notifications.
		/// </summary>
		public void InitializeDtmInfo()
		{
			// In case when the Initializing item update or kill is clicked,
			// the DTMInfo will be null, here we need to return directly.
			if (DtmInfo == null)
			{
				return;
			}

			DeviceName = DtmInfo.DeviceName;
			DeviceVendor = DtmInfo.DeviceVendor;
			DeviceVersion = new CustomVersion(DtmInfo.DeviceVersion);
			DtmDate = DtmInfo.DtmDate;
			DtmName = DtmInfo.DtmName;
			DtmVendor = DtmInfo.DtmVendor;
			DtmVersion = new CustomVersion(_networkInfoService.GetDtmVersion(DtmInfo));
			FdtVersion = new CustomVersion(DtmInfo.FdtVersion);
		}

		/// <summary>
		/// Called only after UpdateDtmListItemInfo has checked that DtmListItem is not null. When
		/// type info is missing, the earlier type, protocol and address values are left as they
		/// were.
		/// </summary>
		private void UpdateTypeInfo()
		{
			ITypeInfoProvider typeInfo = DtmListItem.DTMTypeInfo;

			if (typeInfo == null)
			{
				return;
			}

			DeviceType = _networkInfoService.GetCategoryName(typeInfo.DTMType);
			DeviceDate = typeInfo.Date;
			Protocol = _networkInfoService.GetAllProtocolsName(DtmListItem);

			BusProtocol busProtocol = null;

			// The first active protocol, if there is one, decides the address. Without one, a
			// Communication DTM searches its supported protocols.
			IReadOnlyCollection<BusProtocol> protocols = DtmListItem.GetActiveProtocols();

			if (protocols != null)
			{
				busProtocol = DtmListItem.GetActiveProtocols().FirstOrDefault();
			}

			if (busProtocol != null)
			{
				UpdateAddressWithActiveProtocol(busProtocol);
				return;
			}

			if (typeInfo.DTMType == DtmCategory.Communication)
			{
				UpdateAddressForCommunicationDtm();
				return;
			}

			// When there is no active protocol and the DTM is not a Communication DTM, the address
			// fields are cleared.
			ActiveProtocol = string.Empty;
			Address = string.Empty;
			BusAddressForSorting = string.Empty;
		}

		/// <summary>
		/// Both Address and BusAddressForSorting come from the same custom bus address, so they
		/// always agree. When the lookup returns null, both are empty.
		/// </summary>
		private void UpdateAddressWithActiveProtocol(BusProtocol activeProtocol)
		{
			ActiveProtocol = _networkInfoService.GetProtocolName(activeProtocol);
			ICustomBusAddress customBusAddress = _networkInfoService.GetCustomBusAddress(DtmListItem, activeProtocol.ProtocolId);
			if (customBusAddress == null)
			{
				Address = string.Empty;
				BusAddressForSorting = string.Empty;
			}
			else
			{
				Address = customBusAddress.DisplayAddress;
				BusAddressForSorting = customBusAddress.SortAddress;
			}
		}

		/// <summary>
		/// Supported protocols are tried in their order, and the first one that gives a custom bus
		/// address is used.
		/// </summary>
		private void UpdateAddressForCommunicationDtm()
		{
			ICustomBusAddress customBusAddress = null;

			IReadOnlyCollection<BusProtocol> supportedProtocols = DtmListItem.DTMTypeInfo.SupportedProtocols;
			if (supportedProtocols != null)
			{
				foreach (BusProtocol protocol in supportedProtocols)
				{
					customBusAddress = _networkInfoService.GetCustomBusAddress(DtmListItem, protocol.ProtocolId);
					if (customBusAddress != null)
					{
						break;
					}
				}
			}

			if (customBusAddress == null)
			{
				// Last attempt, using Guid.Empty as the protocol id.
				customBusAddress = _networkInfoService.GetCustomBusAddress(DtmListItem, Guid.Empty);
			}

			// ActiveProtocol is set to the whole Protocol string, not to one protocol name.
			ActiveProtocol = Protocol;
			Address = customBusAddress == null ? string.Empty : customBusAddress.DisplayAddress;
			BusAddressForSorting = customBusAddress == null ? string.Empty : customBusAddress.SortAddress;
		}
	}
}
