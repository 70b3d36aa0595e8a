/*
 * Code-behind for a message box window. On load, it focuses the first button the view model marks
 * as default, checking first, then second, then third, and binds Ctrl+C to the model's copy
 * command. The Left and Right arrow keys move keyboard focus between neighbouring elements.
 */
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.ApplicationDialogs.ViewModel;

namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for MessageBoxWindow.xaml
	/// </summary>
	public partial class MessageBoxWindow
	{
		public MessageBoxWindow()
		{
			InitializeComponent();
		}

		private void MessageBoxWindow_OnLoaded(object sender, RoutedEventArgs e)
		{
			var model = DataContext as MessageBoxViewModel;

			// Without a MessageBoxViewModel data context, no button is focused and no shortcut is
			// registered.
			if(model != null)
			{
				if(model.FirstButton.IsDefault)
				{
					ButtonFirst.Focus();
				}
				else if(model.SecondButton.IsDefault)
				{
					ButtonSecond.Focus();
				}
				else if(model.ThirdButton.IsDefault)
				{
					ButtonThird.Focus();
				}

				// The shortcut registry comes from the service locator, so one must be registered
				// there before this window loads.
				ServiceLocator.Current.GetInstance<IKeyboardShortcutRegistry>().RegisterShortcut(this, new KeyGesture(Key.C, ModifierKeys.Control), model.CopyCommand);
			}
		}

		private void MessageBoxWindow_OnKeyDown(object sender, KeyEventArgs e)
		{
			FocusNavigationDirection direction;

			switch(e.Key)
			{
				case Key.Left:
					direction = FocusNavigationDirection.Left;
					break;
				case Key.Right:
					direction = FocusNavigationDirection.Right;
					break;
				// Any key other than Left or Right leaves focus unchanged.
				default:
					return;
			}

			var tRequest = new TraversalRequest(direction);

			// If nothing has keyboard focus, or the focused element is not a UIElement, the arrow
			// key does nothing.
			var element = Keyboard.FocusedElement as UIElement;

			if(element != null)
			{
				element.MoveFocus(tRequest);
			}
		}
	}
}
