using System.Reflection;
using System.Windows;

[assembly: AssemblyVersion("1.1.0.0")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
