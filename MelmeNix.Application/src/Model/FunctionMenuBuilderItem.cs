using System.Collections.Generic;
using Fdt.Dtm.Functions;

namespace MelmeNix.Application.Model
{
    /// <summary>
    /// A menu entry for a DTM function, built from the DTM's function description and the menu
    /// template.
    /// </summary>
    public class FunctionMenuBuilderItem : MenuBuilderItem
    {
        private readonly List<FunctionMenuBuilderItem> _children = new List<FunctionMenuBuilderItem>();

        public FunctionMenuBuilderItem(string applicationId)
            : this(applicationId, string.Empty)
        {
        }

        public FunctionMenuBuilderItem(string applicationId, string captionIconKey)
            : base(captionIconKey)
        {
            ApplicationId = applicationId;
            // Enabled by the status of the DTM function placed on it, or by its enabled children.
            Enabled = false;
        }

        public FunctionMenuBuilderItem Parent { get; private set; }

        public string FunctionId { get; set; }

        public FunctionItem FunctionItem { get; set; }

        /// <summary>
        /// Set once a DTM function has been placed on this template item.
        /// </summary>
        public bool IsUsed { get; set; }

        public bool Checked { get; set; }

        public bool EnabledAlthoughDisabled { get; set; }

        public new IList<FunctionMenuBuilderItem> Children
        {
            get { return _children; }
        }

        public void Add(FunctionMenuBuilderItem child)
        {
            child.Parent = this;
            _children.Add(child);
            base.Add(child);
        }
    }
}
