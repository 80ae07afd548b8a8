/*
 * Declares embedded COM interop types for part of the Excel object model: a sheet selection change
 * delegate, the Areas, Names and Errors collections, and the Name and Error items. Every member is
 * a runtime-implemented stub that calls the COM object by its DispId. Names yields Name objects
 * through Add, Item, its default member or enumeration. A Name leads to a Range through
 * RefersToRange, and Errors is indexed to reach an Error.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	//
	//  Event definitions for interface: AppEvents
	//
	[TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_SheetSelectionChangeEventHandler")]
	public delegate void AppEvents_SheetSelectionChangeEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object Sh, [In][MarshalAs(UnmanagedType.Interface)] Range Target);
	
	[DefaultMember("_Default")]
	[Guid("00020860-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[TypeIdentifier]
	[ComImport]
	public interface Areas : IEnumerable
	{
		//
		// miscellaneous properties
		//
		[DispId(118)]
		int Count
		{
			[DispId(118)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}
	

    [Guid("0002445D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeIdentifier]
    [ComImport]
	public interface Error
	{
		//
		// miscellaneous properties
		//
		[DispId(6)]
		bool Value
		{
			// Value shares DispId 6 with Name.Value yet returns bool here; dispatch IDs only have
			// meaning within their own interface, so the two do not clash, just as Count uses 118
			// on both Areas and Names.
			[DispId(6)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}
	
	[Guid("0002445C-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[TypeIdentifier]
	[ComImport]
	public interface Errors
	{
		/// <summary>
		/// The index is passed as a VARIANT (object marshaled as Struct), so callers can hand over
		/// any index type the COM object accepts; the result comes back as an Error interface
		/// pointer.
		/// </summary>
		[DispId(170)]
		Error this[[In][MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[DispId(170)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
	
	[DefaultMember("_Default")]
	[Guid("000208B9-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[TypeIdentifier]
	[ComImport]
	public interface Name
	{
		/// <summary>
		/// DispId 0 is the standard COM default-value ID; together with DefaultMember on the
		/// interface, it makes _Default the member used when a Name object itself is read as a
		/// value.
		/// </summary>
		[DispId(0)]
		string _Default
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		
		//
		// methods
		//
		[DispId(117)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Delete();
		
		//
		// miscellaneous properties
		//
		[DispId(110)]
		string Name
		{
			[DispId(110)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			// Each setter reuses its getter's DispId, because a COM property's get and put share
			// one ID, and passes the new string in as a BSTR.
			[DispId(110)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		[DispId(6)]
		string Value
		{
			[DispId(6)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(6)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		//
		// ranges
		//
		[DispId(1160)]
		Range RefersToRange
		{
			// Only a getter is declared, so the Range can be read through this property but not
			// replaced.
			[DispId(1160)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
	
	/// <summary>
	/// Add, DispId 181, takes eleven optional VARIANT arguments, so a caller can pass only the ones
	/// it needs, for example just Name and RefersTo, and gets back a Name.
	/// </summary>
	[DefaultMember("_Default")]
	[Guid("000208B8-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[TypeIdentifier]
	[ComImport]
	public interface Names : IEnumerable
	{
		//
		// methods
		//
		[DispId(181)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Name Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object Name, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersTo, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Visible, [In][Optional][MarshalAs(UnmanagedType.Struct)] object MacroType, [In][Optional][MarshalAs(UnmanagedType.Struct)] object ShortcutKey, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Category, [In][Optional][MarshalAs(UnmanagedType.Struct)] object NameLocal, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersToLocal, [In][Optional][MarshalAs(UnmanagedType.Struct)] object CategoryLocal, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersToR1C1, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersToR1C1Local);
		
		/// <summary>
		/// Item (DispId 170) and _Default (DispId 0) take identical optional parameters; the DispId
		/// 0 copy acts as the collection's default member named by DefaultMember.
		/// </summary>
		[DispId(170)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Name Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object Index, [In][Optional][MarshalAs(UnmanagedType.Struct)] object IndexLocal, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersTo);
		
		[DispId(0)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Name _Default([In][Optional][MarshalAs(UnmanagedType.Struct)] object Index, [In][Optional][MarshalAs(UnmanagedType.Struct)] object IndexLocal, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersTo);
		
		//
		// miscellaneous properties
		//
		[DispId(118)]
		int Count
		{
			[DispId(118)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// DispId -4 is the standard COM enumerator ID; the custom marshaler wraps the returned
		/// IEnumVARIANT as a managed IEnumerator, which lets foreach walk the collection.
		/// </summary>
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();
	}
}
