// Stand-in for Dragablz (not served by any registry here): maps its XAML namespace to the stand-in types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://dragablz.net/winfx/xaml/dragablz", "Dragablz")]
[assembly: XmlnsPrefix("http://dragablz.net/winfx/xaml/dragablz", "dragablz")]
