/*
 * A numbered layer that collects an invalid rectangle. Each new layer takes the next value of a
 * static counter as its ID, so the first has ID 1. invalidateRect grows the stored rectangle to
 * cover each area passed in.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WinHost.CSharp;

namespace WinHost
{
    internal sealed class WPFLayer
    {
        private static int sCreatedLayerCount;
        private int mLayerID;
        private Rect mInvalidRect;

        // ctor
        public WPFLayer(Rect invalidRect)
        {
            // Incremented without any locking; the ID is the counter's value after this instance
            // is counted.
            ++sCreatedLayerCount;
            mLayerID = sCreatedLayerCount;
            mInvalidRect = invalidRect;
        }

        public int layerID()
        {
            return mLayerID;
        }

        public void invalidateRect(Rect invalidRect)
        {
            // Union changes the stored field in place: (0,0,10,10) united with (5,5,10,10) becomes
            // (0,0,15,15), and a Rect.Empty field becomes the passed rectangle.
            mInvalidRect.Union(invalidRect);
        }

        /// <summary>
        /// Rect is a struct, so callers get a copy, and changing it does not affect the layer.
        /// </summary>
        public Rect getInvalidRect()
        {
            return mInvalidRect;
        }
    }
}
// END WinHost/WPFLayer.cs
