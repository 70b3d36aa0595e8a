using System.Windows.Forms;


namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Holds a control together with the parent it is placed under.
	/// </summary>
	class ControlHostChildData
	{
		//child control
		internal Control _control = null;

		// parent control when control get undocked parent is form
		internal Control _parent = null;

		internal ControlHostChildData(Control c ,Control p)
		{
			_control = c;
			_parent = p;
		}
	}
}
