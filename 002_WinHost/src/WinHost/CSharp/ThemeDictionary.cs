/*
 * Adds nothing to ResourceDictionary; it only gives such dictionaries their own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinHost.CSharp
{
    public class ThemeDictionary : ResourceDictionary
    {
    }
}
