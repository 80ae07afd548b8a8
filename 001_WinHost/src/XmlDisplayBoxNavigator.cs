/*
 * An XPathNavigator over a native DisplayObj, held by pointer, whose position is kept in plain
 * fields: depth (-1 reports Root), node type, current attribute index, nav state and read state.
 * Clone and the copy constructor copy those fields and share the same DisplayObj pointer and name
 * table, so clones move independently over the same tree. MoveTo copies the position only from
 * another navigator of this type. Namespace, ID and base-URI queries return empty or false.
 * innerText walks a clone depth-first and joins the values of the text nodes.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;

internal sealed unsafe partial class XmlDisplayBoxNavigator : System.Xml.XPath.XPathNavigator
{
	/// <summary>
	/// The navigator starts at depth 0 on an element with no attribute selected (-1). The pointer
	/// is stored as is, so the DisplayObj must stay alive as long as this navigator and its clones.
	/// </summary>
	public XmlDisplayBoxNavigator(DisplayObj* obj, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool englishComparisons)
		: base()
	{
		mDepth = 0;
		mReadState = System.Xml.ReadState.Initial;
		mNodeType = System.Xml.XPath.XPathNodeType.Element;
		mNavState = 0;
		mDisplayObj = obj;
		mNameTable = new NameTable();
		mCurrentAttribute = -1;
		mEnglishComparisons = englishComparisons;
	}
	 
	/// <summary>
	/// The name table and the DisplayObj pointer are shared with the source, not duplicated.
	/// </summary>
	XmlDisplayBoxNavigator(XmlDisplayBoxNavigator reader)
		: base()
	{
		mDepth = reader.mDepth;
		mCurrentAttribute = reader.mCurrentAttribute;
		mNameTable = reader.mNameTable;
		mDisplayObj = reader.mDisplayObj;
		mNavState = reader.mNavState;
		mReadState = reader.mReadState;
		mNodeType = reader.mNodeType;
		mEnglishComparisons = reader.mEnglishComparisons;
	}

	#region Overridden method and Property

	public override String BaseURI
	{
		get { return String.Empty; }
	}
			
	/// <summary>
	/// Every prefix resolves to the empty namespace.
	/// </summary>
	public override sealed String LookupNamespace(String s)
	{
		return String.Empty;
	}

	/// <summary>
	/// ns is ignored, so lookup is by name only.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveToAttribute(String name, String ns)
	{
		// Only an element has attributes; a name that is not found leaves the position unchanged.
		int offset = mNodeType == System.Xml.XPath.XPathNodeType.Element ? getAttributeIndex(name) : -1;
		if (offset == -1)
			return false;
		mCurrentAttribute = offset;
		mNodeType = System.Xml.XPath.XPathNodeType.Attribute;
		return true;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveToFirstAttribute()
	{
		// Only an element has attributes; a negative depth means the navigator is on the root.
		if (mDepth < 0 || mNodeType != System.Xml.XPath.XPathNodeType.Element)
			return false;
		else if (AttributeCount == 0)
			return false;
		mNodeType = System.Xml.XPath.XPathNodeType.Attribute;
		mCurrentAttribute = 0;
		return true;
	}

	/// <summary>
	/// The index moves forward only while it is below AttributeCount - 1. For example, with 3
	/// attributes, index 0 moves to 1, but index 2 returns false and stays at 2.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveToNextAttribute()
	{
		if (mNodeType != System.Xml.XPath.XPathNodeType.Attribute)
			return false;

		int thisindex;
		int maxindex = AttributeCount - 1;
		thisindex = mCurrentAttribute;

		if (thisindex < maxindex)
		{
			mCurrentAttribute = thisindex + 1;
			return true;
		}
		return false;
	}

	public override XmlNameTable NameTable 
	{
		get { return mNameTable; }
	}

	public override String NamespaceURI
	{
		get { return String.Empty; }
	}

	public override String Prefix
	{
		get { return String.Empty; }
	}

	/// <summary>
	/// The walk works on a clone, so this navigator's position is unchanged. For example, an
	/// element whose children are text "a" and an element holding text "b" yields "ab".
	/// </summary>
	public String innerText()
	{
		XmlDisplayBoxNavigator tempNav = new XmlDisplayBoxNavigator(this);
		StringBuilder sb;
		sb = new StringBuilder();
		innerText(sb, tempNav);
		return sb.ToString();
	}

	/// <summary>
	/// After visiting the children, MoveToParent puts tempNav back on the node, so the caller's
	/// MoveToNext loop continues among its siblings.
	/// </summary>
	public void innerText(StringBuilder sb, XmlDisplayBoxNavigator tempNav)
	{
		if (tempNav.NodeType == XPathNodeType.Text)
			sb.Append(tempNav.Value);
		else if (tempNav.MoveToFirstChild())
		{
			do
			{
				innerText(sb, tempNav);
			}
			while (tempNav.MoveToNext());
			tempNav.MoveToParent();
		}
	}

	public override sealed System.Xml.XPath.XPathNavigator Clone()
	{
		return new XmlDisplayBoxNavigator(this);
	}

	/// <summary>
	/// A navigator of another type returns false and leaves the position as it was. The name table
	/// and mEnglishComparisons are not copied.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveTo(System.Xml.XPath.XPathNavigator other)
	{
		var temp = other as XmlDisplayBoxNavigator;
		if (temp != null)
		{
			mDepth = temp.mDepth;
			mCurrentAttribute = temp.mCurrentAttribute;
			mDisplayObj = temp.mDisplayObj;
			mNavState = temp.mNavState;
			mReadState = temp.mReadState;
			mNodeType = temp.mNodeType;
			return true;
		}
		else
			return false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveToFirstNamespace(System.Xml.XPath.XPathNamespaceScope nScope )
	{
		return false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveToId(String id)
	{
		return false;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	public override sealed bool MoveToNextNamespace(System.Xml.XPath.XPathNamespaceScope nScope )
	{
		return false;
	}

	/// <summary>
	/// Names never carry a prefix, so Name equals LocalName.
	/// </summary>
	public override String Name
	{
		get { return LocalName; }
	}

	/// <summary>
	/// At depth -1 the node reports Root, whatever mNodeType holds.
	/// </summary>
	public override XPathNodeType NodeType
	{
		get 
		{
			if (mDepth == -1)
				return XPathNodeType.Root;
			else
				return mNodeType;
		}
	}
	#endregion

	/// <summary>
	/// mDepth is -1 on the root, and mCurrentAttribute is -1 when no attribute is selected.
	/// </summary>
	private int mDepth;
	private int mCurrentAttribute;
	private XmlNameTable mNameTable;
	private DisplayObj* mDisplayObj;
	private ReadState mReadState;
	private XPathNodeType mNodeType;
	private int mNavState;
	private bool mEnglishComparisons;
}
