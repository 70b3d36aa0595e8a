using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Xml;
using Cinch;
using DevExpress.Data.Filtering;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Filter for the device catalogue.
    /// </summary>
    [Export(typeof(IDeviceCatalogueFilter))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeviceCatalogueFilter : NotifyPropertyChangedBase, IDeviceCatalogueFilter
    {
        /// <summary>
        /// These element names are the keys in the persisted filter XML. Renaming them means
        /// settings saved earlier are no longer read back.
        /// </summary>
        private const string DeviceFilterRootNodeName = "DeviceFilterRootNodeName";

        private const string FilterOnAllowedSettingElementName = "FilterOnAllowedSetting";

        private readonly IUserSettings _userSettings;

        private readonly ICursorStateService _cursorStateService;
        private readonly IUserAccountService _userAccountService;

        private readonly PropertyChangedEventArgs _dataFilterArgs = ObservableHelper.CreateArgs<DeviceCatalogueFilter>(args => args.DataFilter);
        private readonly PropertyChangedEventArgs _useFilterOnAllowedArgs = ObservableHelper.CreateArgs<DeviceCatalogueFilter>(args => args.UseFilterOnAllowed);
        private readonly PropertyChangedEventArgs _isFilterOnAllowedEnableArgs = ObservableHelper.CreateArgs<DeviceCatalogueFilter>(args => args.IsFilterOnAllowedEnable);

        private CriteriaOperator _dataFilter;
        private bool _useFilterOnAllowed;
        private bool _isFilterOnAllowedEnable;
        /// <summary>
        /// Set while UpdateFilter itself writes DataFilter. This stops the setter from recomputing
        /// UseFilterOnAllowed from a half-built filter.
        /// </summary>
        private bool _setFilterByViewModel;

        /// <summary>
        /// Holds the filter state from before the user lost add rights, so that state can be put
        /// back when the rights return.
        /// </summary>
        private bool _useFilterOnAllowedPreviousSetting;
        private bool _isFilterOnAllowedEnablePreviousSetting;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogueFilter"/> class.
        /// </summary>
        /// <param name="userSettings">The user settings.</param>
        /// <param name="userAccountService">Instance of user account service.</param>
        /// <param name="cursorStateService">Instance of cursor state service.</param>
        [ImportingConstructor]
        public DeviceCatalogueFilter(IUserSettings userSettings, IUserAccountService userAccountService, ICursorStateService cursorStateService)
        {
            this.FilterOnAllowedCommand = new SimpleCommand<object, object>(this.CanOperate, this.FilterOnAllowed);
            this._userSettings = userSettings;
            this._userAccountService = userAccountService;
            // The toggle starts out enabled. It is only switched off in the read-only handler.
            this._isFilterOnAllowedEnable = true;
            // Subscribes to a process-wide singleton for the whole life of this shared part.
            ReadOnlyHelper.GetInstance().ReadOnlyChanged += this.DeviceCatalogueFilter_ReadOnlyChanged;
            this._cursorStateService = cursorStateService;
        }

        /// <summary>
        /// An event when filter on allowed was changed.
        /// </summary>
        public event EventHandler FilterOnAllowedChanged = (a, b) => { };

        /// <summary>
        /// Gets or sets the state for filtering on allowed devices.
        /// </summary>
        public ICommand FilterOnAllowedCommand { get; set; }

        /// <summary>
        /// See summary in interface.
        /// </summary>
        public bool IsResettingOrRestoringLayout { get; set; }

        /// <summary>
        /// The data filter.
        /// </summary>
        public CriteriaOperator DataFilter
        {
            get
            {
                return this._dataFilter;
            }

            set
            {
                this._dataFilter = value;
                // A filter set from outside, for example by the grid's own filter editor, updates
                // the toggle state to match whether the add-button condition is present.
                if (!this._setFilterByViewModel)
                {
                    this.UpdateFilterButtonStates();
                }
            }
        }

        /// <summary>
        /// Indicates whether the filter on allowed devices is applied.
        /// </summary>
        public bool UseFilterOnAllowed
        {
            get
            {
                return this._useFilterOnAllowed;
            }

            set
            {
                if (this._useFilterOnAllowed == value)
                {
                    return;
                }

                // Changes are written to user settings only for users who may add, and not during
                // a layout reset or restore. Otherwise forced or restored values would overwrite
                // the user's stored preference.
                if (!this.IsResettingOrRestoringLayout && this.IsUserRoleAllowedToAdd())
                {
                    this._userSettings.IsFilterOnAllowed = value;
                }

                this._useFilterOnAllowed = value;
                this.NotifyPropertyChanged(this._useFilterOnAllowedArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the filter on allowed status change is enabled.
        /// </summary>
        public bool IsFilterOnAllowedEnable
        {
            get
            {
                return this._isFilterOnAllowedEnable;
            }

            set
            {
                if (this._isFilterOnAllowedEnable == value)
                {
                    return;
                }

                this._isFilterOnAllowedEnable = value;
                this.NotifyPropertyChanged(this._isFilterOnAllowedEnableArgs);
                ((SimpleCommand<object, object>)this.FilterOnAllowedCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the state of the add button filter operator.
        /// </summary>
        /// <value>
        /// The state of the add button.
        /// </value>
        private InOperator AddButtonFilter
        {
            get
            {
                // This is an IN condition on AddButtonState over a one-element array holding the
                // enum's default value.
                return new InOperator("AddButtonState", new AddButtonState[1]);
            }
        }

        /// <summary>
        /// Gets the state of the add button binary operator.
        /// </summary>
        /// <value>
        /// The state of the add button.
        /// </value>
        private BinaryOperator AddButtonBinaryFilter
        {
            get
            {
                // An equivalent filter may come in as a binary equals on AddButtonState.Normal, so
                // both forms are recognised.
                return new BinaryOperator("AddButtonState", AddButtonState.Normal);
            }
        }

        private bool CanOperate(object arg)
        {
            return this.IsFilterOnAllowedEnable;
        }

        private void FilterOnAllowed(object obj)
        {
            // Flips the toggle first, then rebuilds DataFilter, then raises the event, so
            // listeners see the filter that is already updated.
            this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                this.UseFilterOnAllowed = !this.UseFilterOnAllowed;
                this.UpdateFilter();

                this.FilterOnAllowedChanged(this, EventArgs.Empty);
            });
        }

        private void UpdateFilterButtonStates()
        {
            // Detection compares the filter's text form. Any condition whose text contains either
            // operator string counts as the filter being on.
            var dataFilter = this.DataFilter == null ? string.Empty : this.DataFilter.ToString();
            string filterAttribute = this.AddButtonFilter.ToString();
            string filterAttribute2 = this.AddButtonBinaryFilter.ToString();
            this.UseFilterOnAllowed = dataFilter.Contains(filterAttribute) || dataFilter.Contains(filterAttribute2);
        }

        /// <summary>
        /// Check whether AddButtonFilter is already applied in the current Filter. 
        /// This is required to avoid repetitive application of the AddButton filter.
        /// </summary>
        /// <returns>Excess AddButton filter condition in the current filter expression.</returns>
        private bool IsAddButtonFilterAlreadyInDataFilter()
        {
            string dataFilter = this.DataFilter == null ? string.Empty : this.DataFilter.ToString();
            string filterAttributeInOperator = this.AddButtonFilter.ToString();
            string filterAttributeBinaryOperator = this.AddButtonBinaryFilter.ToString();

            // Returns true when DataFilter already matches the toggle: the condition is present
            // when the toggle is on, or absent when it is off. In that case UpdateFilter has
            // nothing to change.
            if (this.UseFilterOnAllowed)
            {
                return dataFilter.Contains(filterAttributeInOperator) ||
                       dataFilter.Contains(filterAttributeBinaryOperator);
            }

            return !dataFilter.Contains(filterAttributeInOperator) &&
                   !dataFilter.Contains(filterAttributeBinaryOperator);
        }

        /// <summary>
        /// Updates the filter.
        /// </summary>
        public void UpdateFilter()
        {
            if (this.IsAddButtonFilterAlreadyInDataFilter())
            {
                this.UpdatePropertyChanged();
                return;
            }

            this._setFilterByViewModel = true;

            if (this.UseFilterOnAllowed)
            {
                // Any existing AddButtonState condition is removed first, so that &= adds exactly
                // one of them.
                this.RemoveNotAllowedFilter();
                // The &= combines with the existing filter. With a null filter the result is just
                // AddButtonFilter.
                this.DataFilter &= this.AddButtonFilter;
                this.UpdatePropertyChanged();
                return;
            }

            // This point is reached only when the condition is present, so DataFilter is not null
            // here.
            if (string.IsNullOrEmpty(this.DataFilter.ToString()))
            {
                this.UpdatePropertyChanged();
                return;
            }

            var operators = this.DataFilter as GroupOperator;
            if (operators == null)
            {
                // A filter that is not a group but contains the condition is the condition alone,
                // so clearing the filter removes it.
                this.DataFilter = null;
                this.UpdatePropertyChanged();
                return;
            }

            var filters = operators.Operands;
            if (filters == null || !filters.Any())
            {
                this.UpdatePropertyChanged();
                return;
            }

            // Removal relies on the operator's value equality with freshly built IN and binary
            // operators, so both equivalent forms are removed.
            filters.Remove(this.AddButtonFilter);
            filters.Remove(this.AddButtonBinaryFilter);
            // A group left with one operand is unwrapped to that operand.
            if (filters.Count == 1)
            {
                this.DataFilter = filters[0];
                this.UpdatePropertyChanged();
                return;
            }

            // The remaining operands are rebuilt into an And group. Any other operator type the
            // group had before is dropped.
            var groupOp = new GroupOperator { OperatorType = GroupOperatorType.And };

            foreach (var cr in filters)
            {
                groupOp.Operands.Add(cr);
            }

            this.DataFilter = groupOp;
            this.UpdatePropertyChanged();
        }

        /// <summary>
        /// Saves the device filter criteria to xml.
        /// </summary>
        /// <returns>
        /// The device filter criteria settings as XML string.
        /// </returns>
        public string SaveDeviceFilterCriteriaToXml()
        {
            XmlDocument document = new XmlDocument();

            XmlElement rootNode = document.CreateElement(DeviceFilterRootNodeName);
            document.AppendChild(rootNode);

            // Saved as, for example, <DeviceFilterRootNodeName><FilterOnAllowedSetting
            // Value="True"/></DeviceFilterRootNodeName>.
            AppendChildToElement(document, rootNode, FilterOnAllowedSettingElementName, this.UseFilterOnAllowed.ToString());

            return document.OuterXml;
        }

        /// <summary>
        /// Restores filter criteria from xml.
        /// </summary>
        /// <param name="filterXml">
        /// The filter criteria as xmlfragment.
        /// </param>
        public void RestoreDeviceFilterCriteriaFromXml(string filterXml)
        {
            if (string.IsNullOrEmpty(filterXml))
            {
                return;
            }

            string isFilterOnAllowedRaw = this.GetValueByKeyFromSetting(FilterOnAllowedSettingElementName, filterXml);

            // A missing or unparsable value leaves the current setting unchanged.
            if (!string.IsNullOrEmpty(isFilterOnAllowedRaw))
            {
                bool isFilterOnAllowed;
                if (bool.TryParse(isFilterOnAllowedRaw, out isFilterOnAllowed))
                {
                    // This only sets the flag. The grid filter is rebuilt by a later UpdateFilter.
                    this.UseFilterOnAllowed = isFilterOnAllowed;
                }
            }
        }

        /// <summary>
        /// Remove any filter rule that was added to specify that only the devices with 'AddButtonState.Normal' should be filtered.
        /// </summary>
        private void RemoveNotAllowedFilter()
        {
            var inOperator = this.DataFilter as InOperator;
            if (inOperator != null)
            {
                // A single IN operator on AddButtonState clears the whole filter. Any other IN
                // operator is kept.
                this.DataFilter = inOperator.LeftOperand.ToString().Contains("AddButtonState") ? null : inOperator;
                return;
            }

            var groupOperator = this.DataFilter as GroupOperator;
            if (groupOperator != null)
            {
                // SingleOrDefault throws if more than one operand mentions AddButtonState.
                groupOperator.Operands.Remove(groupOperator.Operands.SingleOrDefault(g => g.ToString().Contains("AddButtonState")));
                this.DataFilter = groupOperator;
            }
        }

        /// <summary>
        /// Notifies the PropertyChanged.
        /// </summary>
        private void UpdatePropertyChanged()
        {
            this.NotifyPropertyChanged(this._dataFilterArgs);
            // The guard flag is cleared only after notification. Bindings that write DataFilter
            // back during notification therefore do not change the toggle.
            this._setFilterByViewModel = false;
        }

        /// <summary>
        /// Restores the filter on allowed devices from the user settings, or clears it when the user may not add devices.
        /// </summary>
        public void RestoreDeviceFilterCriteria()
        {
            if (this.IsUserRoleAllowedToAdd())
            {
                // Calls FilterOnAllowed only when the stored setting differs. The call flips the
                // current state, which then matches the stored one.
                if (this._userSettings.IsFilterOnAllowed == this.UseFilterOnAllowed)
                {
                    return;
                }

                this.FilterOnAllowed(null);
            }
            else
            {
                // Users who may not add always get the filter switched off.
                this.UseFilterOnAllowed = false;
                this.UpdateFilter();
            }
        }

        /// <summary>
        /// Restores Catalog Add Device grid Filter View according to user login and Read/Write Access
        /// </summary>
        private void DeviceCatalogueFilter_ReadOnlyChanged(object sender)
        {
            // On losing rights the current state is saved and the toggle is forced off and
            // disabled. On gaining rights after a recorded loss the saved state is put back.
            // Before any loss has occurred both saved values are false.
            if (!this.IsUserRoleAllowedToAdd())
            {
                this._useFilterOnAllowedPreviousSetting = this.UseFilterOnAllowed;
                this._isFilterOnAllowedEnablePreviousSetting = this.IsFilterOnAllowedEnable;
                this.UseFilterOnAllowed = false;
                this.IsFilterOnAllowedEnable = false;
            }
            else if (!this.IsFilterOnAllowedEnable)
            {
                this.UseFilterOnAllowed = this._useFilterOnAllowedPreviousSetting;
                this.IsFilterOnAllowedEnable = this._isFilterOnAllowedEnablePreviousSetting;
            }

            this.UpdateFilter();
        }

        /// <summary>
        /// whether current user has the authority to ADD Device from catalog
        /// </summary>
        /// <returns>true if the user may add devices</returns>
        private bool IsUserRoleAllowedToAdd()
        {
            // Read-only mode denies adding whatever the user role is.
            if (ReadOnlyHelper.GetInstance().Readonly == true)
            {
                return false;
            }

            // Only the Service and Satadmin roles may add devices.
            return this._userAccountService.CurrentUser.UserRole == Runtime.UserRoleEnum.Service ||
                   this._userAccountService.CurrentUser.UserRole == Runtime.UserRoleEnum.Satadmin;
        }

        /// <summary>
        /// Appends the child node to a specified parent element.
        /// </summary>
        /// <param name="xmlDocument">
        /// The XML document.
        /// </param>
        /// <param name="parentElement">
        /// The parent element.
        /// </param>
        /// <param name="newElementName">
        /// The new element to append.
        /// </param>
        /// <param name="newElementValue">
        /// The value attribute of the new child node.
        /// </param>
        private static void AppendChildToElement(XmlDocument xmlDocument, XmlElement parentElement, string newElementName, string newElementValue)
        {
            XmlElement newElement = xmlDocument.CreateElement(newElementName);
            // The value is stored as a Value attribute, not as element text.
            newElement.SetAttribute("Value", newElementValue);
            parentElement.AppendChild(newElement);
        }

        /// <summary>
        /// Gets the value by key.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="filterSetting">The filter setting.</param>
        /// <returns>
        /// The value of the xml node.
        /// </returns>
        private string GetValueByKeyFromSetting(string keyName, string filterSetting)
        {
            // The XML helper is resolved from the service locator on each call, not injected.
            return ServiceLocator.Current.GetInstance<IXmlDocumentHelper>()
                .GetValueFromXmlContext(filterSetting, keyName);
        }
    }
}
