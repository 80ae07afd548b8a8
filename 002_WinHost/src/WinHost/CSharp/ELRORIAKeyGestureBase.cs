/*
 * Wraps the WPF KeyGesture so shortcut editors can ask which modifiers are held, whether the key
 * is F1 to F24, and how to show the gesture. GetDisplayStringForCulture rewrites raw OEM key names
 * into the printed symbol. DisplayName applies that rewrite with the invariant culture for
 * on-screen text, while Name builds a plain modifier-plus-key string from shared static
 * converters. FromString parses text through KeyGestureConverter and keeps only the key and
 * modifiers.
 */
using System;
using System.Windows.Input;
using System.Globalization;

namespace WinHost.CSharp
{
    public class ELRORIAKeyGestureBase: KeyGesture
    {
        /// <summary>
        /// Key.None with no modifiers is an empty gesture, which the KeyGesture constructor
        /// accepts; combinations it rejects, such as a bare letter, throw NotSupportedException.
        /// </summary>
        public ELRORIAKeyGestureBase():base(Key.None, ModifierKeys.None)
        {
        }

        public ELRORIAKeyGestureBase(Key key, ModifierKeys modifiers) : base(key, modifiers)
        {
        }

        public ELRORIAKeyGestureBase(Key key, ModifierKeys modifiers, string displayText) : base(key, modifiers, displayText)
        {
        }

        /// <summary>
        /// The null check goes through PassThroughNonNull because a base initializer can only take
        /// expressions. Without it, a null source would fail with NullReferenceException rather
        /// than ArgumentNullException. The display text is carried over as well.
        /// </summary>
        public ELRORIAKeyGestureBase(ELRORIAKeyGestureBase source) : base(PassThroughNonNull(source).Key, 
            PassThroughNonNull(source).Modifiers, PassThroughNonNull(source).DisplayString)
        {
        }

        private static ELRORIAKeyGestureBase PassThroughNonNull(ELRORIAKeyGestureBase source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            return source;
        }

        public bool HasCtrl
        {
            get
            {
                return ((Modifiers & ModifierKeys.Control) == ModifierKeys.Control);
            }
        }

        public bool HasAlt
        {
            get
            {
                return ((Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt);
            }
        }

        public bool HasShift
        {
            get
            {
                return ((Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);
            }
        }

        public bool HasWindows
        {
            get
            {
                return ((Modifiers & ModifierKeys.Windows) == ModifierKeys.Windows);
            }
        }

        public bool IsFunctionKey
        {
            get
            {
                // Relies on F1 through F24 being contiguous in the Key enumeration.
                return ((int)Key >= (int)Key.F1 && (int)Key <= (int)Key.F24);
            }
        }

        /// <summary>
        /// This has the same signature as the non-virtual base method, so it hides it, and calls
        /// made through a KeyGesture reference get the unmodified text. Oem102 is replaced before
        /// Oem1, otherwise Ctrl+Oem102 would become Ctrl+;02. Only names after a + are touched, so
        /// a gesture with no modifier keeps its raw OEM name. For example, Ctrl+Oem4 becomes
        /// Ctrl+[.
        /// </summary>
        public string GetDisplayStringForCulture(CultureInfo culture)
        {
            return base.GetDisplayStringForCulture(culture)
                .Replace("+Oem102", "+\\")
                .Replace("+OemBackslash", "+\\")
                .Replace("+Oem1", "+;")
                .Replace("+OemSemiColon", "+;")
                .Replace("+Oem2", "+?")
                .Replace("+OemQuestion", "+?")
                .Replace("+Oem3", "+~")
                .Replace("+OemTilde", "+~")
                .Replace("+Oem4", "+[")
                .Replace("+OemOpenBrackets", "+[")
                .Replace("+Oem5", "+|")
                .Replace("+OemPipe", "+|")
                .Replace("+Oem6", "+]")
                .Replace("+OemCloseBrackets", "+]")
                .Replace("+Oem7", "+\"")
                .Replace("+OemQuotes", "+\"")
                .Replace("+OemComma", "+Comma") // because KeyBinding.ToString() does this
                .Replace("+OemPeriod", "+Period") // because KeyBinding.ToString() does this
                .Replace("+OemPlus", "+Plus") // because KeyBinding.ToString() does this
                .Replace("+OemMinus", "+Minus"); // because KeyBinding.ToString() does this
        }

        // Useful, but contains invariant data only. Never display, as it
        // is not localized.
        public String Name
        {
            get
            {
                if (Key == Key.None)
                {
                    return String.Empty;
                }
                String label = String.Empty;
                // Both parts use the invariant culture. Ctrl+Shift with Key.A gives
                // "Ctrl+Shift+A". With no modifiers the + is skipped, so F5 alone gives just "F5".
                // If the key converts to an empty string, the whole name is empty.
                String k = (String)s_KeyConverter.ConvertTo(null,
                    System.Globalization.CultureInfo.InvariantCulture,
                    Key, typeof(String));
                if (!String.IsNullOrEmpty(k))
                {
                    label +=
                        (String)s_ModKeysConverter.ConvertTo(null,
                        System.Globalization.CultureInfo.InvariantCulture,
                        Modifiers, typeof(String));
                    if (!String.IsNullOrEmpty(label))
                    {
                        label += "+";
                    }
                    label += k;
                }
                return label;
            }
        }

        /// <summary>
        /// Unlike Name, this goes through the OEM symbol rewrites, and the edit box shows this
        /// text.
        /// </summary>
        public String DisplayName
        {
            get { return GetDisplayStringForCulture(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Throws if the converter cannot parse the text. Any display text in the string is dropped
        /// because only Key and Modifiers are copied.
        /// </summary>
        public static ELRORIAKeyGestureBase FromString(String gesture)
        {
            KeyGestureConverter gestureConvert = new KeyGestureConverter();
            KeyGesture kg = (KeyGesture)gestureConvert.ConvertFrom(gesture);
            return new ELRORIAKeyGestureBase(kg.Key, kg.Modifiers);
        }

        /// <summary>
        /// Both converters are shared by every instance for building Name and hold no per-gesture
        /// state.
        /// </summary>
        private static readonly KeyConverter s_KeyConverter =
            new KeyConverter();

        private static readonly ModifierKeysConverter s_ModKeysConverter =
            new ModifierKeysConverter();
    }
}
