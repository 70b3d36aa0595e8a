using System;
using System.Reflection;
using System.Resources;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// A node of the option dialog's tree, as an IWOptions_*.xml file describes it: its name and
	/// description tokens, looked up in the resources of its assembly.
	/// </summary>
	public abstract class OptionNode : IOptionNode
	{
		private string _text = string.Empty;
		private string _description = string.Empty;
		private Assembly _loadedAssembly;

		/// <summary>Token of the node's name.</summary>
		public string NameToken { get; set; }

		/// <summary>Token of the node's description.</summary>
		public string DescriptionToken { get; set; }

		/// <summary>Name of the assembly that holds the node's resources (and page control).</summary>
		public string Assembly { get; set; }

		/// <summary>Optional identity of the node; the order file may name it as default page.</summary>
		public string Guid { get; set; }

		/// <summary>Optional base name of the resources the tokens are looked up in.</summary>
		public string ResourceBaseName { get; set; }

		/// <summary>Optional help of the node.</summary>
		public HelpProvider HelpProvider { get; set; }

		/// <summary>The name shown in the tree.</summary>
		public string Text
		{
			get { return _text; }
		}

		/// <summary>The description shown above the page.</summary>
		public string Description
		{
			get { return _description; }
		}

		/// <summary>The assembly named by <see cref="Assembly"/>, loaded on first use.</summary>
		protected Assembly LoadedAssembly
		{
			get
			{
				if (_loadedAssembly == null)
				{
					_loadedAssembly = System.Reflection.Assembly.Load(Assembly);
				}
				return _loadedAssembly;
			}
		}

		/// <summary>Prepares the node once its attributes are read.</summary>
		public virtual void Initialize()
		{
		}

		/// <summary>
		/// Looks the name and description up in the current UI culture; without resources, or for
		/// a token they lack, the token itself is shown.
		/// </summary>
		public virtual void DoLanguageChange()
		{
			ResourceManager resources = null;
			if (!string.IsNullOrEmpty(ResourceBaseName))
			{
				resources = new ResourceManager(ResourceBaseName, LoadedAssembly);
			}
			_text = LookUp(resources, NameToken);
			_description = LookUp(resources, DescriptionToken);
		}

		private static string LookUp(ResourceManager resources, string token)
		{
			string text = null;
			if (resources != null)
			{
				try
				{
					text = resources.GetString(token);
				}
				catch (MissingManifestResourceException)
				{
				}
			}
			return text ?? token;
		}
	}
}
