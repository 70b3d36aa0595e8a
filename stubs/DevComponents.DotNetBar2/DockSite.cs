// Stand-in for the DevComponents DotNetBar library (not served): the strip along one edge of a
// form that holds the docked bars, written from the DDP callers. It lays its bars out in lines
// (DockLine) at their offsets (DockOffset) and takes the thickness of those lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>Holds the bars docked to one edge of a form (its Dock tells which edge).</summary>
	public class DockSite : Control
	{
		private bool _inLayout;

		public DockSite()
		{
			TabStop = false;
		}

		/// <summary>The manager whose bars the site holds.</summary>
		internal DotNetBarManager Owner { get; set; }

		/// <summary>The edge the site is docked to.</summary>
		public eDockSide Side
		{
			get
			{
				switch (Dock)
				{
					case DockStyle.Top:
						return eDockSide.Top;
					case DockStyle.Bottom:
						return eDockSide.Bottom;
					case DockStyle.Left:
						return eDockSide.Left;
					case DockStyle.Right:
						return eDockSide.Right;
					default:
						return eDockSide.None;
				}
			}
		}

		private bool Horizontal
		{
			get { return Dock != DockStyle.Left && Dock != DockStyle.Right; }
		}

		/// <summary>Places the visible bars line by line and sizes the site to hold them.</summary>
		public void RecalcLayout()
		{
			if (_inLayout)
			{
				return;
			}
			_inLayout = true;
			try
			{
				SortedDictionary<int, List<Bar>> lines = new SortedDictionary<int, List<Bar>>();
				foreach (Control control in Controls)
				{
					Bar bar = control as Bar;
					if (bar == null || !bar.Visible)
					{
						continue;
					}
					List<Bar> line;
					if (!lines.TryGetValue(bar.DockLine, out line))
					{
						line = new List<Bar>();
						lines.Add(bar.DockLine, line);
					}
					line.Add(bar);
				}

				int position = 0;
				foreach (List<Bar> line in lines.Values)
				{
					line.Sort(delegate(Bar a, Bar b) { return a.DockOffset.CompareTo(b.DockOffset); });
					int thickness = 0;
					int along = 0;
					foreach (Bar bar in line)
					{
						bar.RecalcSize();
						along = Math.Max(along, bar.DockOffset);
						if (Horizontal)
						{
							bar.Location = new Point(along, position);
							along += bar.Width;
							thickness = Math.Max(thickness, bar.Height);
						}
						else
						{
							bar.Location = new Point(position, along);
							along += bar.Height;
							thickness = Math.Max(thickness, bar.Width);
						}
					}
					position += thickness;
				}

				if (Horizontal)
				{
					if (Height != position)
					{
						Height = position;
					}
				}
				else if (Width != position)
				{
					Width = position;
				}
			}
			finally
			{
				_inLayout = false;
			}
		}

		/// <summary>Releases the bars before the site is disposed, so none is disposed with it.</summary>
		public void PrepareDispose()
		{
			foreach (Control control in new List<Control>(ControlsOf(this)))
			{
				if (control is Bar)
				{
					Controls.Remove(control);
				}
			}
		}

		private static IEnumerable<Control> ControlsOf(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				yield return control;
			}
		}

		/// <summary>A right click on the site shows the manager's bar list.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right && Owner != null)
			{
				Owner.ShowBarsContextMenu(PointToScreen(e.Location));
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			RecalcLayout();
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			RecalcLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			RecalcLayout();
		}
	}
}
