/*
 * Reference to a StatusbarPanelDescription: both constructors pass that type to the base
 * reference. Each read of Reference resolves it again and casts the result.
 */
using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	/// <summary>
	/// Summary description for StatusbarPanelDescriptionReference.
	/// </summary>
	public class StatusbarPanelDescriptionReference : DesktopObjectReference
	{
		protected internal StatusbarPanelDescriptionReference(DesktopObject parent)
			:base(parent, typeof(StatusbarPanelDescription))
		{
		}

		protected internal StatusbarPanelDescriptionReference(DesktopObject parent, string name)
			:base(parent, name, typeof(StatusbarPanelDescription))
		{
		}

		public new StatusbarPanelDescription Reference
		{
			get
			{
				// Without reference info the result is null. A resolved object that is not a
				// StatusbarPanelDescription makes the cast throw InvalidCastException.
				if(ReferenceInfo == null)
				{
					return null;
				}
				else
				{
					return (StatusbarPanelDescription) ReferenceInfo.Resolve();
				}
			}
		}

		protected internal override string GetXmlElement()
		{
			return "StatusbarPanelDescriptionReference";
		}
	}
}
