// Stand-in for the Microsoft.Samples LocalizationFilter component: the DDP shortcuts page only
// creates one; nothing else of it is called.
namespace Microsoft.Samples
{
    using System.ComponentModel;

    /// <summary>
    /// A component placed on a form by the designer.
    /// </summary>
    public class LocalizationFilter : Component
    {
    }
}
