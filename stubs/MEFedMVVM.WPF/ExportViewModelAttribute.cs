// Stand-in for MEFedMVVM's view-model export (MEFedMVVM.ViewModelLocator): a view model exported under its name.
using System;
using System.ComponentModel.Composition;

namespace MEFedMVVM.ViewModelLocator
{
    /// <summary>
    /// Exports a view model with its name as the contract name (contract type object), so that
    /// the container or the service locator gives it out by that name.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportViewModelAttribute : ExportAttribute
    {
        public ExportViewModelAttribute(string name)
            : base(name, typeof(object))
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
