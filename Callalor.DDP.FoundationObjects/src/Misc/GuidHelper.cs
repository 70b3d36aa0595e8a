/*
 * Produces GUID strings in one braced, lowercase form, both for new GUIDs and for normalizing
 * existing GUID text.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Misc
{
    public class GuidHelper
    {
        public static string NormalizeGUID ( string guid )
        {
            string strGuid ;

            try
            {
                // Format "B" wraps the lowercase digits in braces:
                // "0F8FAD5B-D9CB-469F-A165-70867728950E" becomes
                // "{0f8fad5b-d9cb-469f-a165-70867728950e}".
                strGuid = new Guid ( guid ).ToString ( "B" ) ;
            }
            catch ( Exception e ){throw new NormalizeGUIDException ( guid , e ) ;}

            return strGuid ;
        }

        public static string NewGUID ( )
        {
            return System.Guid.NewGuid ( ).ToString ( "B" ) ;
        }
    }
}
