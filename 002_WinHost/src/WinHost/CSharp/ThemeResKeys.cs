/*
 * Resource keys of the theme brushes and styles the host looks up; the theme dictionaries define
 * them under these keys.
 */
using System.Windows;

namespace WinHost.CSharp
{
	public static class ThemeResKeys
	{
		public static readonly ComponentResourceKey ELRORIACommandBarBaseBrush = new ComponentResourceKey(typeof(ThemeResKeys), nameof(ELRORIACommandBarBaseBrush));
		public static readonly ComponentResourceKey ELRORIAToolBarBackground = new ComponentResourceKey(typeof(ThemeResKeys), nameof(ELRORIAToolBarBackground));
		public static readonly ComponentResourceKey ELRORIAToolBarSeparatorStyle = new ComponentResourceKey(typeof(ThemeResKeys), nameof(ELRORIAToolBarSeparatorStyle));
		public static readonly ComponentResourceKey ELRORIAToolBarTrayHolderBackground = new ComponentResourceKey(typeof(ThemeResKeys), nameof(ELRORIAToolBarTrayHolderBackground));
		public static readonly ComponentResourceKey ELRORIAWindowMenuStyle = new ComponentResourceKey(typeof(ThemeResKeys), nameof(ELRORIAWindowMenuStyle));
	}
}
