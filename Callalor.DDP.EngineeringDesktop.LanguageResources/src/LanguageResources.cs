/*
 * Defines a class with no state; its parameterless constructor does nothing.
 */
namespace Callalor.DDP.EngineeringDesktop.LanguageResources
{
    public class LanguageResources
    {
        public LanguageResources()
        {
        }
    }
}
