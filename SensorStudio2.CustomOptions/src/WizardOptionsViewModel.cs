/*
 * Holds the wizard-after-start flag for an options page. The constructor loads it from the options
 * service. IsDirty compares the current flag with the snapshot taken at the last Load or Save.
 * Save writes the flag back, and UndoPendingChanges returns to the snapshot.
 */
namespace SensorStudio2.CustomOptions
{
	using SensorStudio2.Interfaces.OemOptions;

	/// <summary>
	/// The state of the wizard options page: whether the startup wizard runs after the start,
	/// kept in the OEM options file.
	/// </summary>
	public class WizardOptionsViewModel : MelmeNix.Application.OEMInterfaces.CustomOptions.ICustomOptionsViewModel, System.ComponentModel.INotifyPropertyChanged
	{
		#region 'Fields'

		private readonly IOemOptionsService _oemOptionsService;
		/// <summary>
		/// The snapshot IsDirty and UndoPendingChanges compare against. Never null after
		/// construction, because Load substitutes a new OEMOptions.
		/// </summary>
		private OEMOptions _savedOptions;
		private bool _isStartWizardAfterStartUp;

		#endregion

		#region 'Constructors/Destructors'

		public WizardOptionsViewModel(IOemOptionsService oemOptionsService)
		{
			this._oemOptionsService = oemOptionsService;
			// Loading here makes the property and IsDirty valid right after construction.
			this.Load();
		}

		#endregion

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		#region 'Properties'

		/// <summary>
		/// Bound to the page's check box.
		/// </summary>
		public bool IsStartWizardAfterStartUp
		{
			get { return this._isStartWizardAfterStartUp; }
			set
			{
				// Setting an equal value raises no PropertyChanged.
				if (this._isStartWizardAfterStartUp == value)
				{
					return;
				}

				this._isStartWizardAfterStartUp = value;
				this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.IsStartWizardAfterStartUp)));
			}
		}

		public bool IsDirty
		{
			get { return this._savedOptions.IsStartWizardAfterStartUp != this.IsStartWizardAfterStartUp; }
		}

		#endregion

		#region 'Methods'

		public void Save()
		{
			// Reloads the stored options so that only this flag changes and the other stored
			// fields are written back as read.
			var options = this._oemOptionsService.Load() ?? new OEMOptions();
			options.IsStartWizardAfterStartUp = this.IsStartWizardAfterStartUp;
			this._oemOptionsService.Save(options);
			// Updating the snapshot makes IsDirty false after a save.
			this._savedOptions = options;
		}

		public void Load()
		{
			this._savedOptions = this._oemOptionsService.Load() ?? new OEMOptions();
			// Raises PropertyChanged only if the loaded value differs from the current one.
			this.IsStartWizardAfterStartUp = this._savedOptions.IsStartWizardAfterStartUp;
		}

		public void UndoPendingChanges()
		{
			// Restores from the snapshot without reading the service again.
			this.IsStartWizardAfterStartUp = this._savedOptions.IsStartWizardAfterStartUp;
		}

		#endregion
	}
}
