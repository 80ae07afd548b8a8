/*
 * Declares embedded COM ribbon interfaces: the host asks an IRibbonExtensibility implementer for a
 * string by ribbon ID, and IRibbonControl exposes a read-only Id.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	[Guid("000C0395-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface IRibbonControl
	{
		[DispId(1)]
		string Id
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
	[Guid("000C0396-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface IRibbonExtensibility
	{
		/// <summary>
		/// Both the ribbon ID and the returned string cross as BSTRs, marshaled to and from .NET
		/// strings.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetCustomUI([In][MarshalAs(UnmanagedType.BStr)] string RibbonID);
	}
}
