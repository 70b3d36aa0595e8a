namespace SensorStudio2.CustomOptions
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using MelmeNix.Application.OEMInterfaces.Constants;
	using MelmeNix.Application.OEMInterfaces.CustomOptions;
	using SensorStudio2.Interfaces.OemOptions;

	/// <summary>
	/// Adds the wizard options to the general page of the options dialog. Each opening of the
	/// dialog gets its own, as its view can be placed in one dialog only.
	/// </summary>
	[Export(typeof(ICustomOptionsPlugin))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class CustomOptionsPlugin : ICustomOptionsPlugin
	{
		#region 'Constructors/Destructors'

		[ImportingConstructor]
		public CustomOptionsPlugin(IOemOptionsService oemOptionsService)
		{
			this.CustomOptions = new Dictionary<string, ICustomOptions>
			{
				{ BuildInOptionsTabNames.General, new WizardCustomOptions(new WizardOptions(), new WizardOptionsViewModel(oemOptionsService)) }
			};
		}

		#endregion

		public Dictionary<string, ICustomOptions> CustomOptions { get; private set; }

		/// <summary>
		/// The wizard options page and its view model.
		/// </summary>
		private class WizardCustomOptions : ICustomOptions
		{
			public WizardCustomOptions(ICustomOptionsView view, ICustomOptionsViewModel viewModel)
			{
				this.View = view;
				this.ViewModel = viewModel;
				view.SetDataContext(viewModel);
			}

			public ICustomOptionsView View { get; private set; }

			public ICustomOptionsViewModel ViewModel { get; private set; }
		}
	}
}
