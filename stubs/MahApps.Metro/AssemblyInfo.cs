// Stand-in for MahApps.Metro (not served by any registry here): maps its XAML namespace to the
// stand-in controls, and names Themes/Generic.xaml as the home of their default styles.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]
