/*
 * Exception with a fixed message saying the number of panel buttons cannot be set, created with or
 * without an inner exception.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions ;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
	public class PanelKeyCapacityException : DDPApplicationException 
	{
		public PanelKeyCapacityException ( ) 
			: base ( "PanelKeyCapacityException" ) 
		{ 
			FormatException ( ) ;
		}

		public PanelKeyCapacityException ( Exception innerException ) 
			: base ( "PanelKeyCapacityException" , innerException )
		{
			FormatException ( ) ;
		}

		protected override void FormatException ( )
		{
			base.FormatException ( ) ;
			// No count or limit is included; the text is the same for every instance.
			messageText = "It is not possible to set the number of Panel buttons.\n" ;
		}
	}
}
