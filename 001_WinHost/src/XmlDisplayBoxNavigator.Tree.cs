/*
 * Presents the engine's display-object tree as an XPath node tree. The position is held in
 * mDisplayObj, mDepth, mNodeType, mNavState and mCurrentAttribute. mDepth -1 stands above the root
 * object and 0 on it, and each step into a child object or into an element's own text adds one.
 * Names, text, attributes and links all come from the imported DisplayObj functions, so the moves
 * only change the position fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.XPath;

/// <summary>
/// The tree walk of XmlDisplayBoxNavigator: elements are the engine's display objects, attributes
/// their named properties, and an element's own text is a text child (mNavState 1 stands on it).
/// The engine (ELRORIA.dll) answers every question about the tree.
/// </summary>
internal sealed unsafe partial class XmlDisplayBoxNavigator
{
	/// <summary>
	/// mNavState holds this while the navigator stands on an element's own text, and 0 otherwise.
	/// </summary>
	private const int NavOnText = 1;

	public override String LocalName
	{
		get
		{
			// Names go through mNameTable.Add, so equal names come back as one string instance;
			// other node types have an empty name.
			if (NodeType == XPathNodeType.Element)
				return mNameTable.Add(Marshal.PtrToStringUni(DisplayObj_name(mDisplayObj, mEnglishComparisons)) ?? String.Empty);
			if (NodeType == XPathNodeType.Attribute)
				return mNameTable.Add(attributeName(mCurrentAttribute));
			return String.Empty;
		}
	}

	public override String Value
	{
		get
		{
			// An attribute gives its engine value and a text node its element's own text, with an
			// engine null read as empty; other nodes give innerText.
			switch (NodeType)
			{
				case XPathNodeType.Attribute:
					return Marshal.PtrToStringUni(DisplayObj_attributeValue(mDisplayObj, mCurrentAttribute)) ?? String.Empty;
				case XPathNodeType.Text:
					return ownText();
				default:
					return innerText();
			}
		}
	}

	public override bool IsEmptyElement
	{
		// Empty only with neither a child object nor own text, the one case where MoveToFirstChild
		// fails on an element.
		get { return NodeType == XPathNodeType.Element && DisplayObj_firstChild(mDisplayObj) == null && ownText().Length == 0; }
	}

	public int AttributeCount
	{
		get { return mDepth < 0 ? 0 : DisplayObj_attributeCount(mDisplayObj); }
	}

	public int getAttributeIndex(String name)
	{
		// A linear, case-sensitive search over the names attributeName returns, which depend on
		// mEnglishComparisons; -1 when no attribute matches.
		int count = AttributeCount;
		for (int i = 0; i < count; i++)
		{
			if (String.Equals(attributeName(i), name, StringComparison.Ordinal))
				return i;
		}
		return -1;
	}

	public override bool IsSamePosition(XPathNavigator other)
	{
		var nav = other as XmlDisplayBoxNavigator;
		// The attribute index is compared only on attributes, since MoveToParent resets it to -1
		// on leaving one.
		return nav != null && nav.mDisplayObj == mDisplayObj && nav.mDepth == mDepth && nav.NodeType == NodeType
			&& nav.mNavState == mNavState && (NodeType != XPathNodeType.Attribute || nav.mCurrentAttribute == mCurrentAttribute);
	}

	public override bool MoveToFirstChild()
	{
		// From above the root, the first child is the root object itself, so only the depth and
		// node type change.
		if (mDepth == -1)
		{
			mDepth = 0;
			mNodeType = XPathNodeType.Element;
			return true;
		}
		if (NodeType != XPathNodeType.Element)
			return false;
		DisplayObj* child = DisplayObj_firstChild(mDisplayObj);
		if (child != null)
		{
			mDisplayObj = child;
			mDepth++;
			return true;
		}
		// A leaf with text gets that text as its only child. For example, an element at depth 1
		// with text "abc" moves to a text node at depth 2, and MoveToParent returns it to depth 1.
		if (ownText().Length == 0)
			return false;
		mNavState = NavOnText;
		mNodeType = XPathNodeType.Text;
		mDepth++;
		return true;
	}

	public override bool MoveToNext()
	{
		// Only elements below the root have siblings; text has none.
		return NodeType == XPathNodeType.Element && mDepth > 0 && moveToSibling(DisplayObj_nextSibling(mDisplayObj));
	}

	public override bool MoveToPrevious()
	{
		return NodeType == XPathNodeType.Element && mDepth > 0 && moveToSibling(DisplayObj_previousSibling(mDisplayObj));
	}

	public override bool MoveToParent()
	{
		switch (NodeType)
		{
			case XPathNodeType.Attribute:
				mCurrentAttribute = -1;
				mNodeType = XPathNodeType.Element;
				return true;
			case XPathNodeType.Text:
				mNavState = 0;
				mNodeType = XPathNodeType.Element;
				mDepth--;
				return true;
			case XPathNodeType.Element:
				// Leaving the root object (depth 0) keeps mDisplayObj and only drops to depth -1,
				// so MoveToFirstChild returns to the same object.
				if (mDepth > 0)
					mDisplayObj = DisplayObj_parent(mDisplayObj);
				mDepth--;
				return true;
			default:
				return false;
		}
	}

	private bool moveToSibling(DisplayObj* sibling)
	{
		if (sibling == null)
			return false;
		mDisplayObj = sibling;
		return true;
	}

	private String attributeName(int index)
	{
		return Marshal.PtrToStringUni(DisplayObj_attributeName(mDisplayObj, index, mEnglishComparisons)) ?? String.Empty;
	}

	private String ownText()
	{
		return Marshal.PtrToStringUni(DisplayObj_text(mDisplayObj)) ?? String.Empty;
	}

	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern DisplayObj* DisplayObj_parent(DisplayObj* obj);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern DisplayObj* DisplayObj_firstChild(DisplayObj* obj);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern DisplayObj* DisplayObj_nextSibling(DisplayObj* obj);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern DisplayObj* DisplayObj_previousSibling(DisplayObj* obj);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern IntPtr DisplayObj_name(DisplayObj* obj, [MarshalAs(UnmanagedType.U1)] bool english);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern IntPtr DisplayObj_text(DisplayObj* obj);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern int DisplayObj_attributeCount(DisplayObj* obj);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern IntPtr DisplayObj_attributeName(DisplayObj* obj, int index, [MarshalAs(UnmanagedType.U1)] bool english);
	[DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern IntPtr DisplayObj_attributeValue(DisplayObj* obj, int index);
}
