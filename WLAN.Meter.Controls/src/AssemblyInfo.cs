using System.Windows;

// Default styles (BaseMenuWindow, BaseHeaderMenuWindow) and the ComponentResourceKey resources
// of WLANTesterTheme are looked up in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
