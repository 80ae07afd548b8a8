/*
 * WPF routed command that carries either a numeric submenu ID or a pointer to a native GMenuItem.
 * The integer factory names the command after the ID and leaves the item pointer null. The named
 * factory stores the item pointer, sets the submenu ID to -1, and then registers input gestures.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace WinHost
{
	internal sealed partial class ELRORIACommand : System.Windows.Input.RoutedCommand, System.IDisposable
	{
		/// <summary>
		/// Only the pointer is held; neither this class nor its disposal frees the item it points
		/// to.
		/// </summary>
		private unsafe GMenuItem* m_ItemInfo;
		private int m_SubmenuID;

		public static ELRORIACommand createInstance(int nCmdID) // Standard command
		{
			// With the invariant culture the name is always plain digits, e.g. ID 42 becomes "42"
			// whatever the user's locale.
			string name = nCmdID.ToString(CultureInfo.InvariantCulture);

			return new ELRORIACommand(nCmdID, name, typeof(ELRORIACommand), new InputGestureCollection());
		}

		public static unsafe ELRORIACommand createInstance(string name, GMenuItem* pmInfo) // Custom command
		{
			ELRORIACommand cmd = new ELRORIACommand(name, typeof(ELRORIACommand), new InputGestureCollection());

			// The item pointer is stored before registerInputGestures runs on the new command.
			cmd.setItemInfo(pmInfo);

			cmd.registerInputGestures();

			return cmd;
		}

		protected unsafe ELRORIACommand(int nCmdID, string name, Type registeringType, InputGestureCollection gestures)
			:base(name, registeringType, gestures)
		{
			m_ItemInfo = null;
			m_SubmenuID = nCmdID;
		}

		protected unsafe ELRORIACommand(string name, Type registeringType, InputGestureCollection gestures)
			:base(name, registeringType, gestures)
		{
			m_ItemInfo = null;
			// -1 marks a custom command, which has no submenu ID.
			m_SubmenuID = -1;
		}

		private void releaseResources()
		{
		}

		public unsafe GMenuItem* getItemInfo()
		{
			return m_ItemInfo;
		}

		public unsafe void setItemInfo(GMenuItem* pmInfo)
		{
			m_ItemInfo = pmInfo;
		}

		public int getSubmenuID()
		{
			return m_SubmenuID;
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				releaseResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);

			System.GC.SuppressFinalize(this);
			// KeepAlive keeps this instance reachable until SuppressFinalize has completed.
			System.GC.KeepAlive(this);
		}
	}
}
