/*
 * Obsolete wrapper that stores an exception plus extra text and passes the exception on to
 * ExceptionReport.DoReport when Show or ShowDialog is called; it never displays a window itself.
 */
using System;
using System.Windows.Forms;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
	[Obsolete ( "use ExceptionReport instead of this class." )]
	public class ExceptionDialog
	{
		protected Exception theException ;
		protected string theExtraInfo = String.Empty ;

		public ExceptionDialog ( )
		{
		}

		public void SetException ( Exception ex )
		{
			SetException ( ex , string.Empty ) ;
		}

		public void SetException ( Exception ex , string extra )
		{
			// Either argument being null throws before any field changes, so a prior exception
			// stays set.
			if ( ex == null || extra == null ) throw new ArgumentNullException ( "ex" ) ;
			theException = ex ;
			theExtraInfo = extra;
		}

		public void SetException ( ExceptionListException ex )
		{
			SetException ( ex , string.Empty ) ;
		}

		public void SetException ( ExceptionListException ex , string extra )
		{
			if ( ex == null || extra == null ) throw new ArgumentNullException ( "ex" ) ;
			theException = ex ;
			theExtraInfo = extra;
		}

		public DialogResult ShowDialog ( ) 
		{
			// ShowDialog always returns DialogResult.None after reporting, since no dialog is
			// shown.
			Show ( ) ;
			return DialogResult.None ;
		}

		public void Show ( )
		{
			// Before any SetException call, Show does nothing.
			if ( theException != null )
			{
				// IsSubclassOf is false for ExceptionListException itself, so an instance of
				// exactly that type takes the else branch; only derived types reach the list
				// overload.
				if ( theException.GetType ( ).IsSubclassOf ( typeof ( ExceptionListException ) ) )
				{
					ExceptionReport.DoReport ( theException as ExceptionListException ) ;
				}
				else
				{
					ExceptionReport.DoReport ( theException ) ;
				}
			}
		}
	}
}
