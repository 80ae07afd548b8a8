/*
 * Maps integer cursor ids onto the ElroriaCursors enumeration and returns a WPF Cursor, caching
 * each result in a static dictionary. The first call fills the dictionary with stock system
 * cursors. Any other id is loaded once from an embedded .cur resource named after its enum member.
 * When no such resource exists, the arrow is used instead.
 */
using System.Windows.Input;
using System;
using System.IO;
using System.Collections.Generic;

namespace WinHost.CSharp
{
    public static class CustomCursors
    {
        /// <summary>
        /// Member order sets the numeric ids that callers pass to GetCursor. Inserting or
        /// reordering members changes which cursor an id selects.
        /// </summary>
        private enum ElroriaCursors
        {
            ArrowCursor,
            GraphArrowCursor,
            IBeamCursor,
            FingerCursor,
            BorderCursor,
            ThickPlusCursor,
            VertSizeCursor,
            HorizSizeCursor,
            NWSECornerSizeCursor,
            NESWCornerSizeCursor,
            SplitterVSizeCursor,
            SplitterHSizeCursor,
            SplitterLeftCursor,
            SplitterRightCursor,
            SplitterUpCursor,
            SplitterDownCursor,
            ListCheckCursor,
            RangeCheckCursor,
            QuestionCursor,
            SelectionCursor,
            AnnotateCursor,
            ScrollDragCursor,
            BrushCursor,
            DarkBrushCursor,
            MagnifierCursor,
            CrosshairCursor,
            HandCursor,
            LassoCursor,
            DrawingLineCursor,
            DrawingTextCursor,
            DrawingPolygonCursor,
            DrawingPolygonCursorExtend,
            DrawingSimpleShapeCursor,
            CrosshairControlPointCursor,
            LeftHandCursor,
            DownHandCursor,
            RightHandCursor,
            NofingerCursor,
            ArrowLoopCursor,
            DisappearingItemCursor,
            WinDebugCursor,
            LaserPointerCursor,
            RulerCursor,
            LastPortableCursor
        };

        // Look up customized cursors and if we have not used it yet, load it up and remember it.
        private static Dictionary<ElroriaCursors, Cursor> cursorLookup;
        /// <summary>
        /// Ids outside the enumeration are not rejected. An id of 100 becomes enum value 100, whose
        /// name is "100", so no resource is found and the arrow is cached for it.
        /// </summary>
        public static Cursor GetCursor(int cursorId)
        {
            if (cursorLookup == null)
            {
                Init();
            }

            ElroriaCursors elroriaCursors = (ElroriaCursors)cursorId;
            if (cursorLookup.ContainsKey(elroriaCursors))
            {
                return cursorLookup[elroriaCursors];
            }

            return LoadCursor(elroriaCursors);
        }

        // Initialize lookup table with standard cursors
        private static void Init()
        {
            // These stock cursors are seeded first, so requests for them never open a resource
            // stream. Several ids share one system cursor, e.g. CrosshairCursor,
            // CrosshairControlPointCursor and RulerCursor all map to Cross.
            cursorLookup = new Dictionary<ElroriaCursors, Cursor>();
            cursorLookup[ElroriaCursors.ArrowCursor] = Cursors.Arrow;
            cursorLookup[ElroriaCursors.DisappearingItemCursor] = Cursors.Arrow;
            cursorLookup[ElroriaCursors.VertSizeCursor] = Cursors.SizeNS;
            cursorLookup[ElroriaCursors.HorizSizeCursor] = Cursors.SizeWE;
            cursorLookup[ElroriaCursors.BorderCursor] = Cursors.SizeAll;
            cursorLookup[ElroriaCursors.IBeamCursor] = Cursors.IBeam;
            cursorLookup[ElroriaCursors.NWSECornerSizeCursor] = Cursors.SizeNWSE;
            cursorLookup[ElroriaCursors.NESWCornerSizeCursor] = Cursors.SizeNESW;
            cursorLookup[ElroriaCursors.FingerCursor] = Cursors.Hand;
            cursorLookup[ElroriaCursors.CrosshairCursor] = Cursors.Cross;
            cursorLookup[ElroriaCursors.CrosshairControlPointCursor] = Cursors.Cross;
            cursorLookup[ElroriaCursors.RulerCursor] = Cursors.Cross;
        }

        // Load custom cursor if it is there. If not, use standard arrow cursor
        private static Cursor LoadCursor(ElroriaCursors elroriaCursors)
        {
            // compute name of cursor resource to load e.g. "myCursor.cur"
            // by removing trailing "Cursor" from ElroriaCursor enum and then
            // pasting on the suffix
            String cursorName = elroriaCursors.ToString();
            // Cuts the name at the first "cursor", ignoring case. HandCursor becomes "Hand", and
            // DrawingPolygonCursorExtend becomes "DrawingPolygon", the same resource name as
            // DrawingPolygonCursor. An offset of -1 or 0 leaves the name whole.
            int offset = cursorName.IndexOf("cursor", StringComparison.OrdinalIgnoreCase);
            if (offset > 0)
            {
                cursorName = cursorName.Substring(0, offset);
            }
            // The lookup uses this exact manifest resource name, e.g.
            // WinHost.CSharp.Cursors.Hand.cur for HandCursor.
            cursorName = "WinHost.CSharp.Cursors." + cursorName + ".cur";

            // load the custom cursor, and remember it for the next time this cursor is requested
            using (Stream resStream = typeof(CustomCursors).Assembly.GetManifestResourceStream(cursorName))
            {
                if (resStream != null)
                {
                    // On an IO or access failure the arrow is returned without being cached, so
                    // the next request tries the resource again. Other exceptions propagate to the
                    // caller.
                    try
                    {
                        // The second argument asks WPF to scale the cursor with the display DPI.
                        Cursor c = new Cursor(resStream, true);
                        if (c != null)
                        {
                            cursorLookup[elroriaCursors] = c;
                            return c;
                        }
                    }
                    catch (IOException)
                    {
                        // return the default on any IO issues (rather than crash)
                        return Cursors.Arrow;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // return the default on any IO issues (rather than crash)
                        return Cursors.Arrow;
                    }
                }
            }
            // A missing resource is cached as the arrow so the failed lookup is not repeated.
            cursorLookup[elroriaCursors] = Cursors.Arrow;
            return Cursors.Arrow;
        }
    }
}
