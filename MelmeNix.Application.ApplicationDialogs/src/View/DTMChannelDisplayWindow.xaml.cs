/*
 * Forwards two grid events of the channel window to commands of its view model and passes the raw
 * event arguments through. When the DataContext is not a DTMChannelDisplayViewModel, or a
 * command's CanExecute refuses those same arguments, the event is dropped and nothing else
 * happens.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.ApplicationDialogs.ViewModel;

namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for DTMChannelDisplayWindow.xaml
	/// </summary>
	public partial class DTMChannelDisplayWindow
	{
		public DTMChannelDisplayWindow()
		{
			InitializeComponent();
		}

		// The view model's commands take the grid's own event arguments.
		private void ChannelGrid_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var model = DataContext as DTMChannelDisplayViewModel;
			// CanExecute sees the same event arguments as Execute, so the command can refuse
			// single clicks.
			if(model != null && model.PreviewMouseDownCommand.CanExecute(e))
			{
				model.PreviewMouseDownCommand.Execute(e);
			}
		}

		private void ChannelTableView_OnShowGridMenu(object sender, GridMenuEventArgs e)
		{
			var model = DataContext as DTMChannelDisplayViewModel;
			if(model != null && model.ShowGridMenuCommand.CanExecute(e))
			{
				model.ShowGridMenuCommand.Execute(e);
			}
		}
	}
}
