using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The engine's 1920-byte PDF canvas. Its own members close the block, after the engine's canvas
/// base: the GCHandle slots of its page setup, of the document it draws into and of the current
/// font, and the number of pages started.
/// </summary>
[UnsafeValueType]
[StructLayout(LayoutKind.Explicit, Size = 1920)]
[NativeCppClass]
internal struct PdfGCanvas
{
	[FieldOffset(0)]
	private long m_storage;
	[FieldOffset(1888)]
	internal msclr.ProxyAfo m_PageSetup;
	[FieldOffset(1896)]
	internal msclr.ProxyAfq m_Document;
	[FieldOffset(1904)]
	internal afe m_Font;
	[FieldOffset(1912)]
	internal int m_PageCount;

	public class delegate_proxy_type
	{
		private unsafe PdfGCanvas* m_p_native_target;

		public unsafe delegate_proxy_type(PdfGCanvas* pNativeTarget)
			=> m_p_native_target = pNativeTarget;

		/// <summary>
		/// After detach the proxy holds null and no longer points at the canvas.
		/// </summary>
		public unsafe void detach()
			=> m_p_native_target = null;
	}
}
