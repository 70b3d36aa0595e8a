using System;
using System.ComponentModel;

namespace Callalor.DDP.DDPMenuEditor
{
    /// <summary>
    /// DescriptionAttribute for the properties the menu editor's property viewer shows; the
    /// description is given as plain text.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DDPMenuEditorDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Constructs a new DDPMenuEditorDescriptionAttribute holding the description text.
        /// </summary>
        /// <param name="description">The description of the property</param>
        public DDPMenuEditorDescriptionAttribute(string description)
            : base(description)
        {
        }
    }
}
