using System;
using System.Windows;
using MelmeNix.Application.ApplicationDialogs.ViewModel;

namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for LoginWindow.xaml
	/// </summary>
	public partial class LoginWindow
	{
		public LoginWindow()
		{
			InitializeComponent();
			DataContextChanged += LoginWindow_OnDataContextChanged;
		}

		/// <summary>
		/// A password box has no bindable password: its text goes to the view model, and a refused
		/// password is cleared so that it can be typed again.
		/// </summary>
		private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			var model = DataContext as LoginViewModel;
			if(model != null)
			{
				model.Password = PasswordBox.Password;
			}
		}

		private void LoginWindow_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var oldModel = e.OldValue as LoginViewModel;
			if(oldModel != null)
			{
				oldModel.PasswordInvalid -= Model_OnPasswordInvalid;
			}

			var newModel = e.NewValue as LoginViewModel;
			if(newModel != null)
			{
				newModel.PasswordInvalid += Model_OnPasswordInvalid;
			}
		}

		private void Model_OnPasswordInvalid(object sender, EventArgs e)
		{
			PasswordBox.Clear();
			PasswordBox.Focus();
		}
	}
}
