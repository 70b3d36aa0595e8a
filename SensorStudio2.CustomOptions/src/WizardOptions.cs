namespace SensorStudio2.CustomOptions
{
	/// <summary>
	/// Interaction Logic for WizardOptions.xaml
	/// </summary>
	public partial class WizardOptions : System.Windows.Controls.UserControl, MelmeNix.Application.OEMInterfaces.CustomOptions.ICustomOptionsView
	{
		#region 'Constructors/Destructors'

		/// <summary>
		/// Initializes a new instance of the <see cref="WizardOptions" /> class.
		/// </summary>
		public WizardOptions()
		{
			// Loads the XAML; CheckBoxStartWizardAfterStartup stays null until this runs.
			InitializeComponent();
		}

		#endregion

		#region 'Methods'

		/// <summary>
		/// Sets the data context.
		/// </summary>
		/// <param name="viewModel">The viewmodel.</param>
		public void SetDataContext(MelmeNix.Application.OEMInterfaces.CustomOptions.ICustomOptionsViewModel viewModel)
		{
			// Child elements such as the checkbox inherit this DataContext, so any bindings they
			// declare resolve against the host's view model.
			this.DataContext = viewModel;
		}

		#endregion
	}
}
