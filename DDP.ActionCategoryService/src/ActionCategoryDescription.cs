namespace Callalor.DDP.ActionCategoryService
{
	/// <summary>
	/// This class stores the descriptions for an action category.
	/// </summary>
	public class ActionCategoryDescription
	{
		/// <summary>
		/// Name doubles as the registration ID in the manager, so two descriptions with the same
		/// name make startup throw.
		/// </summary>
		private readonly string _name = null;
		private readonly string _guid = null;
		private readonly string _descriptionToken = null;
		private readonly string _descriptionBaseName = null;
		private readonly string _descriptionAssembly = null;
		private readonly string _displayTextToken = null;
		private readonly string _displayTextBaseName = null;
		private readonly string _displayTextAssembly = null;

        /// <summary>
		/// Returns the name of the action category
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Returns the GUID of the action category
		/// </summary>
		public string GUID
		{
			get
			{
				return _guid;
			}
		}
		
		/// <summary>
		/// Returns the display text token of the action category
		/// </summary>
		public string DisplayTextToken
		{
			get
			{
				return _displayTextToken;
			}
		}

		/// <summary>
		/// Returns the display text assembly of the action category
		/// </summary>
		public string DisplayTextAssembly
		{
			get
			{
				return _displayTextAssembly;
			}
		}

		/// <summary>
		/// Returns the display text base name of the action category
		/// </summary>
		public string DisplayTextBaseName
		{
			get
			{
				return _displayTextBaseName;
			}
		}	

		/// <summary>
		/// Returns the description token of the action category
		/// </summary>
		public string DescriptionToken
		{
			get
			{
				return _descriptionToken;
			}
		}

		/// <summary>
		/// Returns the description assembly of the action category
		/// </summary>
		public string DescriptionAssembly
		{
			get
			{
				return _descriptionAssembly;
			}
		}

		/// <summary>
		/// Returns the description base name of the action category
		/// </summary>
		public string DescriptionBaseName
		{
			get
			{
				return _descriptionBaseName;
			}
		}	

        /// <summary>
        /// Immutable once built; every value comes from one ActionCategory element of the settings
        /// file. ConfigHelper passes string.Empty, never null, for any attribute the file leaves
        /// out.
        /// </summary>
        public ActionCategoryDescription(string name, string guid, 
			string descriptionToken, string descriptionAssembly, string descriptionBaseName, 
			string displayTextToken, string displayTextAssembly, string displayTextBaseName )
        {
			// The constructor's parameter order (description before display text, token before
			// assembly and base name) differs from the field order. Callers must follow the
			// parameters, not the fields.
			_name = name;
			_guid = guid;
			_descriptionAssembly = descriptionAssembly;
			_descriptionToken = descriptionToken;
			_descriptionBaseName = descriptionBaseName;
			_displayTextAssembly = displayTextAssembly;
			_displayTextBaseName = displayTextBaseName;
			_displayTextToken = displayTextToken;
		}
	}
}
