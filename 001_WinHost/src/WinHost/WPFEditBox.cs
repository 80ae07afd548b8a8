/*
 * The in-place text editor of an analysis view: a WPF text box over the view's surface that the
 * engine opens where its text item stands (acquireFocus), in the item's font, and closes by
 * committing or cancelling. Keys the view gets while it is open, clicks and edit commands come
 * through Module1's edit-box bridges. Rectangles and points are the engine's, in device pixels:
 * a rectangle is left, top, right, bottom and a point x, y, as Win32 lays them out.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace WinHost
{
    internal sealed unsafe class WPFEditBox : JEditBox
    {
        private readonly AnalysisView m_View;
        private readonly TextBox m_TextBox = new TextBox();
        private TextFocusable* m_pClient;
        private Int32Rect m_Rect, m_ClipRect;
        private string m_OriginalText = string.Empty;

        public WPFEditBox(AnalysisView view)
        {
            m_View = view;
            m_TextBox.Visibility = Visibility.Collapsed;
            m_TextBox.HorizontalAlignment = HorizontalAlignment.Left;
            m_TextBox.VerticalAlignment = VerticalAlignment.Top;
            m_TextBox.Padding = new Thickness(0);
            // Enter commits through the engine, which reads the text and closes the box; Escape
            // puts the text back and closes it.
            m_TextBox.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                    e.Handled = m_View.textFocusCommit();
                else if (e.Key == Key.Escape)
                    e.Handled = cancel();
            };
        }

        public bool acquireFocus(GFont* pGFont, JString* jstr, NativePoint16* rect, NativePoint16* clipRect, int options, bool bCanUndo)
        {
            LOGFONT font;
            Module1.GFont_getLogFont(pGFont, &font);
            m_TextBox.FontFamily = new FontFamily(new string(font.lfFaceName));
            m_TextBox.FontSize = Math.Abs(font.lfHeight) * WindowMgr.DPI_Y_Unscale;
            // Weight 0 is the default weight, normal.
            m_TextBox.FontWeight = FontWeight.FromOpenTypeWeight(font.lfWeight == 0 ? 400 : font.lfWeight);
            m_TextBox.FontStyle = font.lfItalic != 0 ? FontStyles.Italic : FontStyles.Normal;
            m_TextBox.IsUndoEnabled = bCanUndo;
            setText(jstr);
            m_OriginalText = m_TextBox.Text;
            setRect(rect, clipRect);
            show(true);
            activate();
            m_TextBox.SelectAll();
            return true;
        }

        /// <summary>Ends editing with the text as it is; true when it differs from the text opened with.</summary>
        public bool commitText(bool bClear)
        {
            bool changed = m_TextBox.Text != m_OriginalText;
            m_OriginalText = m_TextBox.Text;
            if (bClear)
                clearBox();
            return changed;
        }

        public void clearBox()
        {
            deactivate();
            m_TextBox.Visibility = Visibility.Collapsed;
            m_TextBox.Clear();
            // A commit after the box closed (Escape) finds no change.
            m_OriginalText = string.Empty;
            m_pClient = null;
        }

        /// <summary>
        /// A click at the engine's point: inside the box it places the caret there (1), outside it is
        /// left to the engine (0).
        /// </summary>
        public int click(NativeIndexBlock gpt)
        {
            int* point = (int*)&gpt;
            if (!isVisible() || point[0] < m_Rect.X || point[1] < m_Rect.Y || point[0] >= m_Rect.X + m_Rect.Width || point[1] >= m_Rect.Y + m_Rect.Height)
                return 0;
            var inBox = new Point((point[0] - m_Rect.X) * WindowMgr.DPI_X_Unscale, (point[1] - m_Rect.Y) * WindowMgr.DPI_Y_Unscale);
            m_TextBox.CaretIndex = Math.Max(0, m_TextBox.GetCharacterIndexFromPoint(inBox, true));
            activate();
            return 1;
        }

        public void show(bool bForce)
        {
            if (bForce || !string.IsNullOrEmpty(m_TextBox.Text))
                m_TextBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A character the view got while the box is open: Enter commits, Escape cancels,
        /// Backspace deletes, others are typed. 0 when the box is closed.
        /// </summary>
        public int processKey(int charcode)
        {
            if (!isVisible())
                return 0;
            if (charcode == '\r')
                m_View.textFocusCommit();
            else if (charcode == 27)
                cancel();
            else if (charcode == '\b')
                EditingCommands.Backspace.Execute(null, m_TextBox);
            else
            {
                m_TextBox.SelectedText = ((char)charcode).ToString();
                m_TextBox.CaretIndex = m_TextBox.SelectionStart + m_TextBox.SelectionLength;
            }
            return 1;
        }

        /// <summary>Puts back the text the box was opened with and closes it; false when it was not open.</summary>
        public bool cancel()
        {
            if (!isVisible())
                return false;
            m_TextBox.Text = m_OriginalText;
            clearBox();
            return true;
        }

        public void activate()
        {
            m_TextBox.Focus();
            Keyboard.Focus(m_TextBox);
        }

        /// <summary>The keyboard goes back to the view's surface.</summary>
        public void deactivate()
        {
            if (m_TextBox.IsKeyboardFocusWithin && m_View.Content is IInputElement surface)
                Keyboard.Focus(surface);
        }

        public void setRect(NativePoint16* gr, NativePoint16* clipR)
        {
            m_Rect = toRect(gr);
            m_TextBox.Margin = new Thickness(m_Rect.X * WindowMgr.DPI_X_Unscale, m_Rect.Y * WindowMgr.DPI_Y_Unscale, 0, 0);
            m_TextBox.Width = m_Rect.Width * WindowMgr.DPI_X_Unscale;
            m_TextBox.Height = m_Rect.Height * WindowMgr.DPI_Y_Unscale;
            setClip(clipR);
        }

        /// <summary>Only the part of the box inside the clip rectangle shows.</summary>
        public void setClip(NativePoint16* clipR)
        {
            m_ClipRect = toRect(clipR);
            m_TextBox.Clip = new RectangleGeometry(new Rect((m_ClipRect.X - m_Rect.X) * WindowMgr.DPI_X_Unscale, (m_ClipRect.Y - m_Rect.Y) * WindowMgr.DPI_Y_Unscale,
                m_ClipRect.Width * WindowMgr.DPI_X_Unscale, m_ClipRect.Height * WindowMgr.DPI_Y_Unscale));
        }

        public void getRect(NativePoint16* outRect)
        {
            int* r = (int*)outRect;
            r[0] = m_Rect.X;
            r[1] = m_Rect.Y;
            r[2] = m_Rect.X + m_Rect.Width;
            r[3] = m_Rect.Y + m_Rect.Height;
        }

        /// <summary>The box moves to the rectangle; the clip stays where it is.</summary>
        public void move(NativePoint16* moveRect)
        {
            NativePoint16 clip;
            int* c = (int*)&clip;
            c[0] = m_ClipRect.X;
            c[1] = m_ClipRect.Y;
            c[2] = m_ClipRect.X + m_ClipRect.Width;
            c[3] = m_ClipRect.Y + m_ClipRect.Height;
            setRect(moveRect, &clip);
        }

        /// <summary>Edit commands and keys go to the box while it is open.</summary>
        public bool getTextFocusAllowed()
        {
            return isVisible();
        }

        public bool getText(JString* jstr)
        {
            Module1.JStringSetChars(jstr, m_TextBox.Text);
            return true;
        }

        public void setText(JString* jstr)
        {
            m_TextBox.Text = new string(Module1.JStringChars(jstr));
        }

        public bool getSelectedText(JString* jstr)
        {
            Module1.JStringSetChars(jstr, m_TextBox.SelectedText);
            return m_TextBox.SelectionLength > 0;
        }

        public bool getSelection(int* istart, int* length)
        {
            *istart = m_TextBox.SelectionStart;
            *length = m_TextBox.SelectionLength;
            return true;
        }

        public void select(int istart, int length)
        {
            m_TextBox.Select(istart, length);
        }

        public void replaceSelectedText(JString* jstr)
        {
            m_TextBox.SelectedText = new string(Module1.JStringChars(jstr));
        }

        /// <summary>Runs the edit command on the box's text; false for a command it does not know.</summary>
        public bool editCommand(EditCode command)
        {
            RoutedUICommand routed;
            switch (command)
            {
                case EditCode.Undo: routed = ApplicationCommands.Undo; break;
                case EditCode.Cut: routed = ApplicationCommands.Cut; break;
                case EditCode.Copy: routed = ApplicationCommands.Copy; break;
                case EditCode.Paste: routed = ApplicationCommands.Paste; break;
                case EditCode.Clear: routed = ApplicationCommands.Delete; break;
                case EditCode.SelectAll: routed = ApplicationCommands.SelectAll; break;
                default: return false;
            }
            routed.Execute(null, m_TextBox);
            return true;
        }

        public void setClient(TextFocusable* pClient)
        {
            m_pClient = pClient;
        }

        public TextFocusable* getClient()
        {
            return m_pClient;
        }

        public FrameworkElement getFrameworkElement()
        {
            return m_TextBox;
        }

        /// <summary>The box's rectangle in device pixels, boxed as an Int32Rect.</summary>
        public ValueType getCurrentRect()
        {
            return m_Rect;
        }

        public bool isVisible()
        {
            return m_TextBox.Visibility == Visibility.Visible;
        }

        private static Int32Rect toRect(NativePoint16* rect)
        {
            int* r = (int*)rect;
            return new Int32Rect(r[0], r[1], Math.Max(0, r[2] - r[0]), Math.Max(0, r[3] - r[1]));
        }

        /// <summary>The Win32 LOGFONTW the engine fills for a font.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            public fixed char lfFaceName[32];
        }
    }
}
