/*
 * Event payload that carries one ELRORIACommand, set at construction and exposed read-only through
 * Command.
 */
using System;

namespace WinHost
{
	internal sealed class ELRORIACommandEventArgs: System.EventArgs
	{
		private ELRORIACommand m_Command;

		public ELRORIACommandEventArgs(ELRORIACommand cmd)
		{
			m_Command = cmd;
		}

		public ELRORIACommand Command
		{
			get
			{
				return m_Command;
			}
		}
	}
}
