// Stand-in for Expression Blend interactivity (System.Windows.Interactivity): the XAML namespace the views use as i:.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
