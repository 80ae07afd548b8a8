/*
 * Missing halves of small partial classes: the native IME handle's release, the command's
 * shortcuts from its engine menu item, and the trace filter's categories from the app settings.
 */
using System;
using System.Collections.Generic;
using WinHost.Util;

namespace WinHost
{
    internal sealed partial class NativeImeHandle
    {
        /// <summary>Destroys the engine's IME object once; the handle is empty afterwards.</summary>
        private unsafe void __dispose()
        {
            if (mNativePtr != null)
            {
                Module1.HostIME_destroy(mNativePtr);
                mNativePtr = null;
            }
        }
    }

    internal sealed partial class ELRORIACommand
    {
        /// <summary>
        /// Replaces the command's gestures with the shortcuts of its engine menu item (as text such
        /// as "Ctrl+Shift+W").
        /// </summary>
        public unsafe void registerInputGestures()
        {
            InputGestures.Clear();
            if (m_ItemInfo == null)
                return;
            foreach (ELRORIAKeyGesture gesture in getItemShortcuts(m_ItemInfo))
                InputGestures.Add(gesture);
        }

        /// <summary>The shortcuts of an engine menu item as gestures; text that does not parse is skipped.</summary>
        public static unsafe List<ELRORIAKeyGesture> getItemShortcuts(GMenuItem* item)
        {
            var gestures = new List<ELRORIAKeyGesture>();
            for (int i = 0; ; i++)
            {
                char* shortcut = Module1.GMenuItem_getShortcut(item, i);
                if (shortcut == null)
                    return gestures;
                ELRORIAKeyGesture gesture = ELRORIAKeyGesture.Parse(new string(shortcut));
                if (gesture != null)
                    gestures.Add(gesture);
            }
        }
    }
}

namespace WinHost.Util
{
    internal sealed partial class TraceFilter
    {
        /// <summary>
        /// The setting lists categories separated by ';', ',' or spaces ("Shell;Menus"); each is
        /// stored upper-cased, as Key looks them up. "*" passes every category.
        /// </summary>
        private static void loadDictionaryInternal(Dictionary<string, object> d, string settingsKey)
        {
            string value = Global.get_AppSettings(settingsKey);
            if (string.IsNullOrEmpty(value))
                return;
            foreach (string category in value.Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (category == "*")
                    s_Verbose = true;
                else
                    d[category.ToUpper()] = null;
            }
        }
    }
}
