// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// the menu engine's structures that the WinHost menu editor reads through pointers. Data members
// are the fields the callers read and write; the engine's member functions are imports of ELRORIA.dll.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// One menu, toolbar or command item of the engine's menu tree: the 1072-byte block the engine
/// allocates. The fields are the ones the callers read and write; the rest of the block is the
/// engine's.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1072), NativeCppClass]
internal unsafe struct GMenuItem
{
    public int MenuID;
    public int CommandID;
    public GMenuItemType Type;
    public EMenuItemSource Source;
    public GMenuItemActionType ActionType;
    [MarshalAs(UnmanagedType.U1)] public bool IsBold;
    [MarshalAs(UnmanagedType.U1)] public bool IsCustomizable;
    [MarshalAs(UnmanagedType.U1)] public bool UsesLocalNames;
    public GMenuItemCustomization CustomizationData;
    public GMenuItemShortcuts ShortcutCustomization;

    public GMenuItemType getMenuItemType() => Type;
    public EMenuItemSource getMenuItemSource() => Source;
    public bool isCustomized() => CustomizationData.Customized;
    public bool IsHiddenStaged() => CustomizationData.Hidden;
    public bool EffectiveUsesLocalNames => CustomizationData.Customized ? CustomizationData.UsesLocalNames : UsesLocalNames;
    public static GMenuItemType GetItemType(GMenuItem* item) => item->Type;
    public static GMenuItemActionType GetActionType(GMenuItem* item) => item->ActionType;

    public bool isBuiltIn() { fixed (GMenuItem* p = &this) return GMenuItem_isBuiltIn(p); }
    public GMenuCommandList* getSubmenu(bool create) { fixed (GMenuItem* p = &this) return GMenuItem_getSubmenu(p, create); }
    public void SetHidden(bool hidden) { fixed (GMenuItem* p = &this) GMenuItem_SetHidden(p, hidden); }
    public void RevertCustomizationStaged() { fixed (GMenuItem* p = &this) GMenuItem_RevertCustomizationStaged(p); }
    public ref GMenuItemCustomization GetCustomization() { fixed (GMenuItem* p = &this) return ref *GMenuItem_GetCustomization(p); }
    public MLSTranslations* GetCaptionTranslations() { fixed (GMenuItem* p = &this) return GMenuItem_GetCaptionTranslations(p); }
    public MLSTranslations* GetToolTipTranslations() { fixed (GMenuItem* p = &this) return GMenuItem_GetToolTipTranslations(p); }
    /// <summary>Runs the item's destructor; the caller frees the block.</summary>
    public void Dispose() { fixed (GMenuItem* p = &this) Module1.koy(p); }

    /// <summary>A new item of the given type, the menu editor's own (eMIS_MENUEDITOR), on the engine's heap and owned by the caller.</summary>
    public static GMenuItem* create(GMenuItemType type) => GMenuItem_new(type);
    /// <summary>A deep copy (submenus included) on the engine's heap, owned by the caller.</summary>
    public GMenuItem* copy() { fixed (GMenuItem* p = &this) return GMenuItem_copy(p); }
    public void assign(GMenuItem* source) { fixed (GMenuItem* p = &this) GMenuItem_assign(p, source); }
    /// <summary>The item's effective text of the given kind (customization included); empty when it has none.</summary>
    public string getText(GMenuItemText which) { fixed (GMenuItem* p = &this) return (Marshal.PtrToStringUni((System.IntPtr)GMenuItem_getText(p, which)) ?? string.Empty); }
    /// <summary>Sets the text; an item the menu editor does not own records it as its customization.</summary>
    public void setText(GMenuItemText which, string text) { fixed (GMenuItem* p = &this) GMenuItem_setText(p, which, text); }
    public void setAction(GMenuItemActionType type, string action) { fixed (GMenuItem* p = &this) GMenuItem_setAction(p, type, action); }
    public BitmapStrType getBitmapType() { fixed (GMenuItem* p = &this) return GMenuItem_getBitmapType(p); }
    public void setBitmap(BitmapStrType type, string bitmap) { fixed (GMenuItem* p = &this) GMenuItem_setBitmap(p, type, bitmap); }
    /// <summary>Adds a shortcut given as text ("Ctrl+Shift+W"); Module1.GMenuItem_getShortcut reads them back.</summary>
    public void addShortcut(string shortcut) { fixed (GMenuItem* p = &this) GMenuItem_addShortcut(p, shortcut); }
    /// <summary>Removes one shortcut, or all of them when shortcut is null.</summary>
    public void removeShortcut(string shortcut) { fixed (GMenuItem* p = &this) GMenuItem_removeShortcut(p, shortcut); }
    /// <summary>The caption's or tooltip's text in one language; empty when it has none.</summary>
    public string getTranslation(bool bToolTip, string langCode) { fixed (GMenuItem* p = &this) return (Marshal.PtrToStringUni((System.IntPtr)GMenuItem_getTranslation(p, bToolTip, langCode)) ?? string.Empty); }
    /// <summary>Sets the text in one language; an empty text removes that language.</summary>
    public void setTranslation(bool bToolTip, string langCode, string text) { fixed (GMenuItem* p = &this) GMenuItem_setTranslation(p, bToolTip, langCode, text); }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] private static extern bool GMenuItem_isBuiltIn(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuCommandList* GMenuItem_getSubmenu(GMenuItem* self, [MarshalAs(UnmanagedType.U1)] bool create);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_SetHidden(GMenuItem* self, [MarshalAs(UnmanagedType.U1)] bool hidden);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_RevertCustomizationStaged(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuItemCustomization* GMenuItem_GetCustomization(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern MLSTranslations* GMenuItem_GetCaptionTranslations(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern MLSTranslations* GMenuItem_GetToolTipTranslations(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuItem* GMenuItem_new(GMenuItemType type);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuItem* GMenuItem_copy(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_assign(GMenuItem* self, GMenuItem* source);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern char* GMenuItem_getText(GMenuItem* self, GMenuItemText which);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_setText(GMenuItem* self, GMenuItemText which, string text);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_setAction(GMenuItem* self, GMenuItemActionType type, string action);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern BitmapStrType GMenuItem_getBitmapType(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_setBitmap(GMenuItem* self, BitmapStrType type, string bitmap);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_addShortcut(GMenuItem* self, string shortcut);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_removeShortcut(GMenuItem* self, string shortcut);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern char* GMenuItem_getTranslation(GMenuItem* self, [MarshalAs(UnmanagedType.U1)] bool bToolTip, string langCode);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_setTranslation(GMenuItem* self, [MarshalAs(UnmanagedType.U1)] bool bToolTip, string langCode, string text);
}

/// <summary>
/// An engine list of menu items (a menu bar, a submenu, the toolbars, a toolbar's commands): the
/// 32-byte block the engine allocates, only ever pointed to. Module1.lfq destroys it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal unsafe struct GMenuCommandList
{
    /// <summary>Builds an empty list in a 32-byte block from Module1.@new.</summary>
    public static void construct(GMenuCommandList* self) => GMenuCommandList_construct(self);
    public int count() { fixed (GMenuCommandList* p = &this) return GMenuCommandList_count(p); }
    public GMenuItem* at(int index) { fixed (GMenuCommandList* p = &this) return GMenuCommandList_at(p, index); }
    /// <summary>Inserts an item made by GMenuItem.create or copy; the list owns it afterwards.</summary>
    public void insert(int index, GMenuItem* item) { fixed (GMenuCommandList* p = &this) GMenuCommandList_insert(p, index, item); }
    /// <summary>Removes the item at index and destroys it.</summary>
    public void remove(int index) { fixed (GMenuCommandList* p = &this) GMenuCommandList_remove(p, index); }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuCommandList_construct(GMenuCommandList* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern int GMenuCommandList_count(GMenuCommandList* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuItem* GMenuCommandList_at(GMenuCommandList* self, int index);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuCommandList_insert(GMenuCommandList* self, int index, GMenuItem* item);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuCommandList_remove(GMenuCommandList* self, int index);
}

/// <summary>The staged customization of a menu item.</summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal unsafe struct GMenuItemCustomization
{
    [MarshalAs(UnmanagedType.U1)] public bool Customized;
    [MarshalAs(UnmanagedType.U1)] public bool Hidden;
    [MarshalAs(UnmanagedType.U1)] public bool UsesLocalNames;

    public void SetUsesLocalNames(bool value) => UsesLocalNames = value;
}

/// <summary>The shortcut keys a user assigned to a menu item.</summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal unsafe struct GMenuItemShortcuts
{
    private long storage;

    public bool HasShortcuts() { fixed (GMenuItemShortcuts* p = &this) return GMenuItemShortcuts_HasShortcuts(p); }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] private static extern bool GMenuItemShortcuts_HasShortcuts(GMenuItemShortcuts* self);
}

/// <summary>An item's caption or tooltip translations; only pointed to.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal unsafe struct MLSTranslations
{
    private long storage;

    /// <summary>The code of the engine's index-th display language (null past the last) and its name.</summary>
    public static string getLanguage(int index, out string name)
    {
        char* pName;
        char* code = MLSTranslations_getLanguage(index, &pName);
        name = Marshal.PtrToStringUni((System.IntPtr)pName);
        return Marshal.PtrToStringUni((System.IntPtr)code);
    }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern char* MLSTranslations_getLanguage(int index, char** name);
}

/// <summary>What the menu editor edits: whose menus, and which baselines it starts from.</summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal unsafe struct MenuEditorContext
{
    public EContextType type;
    public EBaseline baseline;
    [MarshalAs(UnmanagedType.U1)] public bool mbIsAccelMapContext;

    internal enum EContextType : int { kCurrentUser, kAllUsers, kAddin, kOtherFile, kNewFile, eCT_DIALOG }

    [System.Flags]
    internal enum EBaseline : int { kBase_AllUsers = 1, kBase_ELRORIAAddins = 2, kBase_CurrUser = 4 }

    public EContextType getContextType() => type;
    /// <summary>A copy of source on the engine's heap, or the current user's context when source is null.</summary>
    public static MenuEditorContext* create(MenuEditorContext* source) => MenuEditorContext_new(source);
    public static void destroy(MenuEditorContext* context) => MenuEditorContext_delete(context);
    /// <summary>The add-in ID (bAddin) or the other file's path the context names; empty when none.</summary>
    public string getPath(bool bAddin) { fixed (MenuEditorContext* p = &this) return (Marshal.PtrToStringUni((System.IntPtr)MenuEditorContext_getPath(p, bAddin)) ?? string.Empty); }
    public void setPath(bool bAddin, string path) { fixed (MenuEditorContext* p = &this) MenuEditorContext_setPath(p, bAddin, path); }
    /// <summary>The IDs of the installed add-ins.</summary>
    public static System.Collections.Generic.List<string> getAddins()
    {
        var addins = new System.Collections.Generic.List<string>();
        for (char* id; (id = MenuEditorContext_getAddin(addins.Count)) != null; )
            addins.Add(new string(id));
        return addins;
    }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern MenuEditorContext* MenuEditorContext_new(MenuEditorContext* source);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void MenuEditorContext_delete(MenuEditorContext* context);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern char* MenuEditorContext_getPath(MenuEditorContext* self, [MarshalAs(UnmanagedType.U1)] bool bAddin);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void MenuEditorContext_setPath(MenuEditorContext* self, [MarshalAs(UnmanagedType.U1)] bool bAddin, string path);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern char* MenuEditorContext_getAddin(int index);
    public static void setBaseline(MenuEditorContext* context, EBaseline b) => context->baseline |= b;
    public static void clearBaseline(MenuEditorContext* context, EBaseline b) => context->baseline &= ~b;
}

/// <summary>The engine's menu bar, menu command and toolbar lists of one menu editor context.</summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal unsafe struct ELRORIACommandLists
{
    private GMenuCommandList* m_MenuBarCommands;
    private GMenuCommandList* m_MenuCommands;
    private GMenuCommandList* m_ToolBars;

    public GMenuCommandList* getMenuBarCommands() => m_MenuBarCommands;
    public GMenuCommandList* getMenuCommands() => m_MenuCommands;
    public GMenuCommandList* getToolBars() => m_ToolBars;

    /// <summary>The lists of the context over its baselines, on the engine's heap; destroy frees them.</summary>
    public static ELRORIACommandLists* load(MenuEditorContext* context) => ELRORIACommandLists_load(context);
    public static void destroy(ELRORIACommandLists* lists) => ELRORIACommandLists_delete(lists);
    /// <summary>Writes the lists to the context's own place, or to path when one is given.</summary>
    public bool save(MenuEditorContext* context, string path) { fixed (ELRORIACommandLists* p = &this) return ELRORIACommandLists_save(p, context, path); }
    /// <summary>Merges the menus and toolbars of a file into the lists.</summary>
    public bool import(FileSpec* file) { fixed (ELRORIACommandLists* p = &this) return ELRORIACommandLists_import(p, file); }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern ELRORIACommandLists* ELRORIACommandLists_load(MenuEditorContext* context);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void ELRORIACommandLists_delete(ELRORIACommandLists* lists);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] private static extern bool ELRORIACommandLists_save(ELRORIACommandLists* self, MenuEditorContext* context, string path);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] private static extern bool ELRORIACommandLists_import(ELRORIACommandLists* self, FileSpec* file);
}

/// <summary>64-byte engine block the menu editor constructs in place as its accelerator map.</summary>
[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
internal unsafe struct BufferBlock64
{
    private long storage;

    public BufferBlock64* construct(int capacity, int flags) { fixed (BufferBlock64* p = &this) return BufferBlock64_construct(p, capacity, flags); }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern BufferBlock64* BufferBlock64_construct(BufferBlock64* self, int capacity, int flags);
}

namespace NativeLayouts
{
    [StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
    internal unsafe struct AcceleratorMapBase
    {
        private long storage;

        public void clear() { fixed (AcceleratorMapBase* p = &this) AcceleratorMapBase_clear(p); }
        /// <summary>Maps every shortcut of the lists' items to its item.</summary>
        public void fill(ELRORIACommandLists* lists) { fixed (AcceleratorMapBase* p = &this) AcceleratorMapBase_fill(p, lists); }
        /// <summary>The item holding the shortcut (text as "Ctrl+Shift+W"), or null.</summary>
        public GMenuItem* find(string shortcut) { fixed (AcceleratorMapBase* p = &this) return AcceleratorMapBase_find(p, shortcut); }
        /// <summary>Drops the item's entry for one shortcut, or all its entries when shortcut is null.</summary>
        public void remove(int menuID, string shortcut) { fixed (AcceleratorMapBase* p = &this) AcceleratorMapBase_remove(p, menuID, shortcut); }
        /// <summary>Runs the map's destructor; the caller frees the 64-byte block.</summary>
        public void destroy() { fixed (AcceleratorMapBase* p = &this) AcceleratorMapBase_destroy(p); }

        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void AcceleratorMapBase_clear(AcceleratorMapBase* self);
        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void AcceleratorMapBase_fill(AcceleratorMapBase* self, ELRORIACommandLists* lists);
        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern GMenuItem* AcceleratorMapBase_find(AcceleratorMapBase* self, string shortcut);
        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] private static extern void AcceleratorMapBase_remove(AcceleratorMapBase* self, int menuID, string shortcut);
        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void AcceleratorMapBase_destroy(AcceleratorMapBase* self);
    }
}

/// <summary>The engine's heap, which owns the blocks the engine later frees.</summary>
internal static unsafe class NativeHeap
{
    [DllImport(Module1.Engine, EntryPoint = "NativeHeap_allocate", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] public static extern void* allocate(ulong size);
    [DllImport(Module1.Engine, EntryPoint = "NativeHeap_free", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] public static extern void free(void* p, ulong size);
}
