using System.Windows.Controls;
using System.Windows.Input;

namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ChangeAssignmentDialog.xaml
	/// </summary>
	public partial class ChangeAssignmentDialog
	{
		public ChangeAssignmentDialog()
		{
			InitializeComponent();
		}

		// The view model's selection and double-click commands are named on it; the lists hand their
		// events to them through the data context.
		private void DeviceCatalog_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ExecuteCommand("DeviceCatalogSelectedCommand", e);
		}

		private void DeviceAssignment_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			ExecuteCommand("DeviceAssignmentDoubleClickCommand", e);
		}

		private void ExecuteCommand(string commandName, object parameter)
		{
			var property = DataContext == null ? null : DataContext.GetType().GetProperty(commandName);
			var command = property == null ? null : property.GetValue(DataContext, null) as ICommand;
			if(command != null && command.CanExecute(parameter))
			{
				command.Execute(parameter);
			}
		}
	}
}
