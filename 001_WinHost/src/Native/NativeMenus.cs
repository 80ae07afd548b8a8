// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// the menu engine's structures that the WinHost menu editor reads through pointers. Data members
// are the fields the callers read and write; the engine's member functions are imports of ELRORIA.dll.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>One menu, toolbar or command item of the engine's menu tree.</summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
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
    public void Dispose() { fixed (GMenuItem* p = &this) GMenuItem_destroy(p); }

    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] private static extern bool GMenuItem_isBuiltIn(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuCommandList* GMenuItem_getSubmenu(GMenuItem* self, [MarshalAs(UnmanagedType.U1)] bool create);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_SetHidden(GMenuItem* self, [MarshalAs(UnmanagedType.U1)] bool hidden);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_RevertCustomizationStaged(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern GMenuItemCustomization* GMenuItem_GetCustomization(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern MLSTranslations* GMenuItem_GetCaptionTranslations(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern MLSTranslations* GMenuItem_GetToolTipTranslations(GMenuItem* self);
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void GMenuItem_destroy(GMenuItem* self);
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

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MLSTranslations { private long storage; }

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
    public static void setBaseline(MenuEditorContext* context, EBaseline b) => context->baseline |= b;
    public static void clearBaseline(MenuEditorContext* context, EBaseline b) => context->baseline &= ~b;
}

/// <summary>The engine's menu bar and menu command lists.</summary>
[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal unsafe struct ELRORIACommandLists
{
    private GMenuCommandList* m_MenuBarCommands;
    private GMenuCommandList* m_MenuCommands;

    public GMenuCommandList* getMenuBarCommands() => m_MenuBarCommands;
    public GMenuCommandList* getMenuCommands() => m_MenuCommands;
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

        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void AcceleratorMapBase_clear(AcceleratorMapBase* self);
    }
}

/// <summary>The engine's heap, which owns the blocks the engine later frees.</summary>
internal static unsafe class NativeHeap
{
    [DllImport(Module1.Engine, EntryPoint = "NativeHeap_allocate", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] public static extern void* allocate(ulong size);
    [DllImport(Module1.Engine, EntryPoint = "NativeHeap_free", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] public static extern void free(void* p, ulong size);
}
