/*
 * Maps a bitmap resource id of the native side ("IDB_<NAME>") to the icon of the same name, e.g.
 * "IDB_PRINTER" to the printer icon.
 */
using System;

namespace WinHost.CSharp
{
	public static class MapIDBToResource
	{
		private const string Prefix = "IDB_";

		/// <summary>
		/// Returns the icon named by the part after "IDB_" (underscores dropped), or null when the
		/// id is not an IDB_ id or names nothing.
		/// </summary>
		public static IconName LookupIDB(string resourceId)
		{
			if (resourceId == null || !resourceId.StartsWith(Prefix, StringComparison.Ordinal))
			{
				return null;
			}
			var name = resourceId.Substring(Prefix.Length).Replace("_", string.Empty);
			return name.Length == 0 ? null : new IconName(name);
		}
	}
}
