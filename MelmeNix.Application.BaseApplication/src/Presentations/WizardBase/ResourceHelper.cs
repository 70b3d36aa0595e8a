/*
 * Gives lazily created shared access to localized strings from the WizardFrameWorkResources
 * resource set in the executing assembly.
 */
using System.Reflection;
using System.Resources;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// Summary description for ResourceHelper.
    /// </summary>
    public class ResourceHelper
    {
        private ResourceManager resourceManager;
        private static ResourceHelper resourceHelper = null;

        private ResourceHelper( )
        {
            // The base name is this type's namespace plus ".WizardFrameWorkResources", which
            // resolves to MelmeNix.Application.Presentations.WizardBase.WizardFrameWorkResources.
            resourceManager = new ResourceManager(this.GetType().Namespace + ".WizardFrameWorkResources", Assembly.GetExecutingAssembly());
        }

        public static ResourceHelper GetInstance()
        {
            if( resourceHelper == null )
            {
                resourceHelper = new ResourceHelper( );
            }
            return resourceHelper;
        }

        public string GetString(string name)
        {
            // ResourceManager returns null when no resource has this name.
            return resourceManager.GetString(name);
        }
    }

}
