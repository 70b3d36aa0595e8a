namespace Callalor.DDP.DesktopObjects.References
{
	/// <summary>
	/// Common base of the reference info interfaces; the concrete interface is chosen by
	/// <see cref="IDesktopObjectReferenceInfo.ReferenceStyle"/>.
	/// </summary>
	public interface IReferenceInfo
	{
	}
}
