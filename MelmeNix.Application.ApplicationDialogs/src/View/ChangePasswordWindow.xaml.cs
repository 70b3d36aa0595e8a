using System.Windows;
using MelmeNix.Application.ApplicationDialogs.ViewModel;

namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ChangePasswordWindow.xaml
	/// </summary>
	public partial class ChangePasswordWindow
	{
		public ChangePasswordWindow()
		{
			InitializeComponent();
		}

		// A password box has no bindable password: each one hands its text to the view model.
		private void OriginalPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			var model = DataContext as ChangePasswordViewModel;
			if(model != null)
			{
				model.OriginalPassword = OriginalPasswordBox.Password;
			}
		}

		private void NewPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			var model = DataContext as ChangePasswordViewModel;
			if(model != null)
			{
				model.NewPassword = NewPasswordBox.Password;
			}
		}

		private void ConfirmPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			var model = DataContext as ChangePasswordViewModel;
			if(model != null)
			{
				model.ConfirmPassword = ConfirmPasswordBox.Password;
			}
		}
	}
}
