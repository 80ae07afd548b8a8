/*
 * Parses text such as "Ctrl+Shift+S" into a key gesture. Tokens before the last '+' set modifier
 * flags, and the last token names the key: a leading punctuation character is mapped to its Oem
 * key name, and WPF's KeyConverter resolves the result. A failed conversion or construction yields
 * null rather than an exception.
 */
using System;
using System.Globalization;
using System.Windows.Input;

namespace WinHost
{
	/// <summary>
	/// Custom key gesture for WPF command framework
	/// </summary>
	internal sealed class ELRORIAKeyGesture : WinHost.CSharp.ELRORIAKeyGestureBase
	{
		public ELRORIAKeyGesture(Key key, ModifierKeys modKeys, string displayString)
			:base(key, modKeys, displayString)
		{
		}

		public ELRORIAKeyGesture(Key key, ModifierKeys modKeys)
			:base(key, modKeys)
		{
		}

		public ELRORIAKeyGesture()
			:base(Key.None, ModifierKeys.None)
		{
		}

		public static ELRORIAKeyGesture Parse(string gestureString)
		{
			ELRORIAKeyGesture	gesture = null;

			if (gestureString.Trim().Length == 0) return null;	// cannot use gestureString.Length == 0. After Replace("++","+OemPlus") operation, String length is more than 0 even though input gestureString with nothing.
			
			// A doubled plus means the plus key itself, so "Ctrl++" becomes "Ctrl+OemPlus" and
			// splitting on '+' does not leave an empty key token.
			gestureString = gestureString.Replace("++", "+OemPlus");
			string[] token = gestureString.Split('+');
			ModifierKeys	modifiers = ModifierKeys.None;
			// Every token except the last is matched case-insensitively as a modifier; unknown
			// words are ignored, so "Ctrl+Foo+S" gives Control with key S.
			for (int k = 0; k < token.Length -1; k++)
			{
				if (string.Compare(token[k], "Ctrl", true) == 0 
					|| string.Compare(token[k], "Control", true) == 0)
					modifiers |= ModifierKeys.Control;
				else if (string.Compare(token[k], "Alt", true) == 0 )
					modifiers |= ModifierKeys.Alt;
				else if (string.Compare(token[k], "Shift", true) == 0)
					modifiers |= ModifierKeys.Shift;
				else if (string.Compare(token[k], "Windows", true) == 0)
					modifiers |= ModifierKeys.Windows;
			}
			
			int keyIndex = token.Length -1;

			// Only the first character is tested, and a match replaces the whole token; an empty
			// last token, as from "Ctrl+", skips this step and ends with a null result.
			if (token[keyIndex].Length > 0)
			{
				switch (token[keyIndex][0])
				{
					case '~': token[keyIndex] = "OemTilde"; break;
					case '-': token[keyIndex] = "OemMinus"; break;
					case '[': token[keyIndex] = "OemOpenBrackets"; break;
					case ']': token[keyIndex] = "OemCloseBrackets"; break;				
					case '/': token[keyIndex] = "OemQuestion"; break;
					case '|': token[keyIndex] = "OemPipe"; break;
					case '\\': token[keyIndex] = "OemBackslash"; break;
					case ';': token[keyIndex] = "OemSemiColon"; break;
					case '\'': token[keyIndex] = "OemQuotes"; break;
					case ',': token[keyIndex] = "OemComma"; break;
					case '.': token[keyIndex] = "OemPeriod"; break;
					case '+': token[keyIndex] = "OemPlus"; break;
				}			
			}

			Key	key = Key.None;
			// Conversion errors are swallowed, so key stays Key.None and the method returns null.
			try 
			{
				key = (Key)(new KeyConverter()).ConvertFrom(token[keyIndex]);
			}
			catch (Exception)
			{
			}  


			// The gesture is built twice: first to get its invariant-culture display string, then
			// with that string, so the display text does not depend on the current culture.
			if (key != Key.None)
			{
				try 
				{
					//
					// Create KeyGesture
					//
					ELRORIAKeyGesture	tmpGesture = new ELRORIAKeyGesture(key, modifiers);

					//
					// Retrieve display string for the invariant culture to pass it into constructor of KeyGesture
					//
					gesture = new ELRORIAKeyGesture(key, modifiers, tmpGesture.GetDisplayStringForCulture(CultureInfo.InvariantCulture));
				}
				catch (Exception)
				{
				}
			}

			return gesture;
		}

		public sealed override string ToString()
		{
			return base.ToString();
		}
	}
}
