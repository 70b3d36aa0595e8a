/*
 * Sizes the dialog's inner grid from a requested client size plus a fixed margin, and adds extra
 * height when an action area is shown. Setting either ClientSize or HasActionArea recalculates the
 * grid, so the two can be set in any order. Later window size changes set the grid size directly.
 */
using System.Windows;
using System.Windows.Controls;
using MelmeNix.Application.Infrastructure.Dialog;

namespace MelmeNix.Application.Presentations
{
	/// <summary>
	/// Interaction logic for DtmModelDialog.xaml
	/// </summary>
    public partial class DtmModelDialog : DialogWindow
	{
		#region --- Constants ---

		private const double ConstMargin = 10;
		private const int ConstActionAreaHeight = 40;

		#endregion

        public DtmModelDialog()
        {
            InitializeComponent();
        }

	    private Size _clientSize;
		private bool _hasActionArea;

		public Size ClientSize
		{
			get => this._clientSize;
			set
			{
				this._clientSize = value;
				this.CalculateGridClientAreaSize();
			}
		}

		public bool HasActionArea
		{
			get => this._hasActionArea;
			set
			{
				this._hasActionArea = value;
				this.CalculateGridClientAreaSize();
			}
		}

		public void SetContent(FrameworkElement content)
		{
			this.GridClientArea.Children.Add(content);
		}

		/// <summary>
		/// Leaves the grid untouched until both dimensions are positive. Example: ClientSize
		/// 300x200 with an action area gives a grid 310 wide and 250 high (200 + 10 + 40).
		/// </summary>
		private void CalculateGridClientAreaSize()
		{
			if (this.ClientSize.Width > 0)
			{
				if (this.ClientSize.Height > 0)
				{
					this.GridClientArea.Width = this.ClientSize.Width + ConstMargin;
					this.GridClientArea.Height = this.ClientSize.Height + ConstMargin;

					if (this.HasActionArea)
					{
						this.GridClientArea.Height = this.ClientSize.Height + ConstMargin + ConstActionAreaHeight;
					}
				}
			}
		}

        /// <summary>
        /// Sets the grid to the window's new size, replacing whatever CalculateGridClientAreaSize
        /// last set.
        /// </summary>
        private void DtmModelDialog_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            GridClientArea.Width = e.NewSize.Width;
            GridClientArea.Height = e.NewSize.Height;
        }
    }
}
