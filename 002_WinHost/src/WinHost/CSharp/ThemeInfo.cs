/*
 * The default styles of calrera's controls (SpinButton, SearchTextBox) and the ThemeResKeys
 * defaults live in this assembly's Themes/Generic.xaml.
 */
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
