using Cinch;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.UiAutomation;
using MelmeNix.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
  [PartCreationPolicy(CreationPolicy.NonShared)]
  [Export("UserAccountManagementViewModel", typeof(Model.IOptionDialogTab))]
  public class UserAccountManagementViewModel : OptionDialogTabViewModelBase, Model.IOptionDialogTab
  {
    #region [ Private BusinessObjects ]

    /// <summary>
    ///   Represents the state for a given user role.
    /// </summary>
    private class RoleState
    {
      #region [ Constructors and Destructors ]

      /// <summary>
      ///   Initializes a new instance of the <see cref="RoleState" /> class.
      /// </summary>
      /// <param name="userAccountService">Provides app user service functionality.</param>
      /// <param name="role">The user role represented by this instance.</param>
      /// <param name="initialState">The default role state.</param>
      public RoleState(IUserAccountServiceAdministration userAccountService, UserRoleEnum role, bool? initialState = null)
      {
        _userAccountService = userAccountService;
        _role = role;
        // When no initial state is given, the service is asked for the current one. An explicit
        // value is taken as it is and is not pushed to the service.
        _isEnabled = initialState ?? _userAccountService.IsRoleEnabled(_role);
      }

      #endregion

      #region [ Class Methods ]

      /// <summary>
      ///   Sets the new enable state on this role.
      /// </summary>
      /// <param name="newState">The new enable state for this role.</param>
      /// <returns><c>true</c> if the new state is different from the old state.</returns>
      public bool SetEnabled(bool newState)
      {
        // The service is only told about a real transition. Setting the same value twice makes no
        // EnableRole call and reports no change, and the caller relies on that return value for
        // its dirty flag.
        var stateHasChanged = _isEnabled != newState;
        if (stateHasChanged)
        {
          _isEnabled = newState;
          // The change goes to the administration service right away. It stays pending there until
          // Commit or RollBack is called from the option dialog.
          _userAccountService.EnableRole(_role, _isEnabled);
        }

        return stateHasChanged;
      }

      #endregion

      #region [ Class Properties ]

      /// <summary>
      ///   Gets whether this role is enabled.
      /// </summary>
      public bool IsEnabled => _isEnabled;

      #endregion

      #region [ Private Members ]

      private readonly IUserAccountServiceAdministration _userAccountService;
      private readonly UserRoleEnum _role;
      private bool _isEnabled;

      #endregion
    }

    #endregion [ Private BusinessObjects ]

    #region [ Constructors and Destructors ]

    /// <summary>
    ///   Initializes a new instance of the <see cref="UserAccountManagementViewModel" /> class.
    /// </summary>
    /// <param name="desktopFrameManager">The desktop frame manager.</param>
    /// <param name="userAccountServiceAdministration">Provides service functionality.</param>
    /// <param name="userAccountService">Provides user account functionality.</param>
    /// <param name="dialogService">Provides dialog box management functionality.</param>
    /// <param name="loggingService">Provides logging related functionality.</param>
    [ImportingConstructor]
    public UserAccountManagementViewModel(IDesktopFrameManager desktopFrameManager, IUserAccountServiceAdministration userAccountServiceAdministration, IUserAccountService userAccountService, IDialogService dialogService, ILoggingService loggingService)
      : base("UserAccount", loggingService)
    {
      // Bind the title of the tab.
      Title = "OptionDialog_TabHeader_UserAccounts";
      DesktopFrameManager = desktopFrameManager;

      // Define the UI model.
      UserAccountServiceAdministration = userAccountServiceAdministration;
      UserAccountService = userAccountService;
      _dialogService = dialogService;

      // Role states must exist before the commands are created, because the CanExecute handlers
      // and the property getters read them.
      InitializeState();
      ObserverChangePassword = new SimpleCommand<object, object>(CanObserverChangePasswordExecute, ObserverChangePasswordExecute);
      OperatorChangePassword = new SimpleCommand<object, object>(CanOperatorChangePasswordExecute, OperatorChangePasswordExecute);
      MaintenanceChangePassword = new SimpleCommand<object, object>(CanMaintenanceChangePasswordExecute, MaintenanceChangePasswordExecute);
      PlanningEngineerChangePassword = new SimpleCommand<object, object>(CanPlanningEngineerChangePasswordExecute, PlanningEngineerChangePasswordExecute);
      AdministratorChangePassword = new SimpleCommand<object, object>(CanAdministratorChangePasswordExecute, AdministratorChangePasswordExecute);

      // The localizer and settings are taken from the service locator rather than the importing
      // constructor.
      var localizer = ServiceLocator.Current.GetInstance<ILocalizeService>();
      var settings = ServiceLocator.Current.GetInstance<IOEMSettings>();
      // The localized title is a format string that gets the application name in its first
      // placeholder.
      TitleText = String.Format(System.Globalization.CultureInfo.CurrentCulture, localizer.GetLocalizedStringByKey(ResourceCategory.OEM, "OptionDialog_UserAccount_Title"), settings.ApplicationName);

      // Set AutomationId
      AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.UserAccountTab;
    }

    #endregion

    #region [ Class Properties ]

    /// <summary>
    ///   Gets or sets the UserAccount Management CheckBoxes Group title.
    /// </summary>
    public string TitleText
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets whether this ViewModel instance has been modified.
    /// </summary>
    public bool IsDirty
    {
      get;
      protected set;
    }

    /// <summary>
    ///   Gets or sets the instance of the service interface used to manage
    ///   the available users.
    /// </summary>
    public IUserAccountServiceAdministration UserAccountServiceAdministration
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the instance of the service interface for managing user accounts.
    /// </summary>
    public IUserAccountService UserAccountService
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the instance of the service class to change password
    /// </summary>
    public IChangePasswordDialog ChangePasswordDialog
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the IDesktopFrameManager service.
    /// </summary>
    public IDesktopFrameManager DesktopFrameManager
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the observer change password command.
    /// </summary>
    public ICommand ObserverChangePassword
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the operator change password command.
    /// </summary>
    public ICommand OperatorChangePassword
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the maintenance change password command.
    /// </summary>
    public ICommand MaintenanceChangePassword
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the Planning Engineer change password command.
    /// </summary>
    public ICommand PlanningEngineerChangePassword
    {
      get;
      set;
    }

    /// <summary>
    ///   Gets or sets the administrator change password command.
    /// </summary>
    public ICommand AdministratorChangePassword
    {
      get;
      set;
    }

    /// <summary>
    /// Controls the availability of the observer role.
    /// </summary>
    public bool ObserverRoleEnabled
    {
      get
      {
        return _observer.IsEnabled;
      }

      set
      {
        // A real toggle marks the tab dirty. Setting a role to its current value leaves the dirty
        // flag of an earlier role change or password change as it is, so Save still commits.
        IsDirty |= _observer.SetEnabled(value);
        NotifyPropertyChanged(_observerRoleEnabledArgs);
      }
    }

    /// <summary>
    /// Controls the availability of the operator role.
    /// </summary>
    public bool OperatorRoleEnabled
    {
      get
      {
        return _operator.IsEnabled;
      }

      set
      {
        // An unchanged value keeps any earlier dirty state set by other roles or by a password
        // change.
        IsDirty |= _operator.SetEnabled(value);
        NotifyPropertyChanged(_operatorRoleEnabledArgs);
      }
    }

    /// <summary>
    /// Controls the availability of the maintenance engineer role.
    /// </summary>
    public bool MaintenanceRoleEnabled
    {
      get
      {
        return _maintenanceEngineer.IsEnabled;
      }

      set
      {
        // An unchanged value keeps any earlier dirty state set by other roles or by a password
        // change.
        IsDirty |= _maintenanceEngineer.SetEnabled(value);
        NotifyPropertyChanged(_maintenanceRoleEnabledArgs);
      }
    }

    /// <summary>
    /// Controls the availability of the planning engineer role.
    /// </summary>
    public bool PlanningEngineerRoleEnabled
    {
      get
      {
        return _planningEngineer.IsEnabled;
      }

      set
      {
        // An unchanged value keeps any earlier dirty state set by other roles or by a password
        // change.
        IsDirty |= _planningEngineer.SetEnabled(value);
        NotifyPropertyChanged(_planningEngineerRoleEnabledArgs);
      }
    }

    /// <summary>
    /// Controls the availability of the administrator role.
    /// </summary>
    public bool AdministratorRoleEnabled
    {
      get
      {
        return _administrator.IsEnabled;
      }

      set
      {
        // An unchanged value keeps any earlier dirty state set by other roles or by a password
        // change.
        IsDirty |= _administrator.SetEnabled(value);
        NotifyPropertyChanged(_administratorRoleEnabledArgs);
      }
    }

    #endregion

    #region Private Command

    /// <summary>
    /// Checks whether Observer can change the password.
    /// </summary>
    /// <param name="o">The o.</param>
    /// <returns><see cref="bool"/></returns>
    private bool CanObserverChangePasswordExecute(object o)
    {
      // Password changes are only offered for a role while it is enabled in this tab.
      return _observer.IsEnabled;
    }

    /// <summary>
    /// Executes the Observer change passowrd command.
    /// </summary>
    /// <param name="o">The o.</param>
    private void ObserverChangePasswordExecute(object o)
    {
      ChangePassword(UserRoleEnum.Observer);
    }

    /// <summary>
    /// Checks whether Operator can change the password.
    /// </summary>
    /// <param name="o"></param>
    /// <returns><see cref="bool"/></returns>
    private bool CanOperatorChangePasswordExecute(object o)
    {
      return _operator.IsEnabled;
    }

    /// <summary>
    /// Executes the Operator change password command.
    /// </summary>
    /// <param name="o"></param>
    private void OperatorChangePasswordExecute(object o)
    {
      ChangePassword(UserRoleEnum.Operator);
    }

    /// <summary>
    /// Checks whether the Maintenance engineer can change the password.
    /// </summary>
    /// <param name="o"></param>
    /// <returns><see cref="bool"/></returns>
    private bool CanMaintenanceChangePasswordExecute(object o)
    {
      return _maintenanceEngineer.IsEnabled;
    }

    /// <summary>
    /// Executes the Maintenance Engineer change password command
    /// </summary>
    /// <param name="o"></param>
    private void MaintenanceChangePasswordExecute(object o)
    {
      ChangePassword(UserRoleEnum.MaintenanceEngineer);
    }

    /// <summary>
    /// Checks whether the Planning Engineer can change the password.
    /// </summary>
    /// <param name="o"></param>
    /// <returns><see cref="bool"/></returns>
    private bool CanPlanningEngineerChangePasswordExecute(object o)
    {
      return _planningEngineer.IsEnabled;
    }

    /// <summary>
    /// Executes the Planning Engineer change password command
    /// </summary>
    /// <param name="o"></param>
    private void PlanningEngineerChangePasswordExecute(object o)
    {
      ChangePassword(UserRoleEnum.PlanningEngineer);
    }

    /// <summary>
    /// Checks wheather Administrator can change the password.
    /// </summary>
    /// <param name="o"></param>
    /// <returns><see cref="bool"/></returns>
    private bool CanAdministratorChangePasswordExecute(object o)
    {
      return _administrator.IsEnabled;
    }

    /// <summary>
    /// Executes the administrator change password command.
    /// </summary>
    /// <param name="o"></param>
    private void AdministratorChangePasswordExecute(object o)
    {
      ChangePassword(UserRoleEnum.Administrator);
    }

    #endregion Private Command

    #region Private Methods

    /// <summary>
    /// Common implementation of all change password routines.
    /// </summary>
    /// <param name="role">Role for which to change password.</param>
    private void ChangePassword(UserRoleEnum role)
    {
      // A named instance is taken from the locator for each call, so each password change starts
      // from its own Initialize call for the chosen role.
      var dialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("ChangePasswordDialog");
      // The role is passed as the only element of the initialization array.
      dialog.Initialize(new object[] { role });
      dialog.Title = UserAccountService.Convert(role);

      _dialogService.ShowDialog(dialog);
      // A null DialogResult, such as when the dialog is closed without a choice, counts as false
      // and leaves IsDirty as it is. A confirmed change only ever sets the flag, never clears it.
      if (dialog.DialogResult.GetValueOrDefault())
      {
        IsDirty = true;
      }
    }

    /// <summary>
    /// Gets the initialization state for individual user roles.
    /// </summary>
    /// <param name="userRole">The UserRole for which to get initialization state</param>
    /// <param name="roleEnabled">Whether the indicated user role is enabled.</param>
    private void InitializeUserRole(UserRoleEnum userRole, out bool roleEnabled)
    {
      // This asks the service directly and does not read or update the RoleState objects.
      var enabled = UserAccountServiceAdministration.IsRoleEnabled(userRole);
      roleEnabled = enabled;
    }



    /// <summary>
    /// Initializes the state of this instance.
    /// </summary>
    private void InitializeState()
    {
      // The administrator must be built first, because its enabled state decides how the other
      // four roles are seeded.
      _administrator = new RoleState(UserAccountServiceAdministration, UserRoleEnum.Administrator);

      // try to minimize updates to Service and display state, only update the state of roles if administrator is enabled.
      var state = _administrator.IsEnabled ? default(bool?) : false;

      _observer = new RoleState(UserAccountServiceAdministration, UserRoleEnum.Observer, state);
      _operator = new RoleState(UserAccountServiceAdministration, UserRoleEnum.Operator, state);
      _maintenanceEngineer = new RoleState(UserAccountServiceAdministration, UserRoleEnum.MaintenanceEngineer, state);
      _planningEngineer = new RoleState(UserAccountServiceAdministration, UserRoleEnum.PlanningEngineer, state);
    }

    #endregion Private Methods

    #region Implementation of IOptionDialogTab

    /// <summary>
    /// This method is called when the Save button within the Option dialog is clicked.  
    /// Any changes and stored and the tab can be set back to its original state
    /// </summary>
    public override void Save()
    {
      // Commit only runs when a toggle or a password dialog marked the tab dirty. The custom
      // options are saved in either case.
      if (IsDirty)
        UserAccountServiceAdministration.Commit();

      SaveCustomOptions();
    }

    /// <summary>
    /// This method is called when the Cancel button within the Option dialog is clicked.
    /// Any changes made to the tab are set back to their original state.
    /// </summary>
    public override void UndoPendingChanges()
    {
      // RollBack runs even when nothing changed, so every pending role or password change in the
      // service is thrown away on Cancel.
      UserAccountServiceAdministration.RollBack();
      base.UndoPendingChanges();
    }

    #endregion Implementation of IOptionDialogTab

    #region[ Private Members ]

    private readonly IDialogService _dialogService;
    private RoleState _observer;
    private RoleState _operator;
    private RoleState _maintenanceEngineer;
    private RoleState _planningEngineer;
    private RoleState _administrator;

    /// <summary>
    ///   Provides the bound argument instance for the
    ///   <see cref="ObserverRoleEnabled" />
    ///   property.
    /// </summary>
    private readonly PropertyChangedEventArgs _observerRoleEnabledArgs = ObservableHelper.CreateArgs<UserAccountManagementViewModel>(args => args.ObserverRoleEnabled);

    /// <summary>
    ///   Provides the bound argument instance for the
    ///   <see cref="OperatorRoleEnabled" />
    ///   property.
    /// </summary>
    private readonly PropertyChangedEventArgs _operatorRoleEnabledArgs = ObservableHelper.CreateArgs<UserAccountManagementViewModel>(args => args.OperatorRoleEnabled);

    /// <summary>
    ///   Provides the bound argument instance for the
    ///   <see cref="MaintenanceRoleEnabled" />
    ///   property.
    /// </summary>
    private readonly PropertyChangedEventArgs _maintenanceRoleEnabledArgs = ObservableHelper.CreateArgs<UserAccountManagementViewModel>(args => args.MaintenanceRoleEnabled);

    /// <summary>
    ///   Provides the bound argument instance for the
    ///   <see cref="PlanningEngineerRoleEnabled" />
    ///   property.
    /// </summary>
    private readonly PropertyChangedEventArgs _planningEngineerRoleEnabledArgs = ObservableHelper.CreateArgs<UserAccountManagementViewModel>(args => args.PlanningEngineerRoleEnabled);

    /// <summary>
    ///   Provides the bound argument instance for the
    ///   <see cref="AdministratorRoleEnabled" />
    ///   property.
    /// </summary>
    private readonly PropertyChangedEventArgs _administratorRoleEnabledArgs = ObservableHelper.CreateArgs<UserAccountManagementViewModel>(args => args.AdministratorRoleEnabled);

    #endregion [ Private Members ]
  }
}
