using System.Drawing;

using Syncfusion.Windows.Forms.Tools;

namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	#region ENGLayoutOperation
	/// <summary>
	/// One recorded step of the tool window arrangement: the control it was done to and the stage
	/// (context) in which it was done. ResetToolWindowLayout replays the recorded steps in order.
	/// </summary>
	internal abstract class ENGLayoutOperation
	{
		private readonly ENGToolWindowControlHost _control;
		private LayoutOperationContext _context = LayoutOperationContext.None;

		protected ENGLayoutOperation(ENGToolWindowControlHost control)
		{
			_control = control;
		}

		internal ENGToolWindowControlHost Control
		{
			get { return _control; }
		}

		internal LayoutOperationContext Context
		{
			get { return _context; }
			set { _context = value; }
		}
	}
	#endregion ENGLayoutOperation

	#region ENGDockLayoutOperation
	/// <summary>
	/// A tool window docked with a dock style to the frame (no parent) or to another tool window.
	/// </summary>
	internal class ENGDockLayoutOperation : ENGLayoutOperation
	{
		private readonly ENGToolWindowControlHost _parent;
		private readonly DockingStyle _dockStyle;
		private int _size;

		internal ENGDockLayoutOperation(ENGToolWindowControlHost control,ENGToolWindowControlHost parent,DockingStyle dockStyle,int size)
			: base(control)
		{
			_parent = parent;
			_dockStyle = dockStyle;
			_size = size;
		}

		internal ENGToolWindowControlHost Parent
		{
			get { return _parent; }
		}

		internal DockingStyle DockStyle
		{
			get { return _dockStyle; }
		}

		internal int Size
		{
			get { return _size; }
			set { _size = value; }
		}
	}
	#endregion ENGDockLayoutOperation

	#region ENGFloatLayoutOperation
	/// <summary>
	/// A tool window floated in its own window with the given screen bounds.
	/// </summary>
	internal class ENGFloatLayoutOperation : ENGLayoutOperation
	{
		private readonly Rectangle _rect;

		internal ENGFloatLayoutOperation(ENGToolWindowControlHost control,Rectangle rect)
			: base(control)
		{
			_rect = rect;
		}

		internal Rectangle Rect
		{
			get { return _rect; }
		}
	}
	#endregion ENGFloatLayoutOperation
}
