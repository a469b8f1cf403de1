using System.Windows;

// Default styles of TableCell, SelectButton and InsertButton are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
