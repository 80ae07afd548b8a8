/*
 * Turns icon requests into WPF bitmap sources or GDI+ bitmaps. IconName normalizes a request into
 * either a file path or a lowercase resource stem. ImageLoader then routes it: paths are decoded
 * from disk, registered dynamic renderings are returned as stored, names in the .ico list come
 * from multi-frame icon resources at width 16 or 32, and every other name comes from a PNG folder
 * chosen by the active icon set. The static constructor builds the dynamic-icon table, a sorted
 * list of every embedded image key and the frame cache before any lookup runs. Each resource
 * lookup checks that key list first, so an absent resource falls back to the Missing icon instead
 * of throwing. Switching sets through LoadIconSet rebuilds the frame cache but leaves dynamic
 * icons registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static WinHost.CSharp.MapIDBToResource;
using Size = System.Windows.Size;

namespace WinHost.CSharp
{
    #region IconName

    /// <summary>
    /// Represents an icon specified either by a pack:// resource name
    /// or an absolute filename.  Represents an icon name,
    /// with the implication that there are large and small variants.
    /// </summary>
    [DebuggerDisplay("ResourceName = {ResourceName}, IsFileName = {IsFileName}")]
    public class IconName : IEquatable<IconName>, IComparable<IconName>
    {
        #region Fields

        /// <summary>
        /// The icon used when a requested image is not available.
        /// </summary>
        public static IconName Missing = new IconName("Missing");

        /// <summary>
        /// The printer icon.
        /// </summary>
        public static IconName Printer = new IconName("Printer");

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the lower-case name of the icon resource, or the filename if the name contains a period.
        /// </summary>
        public string ResourceName { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IconName"/> class.
        /// If the input name is not a filename and doesn't already end with "icon",
        /// it is turned into a resource name by appending "icon".
        /// </summary>
        /// <param name="elroriaName">Name of the elroria.</param>
        public IconName(string elroriaName)
        {
            // Lowercases with the invariant culture so that equality, hashing and the lowercased
            // master key list all compare one spelling; "Printer" becomes "printer" at this step.
            ResourceName = elroriaName.ToLowerInvariant();
            // A period marks a file path, which is kept as given apart from case. A resource stem
            // gets the suffix only once, so "Printer" ends as "printericon", while "printericon"
            // and "printer.png" stay unchanged.
            if (!ResourceName.Contains(".") && !ResourceName.EndsWith("icon"))
            {
                ResourceName += "icon";
            }
        }

        /// <summary>
        /// Efficient copy constructor, for constructor chaining
        /// </summary>
        /// <param name="other">The other one that is copied.</param>
        public IconName(IconName other)
        {
            // Takes the already normalized name as it is, skipping the lowercase and suffix steps
            // of the string constructor.
            ResourceName = other.ResourceName;
        }

#endregion Constructors

        #region Methods

        /// <summary>
        /// Determines whether this instance is a filename (as opposed to a resource name).
        /// </summary>
        /// <returns>true if this instance is a filename; otherwise, false.</returns>
        public bool IsFileName
        {
            // Any period counts, so a stem that contains one is treated as a path everywhere. The
            // same test decides at construction whether "icon" is appended.
            get { return ResourceName.Contains("."); }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null argument, or an object that is not an IconName, becomes null through the
            // as-cast and so compares unequal.
            return this.Equals(obj as IconName);
        }

        /// <summary>
        /// Determines whether the specified <see cref="IconName" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="IconName" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="IconName" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(IconName other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality depends only on the normalized name, so new IconName("Printer") equals new
            // IconName("printericon").
            return this.ResourceName == other.ResourceName;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the same string that Equals compares, so equal names always produce equal
            // hash codes when used as dictionary keys.
            return ResourceName.GetHashCode();
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance 
        /// precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>A value that indicates the relative order of the objects being compared. 
        /// The return value has these meanings: 
        /// Value Meaning Less than zero This instance precedes <paramref name="other">other</paramref> in the sort order. 
        /// Zero This instance occurs in the same position in the sort order as <paramref name="other">other</paramref>. 
        /// Greater than zero This instance follows <paramref name="other">other</paramref> in the sort order.</returns>
        public int CompareTo(IconName other)
        {
            if (ReferenceEquals(other, null))
            {
                // A null argument sorts before every instance, which matches the null handling in
                // the operators below.
                return 1;
            }

            // Ordinal comparison gives an order that does not depend on culture. List.BinarySearch
            // in PreferIcoFormat uses this method through the default comparer to locate names.
            return String.Compare(this.ResourceName, other.ResourceName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(IconName left, IconName right)
        {
            // Two nulls are equal, and a null left with a non-null right is unequal. A non-null
            // left hands off to Equals, which handles a null right.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(IconName left, IconName right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator &lt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator <(IconName left, IconName right)
        {
            // Null is treated as the smallest value: null < x is true for any non-null x, and null
            // < null is false.
            return (left != null) ? (left.CompareTo(right) < 0) : (right != null);
        }

        /// <summary>
        /// Implements the operator &lt;=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator <=(IconName left, IconName right)
        {
            // A null left is less than or equal to anything, including another null.
            return (left == null) || (left.CompareTo(right) <= 0);
        }

        /// <summary>
        /// Implements the operator &gt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator >(IconName left, IconName right)
        {
            // A null left is never greater than anything.
            return (left != null) && (left.CompareTo(right) > 0);
        }

        /// <summary>
        /// Implements the operator &gt;=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator >=(IconName left, IconName right)
        {
            // A null left is greater than or equal only to another null.
            return (left != null) ? (left.CompareTo(right) >= 0) : (right == null);
        }

        #endregion
    }

    #endregion IconName

    #region DynamicKey

    /// <summary>
    /// Represents a unique key (name and size) that identifies a dynamic icon
    /// as distinct from an icon name or filename.
    /// </summary>
    [DebuggerDisplay("Key = {Key}")]
    public class DynamicKey : IEquatable<DynamicKey>, IComparable<DynamicKey>
    {
        #region Properties

        /// <summary>
        /// Determines the key for an icon by combining the size and name.
        /// </summary>
        public string Key { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicKey"/> class.
        /// </summary>
        /// <param name="name">The name of an icon</param>
        /// <param name="size">The size.</param>
        public DynamicKey(IconName name, ImageSize size)
        {
            // Every size other than Small maps to "large", so each name has exactly two possible
            // keys. For example, Printer at small size gives "small/printericon".
            Key = (size == ImageSize.Small ? "small" : "large") + "/" + name.ResourceName;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null argument, or an object of another type, becomes null through the as-cast and
            // compares unequal.
            return Equals(obj as DynamicKey);
        }

        /// <summary>
        /// Determines whether the specified <see cref="DynamicKey" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="DynamicKey" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="DynamicKey" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(DynamicKey other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two keys match only when both the size prefix and the name match, so the small and
            // large renderings of one name are stored as separate entries.
            return this.Key == other.Key;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the same combined string that Equals compares, keeping dictionary lookups
            // consistent with equality.
            return Key.GetHashCode();
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance 
        /// precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>A value that indicates the relative order of the objects being compared. 
        /// The return value has these meanings: 
        /// Value Meaning Less than zero This instance precedes <paramref name="other">other</paramref> in the sort order. 
        /// Zero This instance occurs in the same position in the sort order as <paramref name="other">other</paramref>. 
        /// Greater than zero This instance follows <paramref name="other">other</paramref> in the sort order.</returns>
        public int CompareTo(DynamicKey other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }

            // Ordinal order on the combined string sorts all "large/" keys before all "small/"
            // keys.
            return String.Compare(this.Key, other.Key, StringComparison.Ordinal);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(DynamicKey left, DynamicKey right)
        {
            // The null rules are the same as for IconName: two nulls are equal, and null against
            // non-null is unequal.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(DynamicKey left, DynamicKey right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator &lt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator <(DynamicKey left, DynamicKey right)
        {
            // Null sorts first here as well, so null < key is true for any non-null key.
            return (left != null) ? (left.CompareTo(right) < 0) : (right != null);
        }

        /// <summary>
        /// Implements the operator &lt;=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator <=(DynamicKey left, DynamicKey right)
        {
            // A null left is less than or equal to anything.
            return (left == null) || (left.CompareTo(right) <= 0);
        }

        /// <summary>
        /// Implements the operator &gt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator >(DynamicKey left, DynamicKey right)
        {
            // A null left is never greater.
            return (left != null) && (left.CompareTo(right) > 0);
        }

        /// <summary>
        /// Implements the operator &gt;=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator >=(DynamicKey left, DynamicKey right)
        {
            // A null left is greater than or equal only to null.
            return (left != null) ? (left.CompareTo(right) >= 0) : (right == null);
        }

        #endregion
    }

    #endregion DynamicKey

    #region DynamicIcon

    /// <summary>
    /// Represents dynamic renderings of ELRORIA native objects.
    /// Identified by their dynamic key.
    /// </summary>
    [DebuggerDisplay("Key = {Key}, NominalSize={NominalSize}")]
    public class DynamicIcon
    {
        #region Properties

        /// <summary>
        /// Gets the key.
        /// </summary>
        public DynamicKey Key { get; }

        /// <summary>
        /// Gets the size at the nominal DPI (96 for modern displays).
        /// </summary>
        public System.Windows.Size NominalSize { get; }

        /// <summary>
        /// Gets the bitmap source.
        /// </summary>
        public BitmapSource BitmapSource { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicIcon"/> class.
        /// </summary>
        /// <param name="name">The name of an icon</param>
        /// <param name="size">The size.</param>
        /// <param name="bitmapSource">The bitmap source.</param>
        /// <param name="nominalSize">Size of the nominal.</param>
        public DynamicIcon(IconName name, ImageSize size, BitmapSource bitmapSource, Size nominalSize)
        {
            // The key is derived here from the name and size. This lets ImageLoader store the icon
            // and later find it with IsDynamicIcon and the same pair.
            Key = new DynamicKey(name, size);
            // Kept separate from the bitmap's pixel size. IconSize returns this value for dynamic
            // icons, so an icon with a nominal size of 16x16 rendered at 192 dpi (32 pixels) still
            // reports 16x16.
            NominalSize = nominalSize;
            BitmapSource = bitmapSource;
        }

        #endregion Constructors
    }

    #endregion DynamicIcon

    /// <summary>
    /// Handles retrieving icons from assemblies.
    /// </summary>
    public static class ImageLoader
    {
        #region Properties

        /// <summary>
        /// Gets the active icon set, setter is private due to the large overhead of
        /// the dynamicIcons which might rely on a given icon set.
        /// </summary>
        public static IconSet ActiveIconSet { get; private set; }

        /// <summary>
        /// Gets the active icon set name.
        /// </summary>
        public static string ActiveIconSetName { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Loads the icon set and clears the cache.
        /// </summary>
        /// <param name="set">The set.</param>
        public static void LoadIconSet(IconSet set)
        {
            // Rebuilds the .ico frame cache before switching sets. Dynamic icons stay registered
            // across the switch.
            ClearIconCache();
            ActiveIconSet = set;
            // The lowercased name becomes a folder segment in the PNG resource paths, which lets
            // those paths match the lowercased master key list. The value is whatever the set's
            // ToString returns.
            ActiveIconSetName = ActiveIconSet.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Clears the dynamic icons.
        /// </summary>
        public static void ClearDynamicIcons()
        {
            // Replaces the table with a new empty one. The static constructor calls this before
            // any lookup, so IsDynamicIcon never reads a null table.
            dynamicIcons = new Dictionary<DynamicKey, DynamicIcon>();
        }

        /// <summary>
        /// Adds the dynamic icon.  Expected to be called from main thread.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public static void AddDynamicIcon(DynamicIcon icon)
        {
            // Dictionary.Add throws ArgumentException when a rendering with the same name and size
            // is already registered. Replacing a rendering therefore goes through
            // ClearDynamicIcons, which drops every rendering.
            dynamicIcons.Add(icon.Key, icon);
        }

        /// <summary>
        /// Determines whether this is a dynamic icon - one that is rendered as opposed to loaded from resource.
        /// </summary>
        /// <param name="name">The name of an icon</param>
        /// <param name="size">The size.</param>
        /// <returns>true if the specified name is dynamic icon; otherwise, false.</returns>
        public static bool IsDynamicIcon(IconName name, ImageSize size)
        {
            // Builds a throwaway key so the lookup compares the combined "small/..." or
            // "large/..." string.
            return dynamicIcons.ContainsKey(new DynamicKey(name, size));
        }

        /// <summary>
        /// Gets the dynamic icon.
        /// </summary>
        /// <param name="name">The name of an icon</param>
        /// <param name="size">The size.</param>
        /// <returns>DynamicIcon.</returns>
        public static DynamicIcon GetDynamicIcon(IconName name, ImageSize size)
        {
            // The indexer throws KeyNotFoundException for an unregistered pair. LoadByName,
            // LoadByNameAsBitmap and IconSize each test IsDynamicIcon before calling this.
            return dynamicIcons[new DynamicKey(name, size)];
        }

        /// <summary>
        /// Renders the element to icon at the nominal size (96 dpi)
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="nominalWidth">Width of the element.</param>
        /// <param name="nominalHeight">Height of the element.</param>
        /// <param name="dpi">The dpi at which to render.</param>
        /// <returns>BitmapSource.</returns>
        public static BitmapSource RenderElementToIcon(FrameworkElement element, double nominalWidth, double nominalHeight, double dpi)
        {
            // Measuring with unbounded space lets the element take its natural size, and Arrange
            // then lays it out at that size. Together they give the element a layout, even when it
            // is not in a visual tree; otherwise it would have nothing laid out to render.
            element.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));

            // The pixel size scales the nominal 96-dpi size by the target dpi; for example, 16 at
            // 144 dpi gives 24 pixels. Math.Round rounds midpoints to even by default, so a
            // nominal 10 at 120 dpi gives 12.5, which rounds to 12.
            var bitmapWidth = (int) Math.Round(nominalWidth * dpi / 96.0);
            var bitmapHeight = (int) Math.Round(nominalHeight * dpi / 96.0);

            // The bitmap is tagged with the render dpi, so WPF still lays it out at the nominal
            // size. Pbgra32 is the pixel format RenderTargetBitmap accepts.
            var renderTarget = new RenderTargetBitmap(bitmapWidth, bitmapHeight, dpi, dpi, PixelFormats.Pbgra32);
            renderTarget.Render(element);

            return renderTarget;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is an .ico file already.
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <returns>true if this instance is an .ico file already; otherwise, false.</returns>
        private static bool PreferIcoFormat(IconName imageName)
        {
            // Tests membership in the static .ico list, using the ordinal IconName ordering. A
            // non-negative index means the name is served from a multi-frame .ico resource instead
            // of a theme PNG.
            return loadAsIconList.BinarySearch(imageName) >= 0;
        }

        /// <summary>
        /// Loads the specified resource identifier.
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <returns>BitmapSource.</returns>
        public static BitmapSource LoadByIDB(string resourceId)
        {
            if (resourceId == null)
            {
                throw new ArgumentNullException(nameof(resourceId));
            }

            // The identifier is resolved through LookupIDB. A null result means there is no
            // mapping and yields null, not the Missing icon.
            var resourceName = LookupIDB(resourceId);

            // Every resolved name is loaded at small size.
            return resourceName == null ? null : LoadByName(resourceName, ImageSize.Small);
        }

        /// <summary>
        /// Icons the exists - cheaper than loading the icon just to see if it exists.
        /// Looks for the large or small version of the icon
        /// </summary>
        /// <param name="name">The name of the icon.</param>
        /// <param name="size">The size of the icon to be found.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        public static bool IconExists(IconName name, ImageSize size)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // A path is checked for existence on disk only; there is no attempt to decode it.
            if (name.IsFileName)
            {
                return File.Exists(name.ResourceName);
            }

            // Names in the .ico list are reported as present without consulting the master list.
            // LoadIconSize still falls back to the Missing icon if the .ico is not embedded.
            if (PreferIcoFormat(name))
            {
                return true; //Just assume true
            }

            // Builds the same path that LoadPng uses; for example, Printer at large size under a
            // set named "light" checks "images/light/large/printericon.png". The dynamic table is
            // not consulted here.
            return IsImageAvailable("images/" + ActiveIconSetName + "/" + (size == ImageSize.Small ? "small" : "large") + "/" + name.ResourceName + ".png");
        }

        /// <summary>
        /// Gets the size of the nominal icon.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.Windows.Size.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        public static Size IconSize(IconName name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            BitmapSource icon = null;

            // The large variant is preferred when it exists, so a name with both variants reports
            // the large one's size. Because IconExists ignores dynamic icons, a dynamic icon with
            // no large resource takes the small branch.
            if (IconExists(name, ImageSize.Large))
            {
                icon = LoadByName(name, ImageSize.Large);
                // A dynamic icon reports its stored nominal size, not its pixel size, which
                // depends on the dpi it was rendered at.
                if (IsDynamicIcon(name, ImageSize.Large))
                {
                    return GetDynamicIcon(name, ImageSize.Large).NominalSize;
                }
            }

            else
            {
                icon = LoadByName(name, ImageSize.Small);
                if (IsDynamicIcon(name, ImageSize.Small))
                {
                    return GetDynamicIcon(name, ImageSize.Small).NominalSize;
                }
            }
            // A null here comes from a file that could not be decoded or an .ico whose decoding
            // failed. In that case the size is reported as 0x0.
            if (icon == null)
            {
                return new Size(0, 0);
            }

            // For loaded images, the pixel dimensions serve as the size.
            return new Size(icon.PixelWidth, icon.PixelHeight);
        }

        /// <summary>
        /// Loads the specified file or resource by name at the desired size.
        /// </summary>
        /// <param name="name">The name of a resource or a filename</param>
        /// <param name="size">Size of the preferred icon(small or large)</param>
        /// <returns>The bitmap</returns>
        public static BitmapSource LoadByName(IconName name, ImageSize size)
        {
            BitmapSource image;
            if (name.IsFileName)
            {
                try
                {
                    // OnLoad caches the whole image in memory during Create. Freeze then makes the
                    // frame read-only, so it can be used from threads other than the one that
                    // created it.
                    var frame = BitmapFrame.Create(new Uri(name.ResourceName, UriKind.RelativeOrAbsolute), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    if (frame != null && frame.CanFreeze)
                    {
                        frame.Freeze();
                    }
                    image = frame;
                }
                catch (NotSupportedException)
                {
                    image = null;
                }

                catch (ArgumentException)
                {
                    image = null;
                }

                catch (UriFormatException)
                {
                    image = null;
                }

                catch (IOException)
                {
                    image = null;
                }
            }

            else
            {
                // The order matters: a registered dynamic rendering takes precedence over an .ico
                // or PNG resource with the same name and size.
                if (IsDynamicIcon(name, size))
                {
                    return GetDynamicIcon(name, size).BitmapSource;
                }

                if (PreferIcoFormat(name))
                {
                    // Small maps to the frame of width 16; any other size maps to the frame of
                    // width 32.
                    return LoadIconSize(name, size == ImageSize.Small ? 16 : 32);
                }

                return LoadPng(name, size);
            }

            // Only the file branch reaches this point, because the resource branches return
            // directly.
            return image;
        }

        /// <summary>
        /// Loads a file by name into a bitmap using the largest available frame in the
        /// case of .tiff or .ico.
        /// </summary>
        /// <param name="name">The name of a resource or filename</param>
        /// <param name="size">The size.</param>
        /// <returns>Bitmap.</returns>
        public static Bitmap LoadByNameAsBitmap(IconName name, ImageSize size)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Bitmap image;
            // Follows the same order as LoadByName, but each resource route is turned into a
            // stream that GDI+ then decodes.
            if (!name.IsFileName)
            {
                if (IsDynamicIcon(name, size))
                {
                    // The dynamic BitmapSource is first encoded to PNG in memory, because GDI+
                    // reads streams or files, not WPF bitmap sources.
                    using (var stream = GetDynamicIconStream(name, size))
                    {
                        using (var loaded = new Bitmap(stream)) image = new Bitmap(loaded);
                    }
                }
                else if (PreferIcoFormat(name))
                {
                    // Uses the same 16/32 width rule as LoadByName and goes through LoadIconSize,
                    // including its cache.
                    using (var stream = GetIconStream(name, size == ImageSize.Small ? 16 : 32))
                    {

                        using (var loaded = new Bitmap(stream)) image = new Bitmap(loaded);
                    }
                }
                else
                {
                    using (var stream = GetPngStream(name, size))
                    {
                        using (var loaded = new Bitmap(stream)) image = new Bitmap(loaded);
                    }
                }
            }

            else
            {
                try
                {
                    // Opens the path with GDI+ directly, without going through WPF.
                    image = new Bitmap(name.ResourceName);
                }

                catch (NotSupportedException)
                {
                    image = null;
                }

                catch (ArgumentException)
                {
                    image = null;
                }

                catch (UriFormatException)
                {
                    image = null;
                }

                catch (IOException)
                {
                    image = null;
                }
            }

            return image;
        }

        /// <summary>
        /// Loads the icon size - not efficient, but won't be needed often
        /// </summary>
        /// <param name="name">The name of the icon.</param>
        /// <param name="desiredWidth">Width of the desired.</param>
        /// <returns>BitmapSource.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        private static BitmapSource LoadIconSize(IconName name, Int32 desiredWidth)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Ico resources live in one icons folder that does not depend on the active set. The
            // cache key appends the width, for example "images/icons/appfileicon.ico16".
            string resourceName = "images/icons/" + name.ResourceName + ".ico";
            var key = resourceName + desiredWidth.ToString(CultureInfo.InvariantCulture);
            if (cachedIcons.ContainsKey(key))
            {
                return cachedIcons[key];
            }

            // Names without an embedded .ico get the small Missing PNG, and that result is not
            // cached.
            if (!IsImageAvailable(resourceName))
            {
                return LoadByName(IconName.Missing, ImageSize.Small);
            }

            try
            {
                using (var iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/calrera;Component/" + resourceName, UriKind.Absolute)).Stream)
                {
                    // Decodes the icon's frame list from the resource stream, which is disposed
                    // when the using block ends.
                    var decoder = BitmapDecoder.Create(iconStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    if (decoder == null)
                    {
                        return null;
                    }

                    // Picks the first frame whose Width, in device-independent units, equals the
                    // requested width. Only such exact matches are added to the cache.
                    for (int ix = 0; ix < decoder.Frames.Count; ix++)
                    {
                        if (decoder.Frames[ix].Width == desiredWidth)
                        {
                            var iconBitmap = decoder.Frames[ix];
                            cachedIcons.Add(key, iconBitmap);
                            return iconBitmap;
                        }
                    }
                    // With no exact match, the first frame is returned without caching, so the
                    // frame search runs again on the next request.
                    return decoder.Frames[0];
                }
            }
            catch (Exception)
            {
                // Any failure, including a resource stream that cannot be opened, gives null
                // rather than the Missing icon.
                return null;
            }
        }

        /// <summary>
        /// Loads an icon by name.
        /// Avoid in other code because it is neither fast nor sized.
        /// </summary>
        /// <param name="name">The name of an icon (image).</param>
        /// <returns>BitmapSource.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        /// <remarks>Internal, used for manufacturing mouse cursors</remarks>
        public static BitmapSource LoadIconByName(IconName name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Uses the same icons-folder path as LoadIconSize, but with no width selection and no
            // cache.
            string resourceName = "images/icons/" + name.ResourceName + ".ico";
            if (!IsImageAvailable(resourceName))
            {
                return LoadByName(IconName.Missing, ImageSize.Small);
            }

            try
            {
                // Loads straight from the pack URI; the frozen frame is safe to share between
                // callers.
                var bitmap = BitmapFrame.Create(new Uri("pack://application:,,,/calrera;Component/" + resourceName, UriKind.Absolute));
                if (bitmap != null && bitmap.CanFreeze)
                {
                    bitmap.Freeze();
                }

                return bitmap;
            }
            catch (Exception)
            {
                // Failures return null here, whereas LoadPng substitutes the Missing icon.
                return null;
            }
        }

        /// <summary>
        /// Loads the specified resource by name.
        /// </summary>
        /// <param name="name">The name of an icon (image).</param>
        /// <param name="size">The size.</param>
        /// <returns>BitmapSource.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        private static BitmapSource LoadPng(IconName name, ImageSize size)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The path combines the active set name, the size folder and the normalized name, for
            // example "images/<set>/small/printericon.png".
            string resourceName = "images/" + ActiveIconSetName + "/" + (size == ImageSize.Small ? "small" : "large") + "/" + name.ResourceName + ".png";
            // A path absent from the master list falls back to the small Missing icon, which
            // LoadByName resolves through this same method.
            if (!IsImageAvailable(resourceName))
            {
                return LoadByName(IconName.Missing, ImageSize.Small);
            }

            try
            {
                var bitmap = BitmapFrame.Create(new Uri("pack://application:,,,/calrera;Component/" + resourceName, UriKind.Absolute));
                if (bitmap != null && bitmap.CanFreeze)
                {
                    bitmap.Freeze();
                }
                return bitmap;
            }
            catch (Exception)
            {
                // Decode failures also fall back to the small Missing icon, so callers of this
                // method receive null only if that fallback itself fails.
                return LoadByName(IconName.Missing, ImageSize.Small);
            }
        }

        /// <summary>
        /// Gets the PNG stream.
        /// </summary>
        /// <param name="name">The name of an icon (image).</param>
        /// <param name="size">The size.</param>
        /// <returns>Stream.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        private static Stream GetPngStream(IconName name, ImageSize size)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Builds the same path as LoadPng, so both the stream route and the BitmapSource route
            // read the same resource.
            string resourceName = "images/" + ActiveIconSetName + "/" + (size == ImageSize.Small ? "small" : "large") + "/" + name.ResourceName + ".png";
            {
                if (!IsImageAvailable(resourceName))
                {
                    // Falls back to the stream of the small Missing PNG.
                    return GetPngStream(IconName.Missing, ImageSize.Small);
                }
            }

            try
            {
                // The caller owns the returned resource stream; LoadByNameAsBitmap disposes it
                // after GDI+ has read it.
                return Application.GetResourceStream(new Uri("pack://application:,,,/calrera;Component/" + resourceName, UriKind.Absolute)).Stream;
            }
            catch (Exception)
            {
                // Any failure to open the resource also falls back to the Missing PNG stream.
                return GetPngStream(IconName.Missing, ImageSize.Small);
            }
        }

        /// <summary>
        /// Gets the dynamic icon stream.  The result is in PNG format.
        /// </summary>
        /// <param name="name">The name of an icon (image).</param>
        /// <param name="size">The size.</param>
        /// <returns>Stream.</returns>
        private static Stream GetDynamicIconStream(IconName name, ImageSize size)
        {
            MemoryStream pngStream = null;
            try
            {
                pngStream = new MemoryStream();
                // GetDynamicIcon throws for an unregistered pair; this method is reached only
                // after IsDynamicIcon has returned true.
                var bitmapSource = GetDynamicIcon(name, size).BitmapSource;
                // A null bitmap leaves the stream empty at position 0.
                if (bitmapSource != null)
                {
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                    encoder.Save(pngStream);
                    // Rewinds the stream so the reader starts at the PNG header instead of at the
                    // end of what was written.
                    pngStream.Seek(0, SeekOrigin.Begin);
                }
                var retVal = pngStream;
                // Clearing the local before returning hands ownership to the caller. The finally
                // block then closes the stream only when an exception escaped before this point.
                pngStream = null;
                return retVal;
            }
            finally
            {
                if (pngStream != null)
                {
                    pngStream.Close();
                }
            }
        }

        /// <summary>
        /// Gets the icon stream.  The result is in PNG format.
        /// </summary>
        /// <param name="name">The name of an icon (image)</param>
        /// <param name="desiredWidth">Width of the desired.</param>
        /// <returns>Stream.</returns>
        private static Stream GetIconStream(IconName name, Int32 desiredWidth)
        {
            MemoryStream pngStream = null;
            try
            {
                pngStream = new MemoryStream();
                // Goes through LoadIconSize and so inherits its cache and its fallbacks: a missing
                // .ico yields the Missing PNG frame re-encoded, and a failed decode yields null
                // and therefore an empty stream.
                var bitmapSource = LoadIconSize(name, desiredWidth);
                if (bitmapSource != null)
                {
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                    encoder.Save(pngStream);
                    pngStream.Seek(0, SeekOrigin.Begin);
                }
                var retVal = pngStream;
                // Ownership passes to the caller in the same way as in GetDynamicIconStream; the
                // finally block closes the stream only on failure.
                pngStream = null;
                return retVal;
            }
            finally
            {
                if (pngStream != null)
                {
                    pngStream.Close();
                }
            }
        }

        /// <summary>
        /// Loads the associated icon.  Does not FreezeIt
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="size">The size.</param>
        /// <returns>BitmapSource.</returns>
        /// <exception cref="System.ArgumentNullException">fileName cannot be null</exception>
        public static BitmapSource LoadAssociatedIcon(string fileName, ImageSize size)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            var shinfo = new NativeMethods.SHFILEINFO();
            // The structure size is passed so the shell knows how much of the SHFILEINFO structure
            // it may fill.
            var cbSizeFileInfo = (UInt32) Marshal.SizeOf(shinfo);
            UInt32 fileAttributes = 0;
            // SHGFI_USEFILEATTRIBUTES makes the shell choose the icon from the name and the given
            // attributes (here 0), without accessing the file, so the file need not exist.
            UInt32 flags = NativeMethods.SHGFI_USEFILEATTRIBUTES | NativeMethods.SHGFI_ICON;
            // Small selects SHGFI_SMALLICON; every other size selects the large shell icon.
            flags |= (UInt32) (size == ImageSize.Small ? NativeMethods.SHGFI_SMALLICON : NativeMethods.SHGFI_LARGEICON);
            NativeMethods.SHGetFileInfoW(fileName, fileAttributes, ref shinfo, cbSizeFileInfo, flags);
            var hIcon = shinfo.hIcon;
            if (hIcon == IntPtr.Zero)
            {
                // When the full name yields no icon, the call is retried with only the file-name
                // part; for example, a path ending in "report.txt" is retried as "report.txt".
                NativeMethods.SHGetFileInfoW(Path.GetFileName(fileName), fileAttributes, ref shinfo, cbSizeFileInfo, flags);
                hIcon = shinfo.hIcon;
            }
            if (hIcon == IntPtr.Zero)
            {
                return null;
            }

            // An empty Int32Rect converts the whole icon, and empty size options keep the icon's
            // own dimensions.
            var iconBitmap = Imaging.CreateBitmapSourceFromHIcon(hIcon, new Int32Rect(0, 0, 0, 0), BitmapSizeOptions.FromEmptyOptions());
            // The handle returned through SHGFI_ICON belongs to the caller, so it is destroyed
            // once the conversion is done.
            NativeMethods.DestroyIcon(hIcon);
            return iconBitmap;
        }

        /// <summary>
        /// Determines whether the specified resource is available before we pay the price to try to load it.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>true if the resource is in the master image list; otherwise, false.</returns>
        /// <exception cref="System.ArgumentNullException">resourceName cannot be null</exception>
        private static bool IsImageAvailable(string resourceName)
        {
            if (resourceName == null)
            {
                throw new ArgumentNullException(nameof(resourceName));
            }

            // Paths must be lowercase, because the list holds lowercased keys. BinarySearch is
            // valid because CacheMasterImageList sorts the list with the same default string
            // comparer.
            return masterImageList.BinarySearch(resourceName) >= 0;
        }

        /// <summary>
        /// Caches the master image list.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Contains(System.String)", Justification = "Because it's image, always false on subsequent runs, see if this improves speed")]
        private static void CacheMasterImageList()
        {
            masterImageList = new List<string>();
            var assembly = Assembly.GetExecutingAssembly();
            // A WPF build stores the application's compiled resources in the "<assembly name>.g"
            // resource, whose keys are the relative resource paths.
            ResourceManager rm = new ResourceManager(assembly.GetName().Name + ".g", assembly);

            // createIfNotExists and tryParents are both true, so the neutral resource set is used
            // when the current culture has none of its own.
            using (ResourceSet resourceSet = rm.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true))
            {
                foreach (System.Collections.DictionaryEntry entry in resourceSet)
                {
                    var resourceKey = entry.Key as string;
                    if (resourceKey != null)
                    {
                        // Lowercased so the keys match the lowercase paths built by IconExists,
                        // LoadPng and LoadIconSize.
                        resourceKey = resourceKey.ToLower(CultureInfo.InvariantCulture);
                        // Keeps only keys beginning with "image". This covers the "images/..."
                        // folder that every lookup path starts with.
                        if (resourceKey.StartsWith("image", StringComparison.Ordinal))
                        {
                            masterImageList.Add(resourceKey);
                        }
                    }
                }

                // Sorting is required for IsImageAvailable's BinarySearch.
                masterImageList.Sort();
            }
            // Only the key list is kept; the resources the manager loaded for the enumeration are
            // released.
            rm.ReleaseAllResources();
        }

        /// <summary>
        /// Clears the icon cache.
        /// </summary>
        private static void ClearIconCache()
        {
            // Creates a new empty dictionary. LoadIconSet calls this method, which is also how the
            // static constructor first creates the cache.
            cachedIcons = new Dictionary<string, BitmapSource>();
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// The known icons
        /// </summary>
        private static List<string> masterImageList;

        /// <summary>
        /// The list of icons that should be loaded from executable.
        /// </summary>
        private static readonly List<IconName> loadAsIconList;

        /// <summary>
        /// The cached icons that were loaded from an executable.
        /// </summary>
        private static Dictionary<string, BitmapSource> cachedIcons;

        /// <summary>
        /// The dynamic icons by key
        /// </summary>
        private static Dictionary<DynamicKey, DynamicIcon> dynamicIcons;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes the <see cref="ImageLoader"/> class.
        /// </summary>
        static ImageLoader()
        {
            // list must be sorted for speedy BinarySearch
            loadAsIconList = new List<IconName>
            {
                new IconName("appfile"),
                new IconName("appsourcefile"),
                new IconName("clinical"),
                new IconName("datatablefile"),
                new IconName("elroria"),
                new IconName("jmpaddindef"),
                new IconName("jmpaddin"),
                new IconName("jmphome"),
                new IconName("jmpquerybuilder"),
                new IconName("jmpstarter"),
                new IconName("journalfile"),
                new IconName("layout"),
                new IconName("notebook"),
                new IconName("project"),
                new IconName("python"),
                new IconName("reportfile"),
                new IconName("scriptfile"),
                new IconName("winbringallforward"),
            };

            // The dynamic table must exist first, because every resource lookup reads it through
            // IsDynamicIcon.
            ClearDynamicIcons();
            // Builds the sorted key list that IsImageAvailable searches on every resource load.
            CacheMasterImageList();
            // Besides choosing the starting set, this call creates the frame cache through
            // ClearIconCache, which LoadIconSize needs.
            LoadIconSet(IconSet.Light); //start with light mode
        }

        #endregion Constructors
    }
}
