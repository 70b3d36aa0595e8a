// Stand-in for the DevExpress WPF bars library (DevExpress.Xpf.Bars): the XAML namespace of the bar items.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/bars", "dxb")]
