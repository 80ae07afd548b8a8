// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// the engine's enums as the managed code names them. Values the code does not fix are in declaration order.
using System;

[Flags]
internal enum DtFindOptions : int
{
    MatchCase = 0x1, MatchWholeWord = 0x2, WrapAround = 0x4, Recursive = 0x8, Interprocess = 0x10,
    DtFCHomeItems = 0x20, Case_Sensitive = 0x40, RestrictToSelection = 0x80, dtFindNoDot = 0x100,
}

internal enum CharCodeEnum : int
{
    Backspace = 8, Tab = 9, Enter = 3, Return = 13, Escape = 27, PageUp = 11, PageDown = 12, End = 4, Home = 1,
    LeftArrow = 28, RightArrow = 29, UpArrow = 30, DownArrow = 31, Insert = 5, Delete = 127,
}

internal enum HostMenuKind : int { Menu, Toolbar, PopupMenu, Palette }

internal enum ELRORIAFont : int { JMPFONT_Text, JMPFONT_Heading, JMPFONT_Title, JMPFONT_Control, JMPFONT_ControlSmall }

internal enum Theme : int { System, DefaultLight, DefaultDark, HighContrastDark }

internal enum ColorModePref : int { AlwaysLightColorMode, AlwaysDarkColorMode, HighContrastColorMode }

internal enum IconColorSet : int { JMPICONCOLOR_Light, JMPICONCOLOR_Dark }

/// <summary>Automation state of the application; OA_QUIT, a quit requested by the automation client, is the AutoQuit mode that isAutoQuit reads.</summary>
internal enum OleFlags : int { None, Automated, AutoQuit, AutoJSLQuit, OA_QUIT = AutoQuit }

internal enum DirtyMode : int { Modified, DM_SEGMENTS_ADDED_OR_DELETED }

/// <summary>The engine's edit commands, in Edit menu order; the values are a guess.</summary>
internal enum EditCode : int { Undo, Cut, Copy, Paste, Clear, SelectAll }

internal enum HostOnly : int { }

internal enum HierarchyIconStyle : int { }

internal enum CursorEnum : int { kInvalid = -1, kScriptProcessing = 0, CURSOR_NONE }

internal enum eControlSize : int { }

/// <summary>Where text stands against its point; the values' order is a guess.</summary>
internal enum EHorizontalJustify : int { Left, Center, Right }

internal enum EVerticalJustify : int { Top, Center, Bottom, Baseline }

internal enum EButtonIconLocation : int { }

internal enum Progress : int { NotStarted }

/// <summary>One engine enum under the three spellings the menu editor's files use.</summary>
internal enum GMenuItemType : int
{
    eMenuCommand, eMenuSeparator, eMenuHead, eMenuToolBar,
    MIT_Command = eMenuCommand, MIT_Separator = eMenuSeparator, MIT_SubMenu = eMenuHead,
    eMIT_SUBMENU = eMenuHead, eMIT_TOOLBAR = eMenuToolBar,
}

internal enum GMenuItemActionType : int { MIAT_BuiltIn, MIAT_JSLFile, MIAT_JSLText }

/// <summary>Which of an item's texts GMenuItem.getText and setText read or write.</summary>
internal enum GMenuItemText : int { Caption, InternalName, ToolTip, Action, Bitmap }

internal enum EMenuItemSource : int { MISRC_Adjunct, eMIS_MENUEDITOR, eMenuItemDeactivated }

internal enum BitmapStrType : int { BST_None, BST_BuiltIn, BST_File }

/// <summary>The engine's resources, numbered from 1; NavigateToIndex turns a number into jxr's 0-based index.</summary>
internal enum XR : int { XR_TIP_OF_THE_DAY = 1 }

internal enum METAPREF : int { PREF_AUTORUN, PREF_SHOW_TIPS_AT_STARTUP }

[Flags]
internal enum MW_SWP : uint { MW_NOZORDER = 0x4, MW_NOACTIVATE = 0x10 }

internal enum __scrt_native_startup_state : int { uninitialized, initializing, initialized }
