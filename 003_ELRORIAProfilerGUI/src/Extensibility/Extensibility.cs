/*
 * Declares the COM contract an add-in host uses to drive an add-in through connection, add-in list
 * updates, startup completion, shutdown start and disconnection, plus the mode enums passed on
 * connect and disconnect. TypeIdentifier lets the runtime treat these local declarations as the
 * same types as any other with matching identity.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Extensibility
{
	[Guid("B65AD801-ABAF-11d0-BB8B-00A0C90F2744")]
	[ComImport]
	[TypeIdentifier]
	public interface IDTExtensibility2
	{
		/// <summary>
		/// None of these methods has a managed body; InternalCall with the Runtime code type sends
		/// each call to the COM object, which is reached by DispIds 1 to 5.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnConnection([In][MarshalAs(UnmanagedType.IDispatch)] object Application, [In] ext_ConnectMode ConnectMode, [In][MarshalAs(UnmanagedType.IDispatch)] object AddInInst, [In] ref Array custom);
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnDisconnection([In] ext_DisconnectMode RemoveMode, [In] ref Array custom);
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnAddInsUpdate([In] ref Array custom);
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnStartupComplete([In] ref Array custom);
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnBeginShutdown([In] ref Array custom);
	}
	[Guid("289E9AF1-4973-11D1-AE81-00A0C90F26F4")]
	[TypeIdentifier("ac0714f2-3d04-11d1-ae7d-00a0c90f26f4", "Extensibility.ext_ConnectMode")]
	public enum ext_ConnectMode
	{
		/// <summary>
		/// Values are implicit, counting up from 0, so ext_cm_UISetup is 5; reordering members
		/// would change the numbers exchanged with the host.
		/// </summary>
		ext_cm_AfterStartup,
		ext_cm_Startup,
		ext_cm_External,
		ext_cm_CommandLine,
		ext_cm_Solution,
		ext_cm_UISetup
	}
	[Guid("289E9AF2-4973-11D1-AE81-00A0C90F26F4")]
	[TypeIdentifier("ac0714f2-3d04-11d1-ae7d-00a0c90f26f4", "Extensibility.ext_DisconnectMode")]
	public enum ext_DisconnectMode
	{
		/// <summary>
		/// Same implicit numbering: ext_dm_HostShutdown is 0 and ext_dm_SolutionClosed is 3.
		/// </summary>
		ext_dm_HostShutdown,
		ext_dm_UserClosed,
		ext_dm_UISetupComplete,
		ext_dm_SolutionClosed
	}
}
