/*
 * Small enumerations and constant sets shared by the dialogs, the icon loader and the menu editor.
 */
namespace WinHost.CSharp
{
	/// <summary>The button that dismissed an Alert.</summary>
	public enum WPFAlertButton
	{
		Left,
		Middle,
		Right
	}

	/// <summary>The choice made in the close-all prompt.</summary>
	public enum CloseAllSaveResult
	{
		CloseSaveAll,
		CloseSaveNone,
		CloseSavePrompt,
		CloseCancel
	}

	/// <summary>The two icon sizes every icon comes in.</summary>
	public enum ImageSize
	{
		Small,
		Large
	}

	/// <summary>The icon sets; the lowercased name is the image folder (images/light, images/dark).</summary>
	public enum IconSet
	{
		Light,
		Dark
	}

	/// <summary>The icon choices of the menu editor's icon radio buttons.</summary>
	public static class MenuItemIconTypes
	{
		public const int Null = 1;
		public const int Builtin = 2;
		public const int File = 3;
	}

	/// <summary>The action choices of the menu editor's action radio buttons.</summary>
	public static class ElroriaScriptTypes
	{
		public const int Builtin = 1;
		public const int File = 2;
		public const int Embedded = 3;
	}
}
