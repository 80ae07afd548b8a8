using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Opaque 1920-byte value type; only its size and layout are visible from managed code.
/// </summary>
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 1920)]
[NativeCppClass]
internal struct PdfGCanvas
{
	private long m_storage;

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
