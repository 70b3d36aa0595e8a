using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
    /// <summary>
    /// Namespace documentation
    /// </summary>
    [TypeRelationDynamics(TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
    [System.Runtime.CompilerServices.CompilerGenerated]	
    public class NamespaceDoc
    {
        /// <summary>
        /// Namespace documentation constructor
        /// </summary>
        public NamespaceDoc()
        {

        }
    }
}
