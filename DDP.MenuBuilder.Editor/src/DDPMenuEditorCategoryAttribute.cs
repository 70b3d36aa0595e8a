using System;
using System.ComponentModel;

using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
    /// <summary>
    /// CategoryAttribute Q-Class for DDP.
    /// </summary>    
    [AttributeUsage(AttributeTargets.All)]
    public class DDPMenuEditorCategoryAttribute : CategoryAttribute
    {
        private readonly ResourceString resourceString = null;

		/// <summary>
		/// Constructs a new DDPCateogryAttribute to hold a resource key for localized Category name.
		/// </summary>
		/// <param name="category">Resource key value for a localized Category name</param>
		public DDPMenuEditorCategoryAttribute(string category)
			: base(category)
		{
			// The resource string is created once, when the attribute is constructed, so the
			// manager's resource description must be set by then.
			resourceString = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString(category);
		}

        /// <summary>
        /// The value argument is not used; the text always comes from the resource created for this
        /// attribute's category.
        /// </summary>
        protected override String GetLocalizedString(string value)
        {
            return resourceString.Text;
        }
    }
}
