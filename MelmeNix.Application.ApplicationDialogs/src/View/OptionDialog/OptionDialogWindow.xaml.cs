using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.ApplicationDialogs.View.OptionDialog
{
	/// <summary>
	/// Interaction logic for OptionDialogWindow.xaml
	/// </summary>
	public partial class OptionDialogWindow
	{
		public OptionDialogWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The tabs read their stored values when their page is shown: the page's Loaded runs the
		/// tab's LoadedCommand.
		/// </summary>
		private void OptionTab_OnLoaded(object sender, RoutedEventArgs e)
		{
			object tab = ((FrameworkElement)sender).DataContext;
			ICommand loadedCommand = null;

			if(tab is GeneralOptionViewModel)
			{
				// The General tab reloads the user settings: what the program changed since the
				// start (last role, filter, default folders) is saved first, so it is kept.
				ServiceLocator.Current.GetInstance<IUserSettings>().Save();
				loadedCommand = ((GeneralOptionViewModel)tab).LoadedCommand;
			}
			else if(tab is PdfReportSettingsViewModel)
			{
				loadedCommand = ((PdfReportSettingsViewModel)tab).LoadedCommand;
			}
			else if(tab is LoggingOptionViewModel)
			{
				loadedCommand = ((LoggingOptionViewModel)tab).LoadedCommand;
			}
			else if(tab is AuditTrailOptionViewModel)
			{
				loadedCommand = ((AuditTrailOptionViewModel)tab).LoadedCommand;
			}

			if(loadedCommand != null && loadedCommand.CanExecute(e))
			{
				loadedCommand.Execute(e);
			}
		}
	}
}
