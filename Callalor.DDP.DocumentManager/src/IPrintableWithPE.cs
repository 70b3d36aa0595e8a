namespace Callalor.DDP.DocumentManager
{
	/// <summary>
	/// Extended IPrintable Interface to handle injection with Print Engine
	/// </summary>
	public interface IPrintableWithPE
	{
		/// <summary>
		/// Begin and End bracket the OnPrintPage calls; the engine and device context are passed
		/// untyped.
		/// </summary>
		void OnPrintBegin(object printEngine);
		void OnPrintPage(object deviceContext);
		void OnPrintEnd(object printEngine);
	}
}
