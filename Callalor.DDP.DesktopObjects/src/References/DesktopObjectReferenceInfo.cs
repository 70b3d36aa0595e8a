/*
 * Abstract base for the ways a DesktopObjectReference can locate its target: it fixes the
 * reference style at construction and holds the owner, which subclasses notify through
 * OnReferenceValid and OnReferenceInvalid.
 */
using System.Xml;

namespace Callalor.DDP.DesktopObjects.References
{
	public abstract class DesktopObjectReferenceInfo
	{
		// members
		// referenceStyle
		private readonly DesktopObjectReferenceStyle _referenceStyle;
		protected DesktopObjectReference owner;

		// constructors/destructor
		protected DesktopObjectReferenceInfo(DesktopObjectReferenceStyle referenceStyle, DesktopObjectReference owner)
		{
			_referenceStyle = referenceStyle;
			this.owner = owner;
		}

		// objectmodel/interface
		// methods
		public abstract DesktopObject Resolve();

		public abstract void Prepare();
		public abstract void UnPrepare();

		public abstract void CopyTo(DesktopObjectReferenceInfo destination);

		internal abstract void AddReferenceElement(XmlWriter xmlWriter);
		// properties
		public DesktopObjectReferenceStyle ReferenceStyle
		{
			get
			{
				return _referenceStyle;
			}
		}

		/// <summary>
		/// Write-only; lets code in the assembly re-point the owner after construction, while the
		/// style stays fixed.
		/// </summary>
		internal DesktopObjectReference Owner
		{
			set
			{
				owner = value;
			}
		}

		protected void HandleResolveForReferencedNull()
		{
		}
	}
}
