namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// The help an IWOptions_*.xml file names for a folder or page: a type of an assembly and a tag.
	/// </summary>
	public class HelpProvider
	{
		/// <summary>The node the help belongs to.</summary>
		public OptionNode Node { get; set; }

		/// <summary>Name of the assembly of the help type.</summary>
		public string Assemblyname { get; set; }

		/// <summary>Full name of the help type.</summary>
		public string Typename { get; set; }

		/// <summary>Optional tag handed to the help.</summary>
		public string Tag { get; set; }
	}
}
