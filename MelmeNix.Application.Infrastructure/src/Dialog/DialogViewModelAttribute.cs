using System;

namespace MelmeNix.Application.Infrastructure.Dialog
{
    /// <summary>
    /// Names the window class the dialog service shows for the marked view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class DialogViewModelAttribute : Attribute
    {
        public Type DialogType { get; set; }
    }
}
