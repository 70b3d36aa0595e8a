using System.Windows.Controls;
using MelmeNix.Application.ApplicationDialogs.ViewModel;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ChannelSelectionWindow.xaml
	/// </summary>
	public partial class ChannelSelectionWindow
	{
		public ChannelSelectionWindow()
		{
			InitializeComponent();
		}

		// A ListView's SelectedItems can't be bound, so the picked channels are copied into the view model's.
		private void ChannelList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var model = (ChannelSelectionViewModel)DataContext;
			model.SelectedItems.Clear();
			foreach(CommChannelInfo channel in ChannelList.SelectedItems)
			{
				model.SelectedItems.Add(channel);
			}
		}
	}
}
