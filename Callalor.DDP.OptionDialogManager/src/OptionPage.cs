using System;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// A page of the option dialog: the control of the type <see cref="ControlName"/> in the
	/// assembly <see cref="OptionNode.Assembly"/>.
	/// </summary>
	public class OptionPage : OptionNode
	{
		private IOptionControl _control;

		/// <summary>Full name of the page's control type.</summary>
		public string ControlName { get; set; }

		/// <summary>The page's control, made by <see cref="Initialize"/>.</summary>
		public IOptionControl Control
		{
			get { return _control; }
		}

		/// <summary>
		/// Makes the page's control and hands it this node; a type that is no option control throws.
		/// </summary>
		public override void Initialize()
		{
			Type type = LoadedAssembly.GetType(ControlName, true);
			_control = (IOptionControl)Activator.CreateInstance(type);
			_control.FetchOptionNodeInfo(this);
		}

		/// <summary>Looks the texts of the node and of its control up again.</summary>
		public override void DoLanguageChange()
		{
			base.DoLanguageChange();
			if (_control != null)
			{
				_control.DoLanguageChange();
			}
		}
	}
}
