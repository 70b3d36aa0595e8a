/*
 * Reapplies each BarGUI's saved layout info to its bar. Bars are grouped by dock side, with
 * unexpected sides treated as top. Each docked group is sorted by row, then by descending offset,
 * then by descending creation order, and its positions are applied with the manager's layout
 * suspended. The previous suspend state is restored before floating bars are placed, and every
 * BarGUI is then told layout is done. Bars without a saved row are appended on rows after the last
 * one used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevComponents.DotNetBar;
using Callalor.DDP.BarImplementation.APILayer;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	public class BarLayoutController
	{
		private readonly BarGUIManager _barManager;

		public BarLayoutController(BarGUIManager barManager)
		{
			_barManager = barManager;
		}

		public void Layout()
		{
			// The previous value is restored instead of false, so a caller that had already
			// suspended layout stays suspended.
			bool oldSuspendLayout = _barManager.SuspendLayout;
			_barManager.SuspendLayout = true;

			List<BarLayoutInfo> floatingBars = new List<BarLayoutInfo>();
			List<BarLayoutInfo> topBars = new List<BarLayoutInfo>();
			List<BarLayoutInfo> bottomBars = new List<BarLayoutInfo>();
			List<BarLayoutInfo> leftBars = new List<BarLayoutInfo>();
			List<BarLayoutInfo> rightBars = new List<BarLayoutInfo>();

			foreach (Bar bar in _barManager.Bars)
			{
				BarGUI dcBar = bar as BarGUI;
				if (dcBar == null) continue;

				BarLayoutInfo rec = dcBar.InitializeToolbarLayoutInfo();

				switch (rec.DockSide)
				{
					case eDockSide.None:
						floatingBars.Add(rec);
						break;
					case eDockSide.Top:
						topBars.Add(rec);
						break;
					case eDockSide.Bottom:
						bottomBars.Add(rec);
						break;
					case eDockSide.Left:
						leftBars.Add(rec);
						break;
					case eDockSide.Right:
						rightBars.Add(rec);
						break;
					default:
						topBars.Add(rec);
						break;
				}
			}

			LayoutDockedBars(topBars);
			LayoutDockedBars(bottomBars);
			LayoutDockedBars(leftBars);
			LayoutDockedBars(rightBars);

			_barManager.SuspendLayout = oldSuspendLayout;

			LayoutFloatingBars(floatingBars);

			foreach (Bar bar in _barManager.Bars)
			{
				BarGUI dcBar = bar as BarGUI;
				if (dcBar == null) continue;
				dcBar.OnLayoutDone();
			}
		}

		private static void LayoutFloatingBars(IEnumerable<BarLayoutInfo> bars)
		{
			ApplyProperties(bars);
		}

		private static void LayoutDockedBars(List<BarLayoutInfo> bars)
		{
			bars.Sort(new DockedToolbarSorter());
			ApplyProperties(bars);
		}

		private static void ApplyProperties(IEnumerable<BarLayoutInfo> bars)
		{
			// Holds the last non-negative row seen, which after sorting is the highest. For
			// example, rows 0, 0 and 1 plus two unplaced bars put both unplaced bars on row 2; if
			// the first stretches, the second goes to row 3.
			int maxUsedRowIndex = -1;
			List<BarLayoutInfo> setOnBottom = new List<BarLayoutInfo>();

			foreach (BarLayoutInfo info in bars)
			{
				if (info.RowIndex < 0) // don't know where to put this bar then, so it will put after last one
				{
					setOnBottom.Add(info);
				}
				else
				{
					maxUsedRowIndex = info.RowIndex;
					ApplyCommandBarProperties(info); //set then
				}
			}

			maxUsedRowIndex++;
			foreach (BarLayoutInfo info in setOnBottom)
			{
				ApplyCommandBarProperties(info, maxUsedRowIndex, 0);
				if (info.Bar.Stretch)
					maxUsedRowIndex++; //e.g. must be put on new line
			}
		}

		private static void ApplyCommandBarProperties(BarLayoutInfo info)
		{
			ApplyCommandBarProperties(info, info.RowIndex, info.RowOffset);
		}

		private static void ApplyCommandBarProperties(BarLayoutInfo info, int rowIndex, int rowOffset)
		{
			Bar bar = info.Bar;

			bar.DockSide = info.DockSide;

			// A saved float rectangle restores both position and size; without one only the
			// initial float location is used and the current size is kept.
			if (bar.DockSide == eDockSide.None //still floating after this
				)
			{
				if (info.FloatPos != Rectangle.Empty)
				{
					bar.Location = info.FloatPos.Location;
					bar.Size = info.FloatPos.Size;
				}
				else
				{
					bar.Location = bar.InitalFloatLocation;
				}
			}

			bar.DockLine = rowIndex;
			bar.DockOffset = rowOffset;

			// Text is written back only when the saved info marks it as changed, so the bar's own
			// title is otherwise kept.
			if (info.TextChanged)
			{
				bar.Text = info.Text;
			}
			bar.Visible = info.Visible;
		}

		private class DockedToolbarSorter : IComparer<BarLayoutInfo>
		{
			#region IComparer<BarLayoutInfo> Members

			/// <summary>
			/// Equal rows and offsets fall back to creation order, descending; for example, orders
			/// 3 and 5 give 5 - 3 = 2, so order 5 sorts first. Containers without an order count as
			/// int.MaxValue and sort ahead of ordered ones.
			/// </summary>
			int IComparer<BarLayoutInfo>.Compare(BarLayoutInfo x, BarLayoutInfo y)
			{
				if (x.RowIndex == y.RowIndex)
				{
					if (x.RowOffset == y.RowOffset)
					{
						IAPIObjectCreateOrder order = x.Bar.StructuredActionContainer.ActionContainer as IAPIObjectCreateOrder;
						int idx1 = int.MaxValue;
						if (order != null)
							idx1 = order.Order;
						order = y.Bar.StructuredActionContainer.ActionContainer as IAPIObjectCreateOrder;
						int idx2 = int.MaxValue;
						if (order != null)
							idx2 = order.Order;

						return (idx2 - idx1);
					}

					return y.RowOffset - x.RowOffset;
				}

				return x.RowIndex - y.RowIndex;
			}

			#endregion
		}
	}
}
