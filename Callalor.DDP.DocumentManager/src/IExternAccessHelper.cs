/*
 * A single call that takes an ActionGroup and returns its add-new-item menu points as an untyped
 * IList.
 */
namespace Callalor.DDP.DocumentManager
{
	using System.Collections;

	using Callalor.DDP.DesktopObjects.Contexts;
	using Callalor.DDP.DesktopObjects.Actions;

	public interface IExternAccessHelper
	{
		IList AddNewItemMenuPoints( ActionGroup group ) ;
	}
}
