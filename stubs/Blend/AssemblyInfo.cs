// Stand-in for the Blend SDK (not served by any registry here): maps its drawing XAML namespace to the
// stand-in shapes.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Media")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/drawing", "ed")]
