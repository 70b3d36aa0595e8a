/*
 * Declares an attribute that tags a class, interface, struct, enum, delegate or whole assembly
 * with an application category string and an application-class flag. Its no-argument constructor
 * and settable properties let both be given as named arguments, for example
 * [Application(ApplicationCategory = "...", ApplicationClass = true)].
 */
using System;
using System.Runtime.InteropServices;

namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// ComVisible(true) exposes the attribute type to COM. The AttributeUsage leaves AllowMultiple
    /// at its default, so each target can carry it at most once.
    /// </summary>
    [ComVisible(true),AttributeUsage(AttributeTargets.Class|AttributeTargets.Interface|AttributeTargets.Struct|AttributeTargets.Enum|AttributeTargets.Delegate|AttributeTargets.Assembly)]
    public class ApplicationAttribute:System.Attribute
    {
        private string _applicationCategory;
        /// <summary>
        /// Stays false unless a named argument sets it.
        /// </summary>
        private bool _applicationClass;

        public ApplicationAttribute()
        {
        }
        public string ApplicationCategory
        {
            get
            {
                return _applicationCategory;
            }
            set
            {
                _applicationCategory=value;
            }
        }
        public bool ApplicationClass
        {
            get
            {
                return _applicationClass;
            }
            set
            {
                _applicationClass=value;
            }
        }
    }
}
