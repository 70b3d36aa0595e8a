/*
 * Print, preview and page-setup hooks. FileDocumentBase forwards each one to an overridable method
 * that does nothing by default.
 */
namespace Callalor.DDP.DocumentManager
{
	public interface IPrintable
	{
		void OnPrint();
		void OnPrintPreview();
		void OnPageSetup();
	}
}
