/*
 * Exception raised when a config file reports a version other than the expected one; it derives
 * from Exception directly, not from DDPApplicationException.
 */
using System;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
	public class ConfigFileVersionMismatchException : Exception
	{
		private readonly string _configFileName ;
		private readonly float _configFileVersion ;
		private readonly float _expectedVersion ;

		public ConfigFileVersionMismatchException ( string configFileName , float configFileVersion , float expectedVersion )
		{
			_configFileName = configFileName ;
			_configFileVersion = configFileVersion ;
			_expectedVersion = expectedVersion ;
		}

		public override string Message
		{
			// Message returns the same text as ToString, so no type name or stack trace is added
			// when either is printed.
			get { return ToString ( ) ; }
		}

		public override string ToString ( )
		{	
			// The floats are formatted with the current culture, so under de-DE a version of 1.5
			// prints as "1,5".
			return "Config file version mismatch. Config file '" + _configFileName + "' has version " + _configFileVersion + 
				" instead of expected version " + _expectedVersion;
		}
	}
}
