/*
 * Wraps a failure to build a ResourceManager, appending the caller's info string to a fixed
 * message, with or without an inner exception.
 */
using System ;
using Callalor.DDP.FoundationObjects.Exceptions ;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
	public class CreateAssemblyResourceException : DDPApplicationException 
	{
		private readonly string _info = string.Empty ;

		public CreateAssemblyResourceException ( string info )
			: base ( "CreateAssemblyResourceException" )
		{
			// _info is set before FormatException runs, so the message includes it.
			_info = info ;
			FormatException ( ) ;
		}

		public CreateAssemblyResourceException ( string info , Exception innerException )
			: base ( "CreateAssemblyResourceException" , innerException )
		{
			_info = info ;
			FormatException ( ) ;
		}

		protected override void FormatException ( )
		{
			base.FormatException ( ) ;
			// With info "MyAssembly" the message reads "Could not create ResourceManager object",
			// a newline, then "Additional info : MyAssembly".
			messageText = "Could not create ResourceManager object\nAdditional info : " + _info ;
		}
	}
}
