/*
 * Computes where to put top-level windows on one monitor, in two independent ways. The static
 * arrangeWindowsInRect tiles a run of windows into a rectangle as a near-square grid, moving them
 * in one deferred batch and setting the WPF sizes to match. An instance instead yields a sequence
 * of cascade positions over its work area: Current lazily starts at the first spot, each moveNext
 * alternates between two blocks that cascade diagonally side by side and wrap into another group
 * when they overrun their limits, and reset makes the next Current or moveNext start over.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

namespace WinHost
{
    internal sealed unsafe class WindowPositioner : IDisposable
    {
        /// <summary>
        /// False until initialize runs; reset clears it so the next Current or moveNext restarts
        /// the cascade.
        /// </summary>
        private Boolean m_bInitialized;
        private Rect m_WorkArea;
        private Boolean m_bIsPrimary;
        /// <summary>
        /// The position handed out through Current.
        /// </summary>
        private Point m_CurrentPos;
        /// <summary>
        /// Diagonal step between cascaded windows; width and height are both the caption height
        /// plus the sizing-frame and edge heights from the system metrics.
        /// </summary>
        private Size m_NextPosOffset;
        private Int32 m_CurrentCascadeGroup;
        /// <summary>
        /// Count of positions produced since initialize; position i belongs to block i %
        /// WINDOWBLOCKS, so the blocks alternate.
        /// </summary>
        private Int32 m_PosIndex;
        /// <summary>
        /// Per block, how many steps along its cascade the block's latest window is.
        /// </summary>
        private Int32[] m_CurrBlockIndex;
        /// <summary>
        /// Per block, which cascade group (0 or 1) it is in; each group shifts x by
        /// CASCADE_GROUP_OFFSET_X.
        /// </summary>
        private Int32[] m_CurrBlockGroup;

        /// <summary>
        /// Two blocks side by side; block 1 sits 30% of the work-area width to the right of block 0
        /// and 15 units higher.
        /// </summary>
        private static Int32 WINDOWBLOCKS = 2;
        private static Int32 FIRST_CASCADE_OFFSET_X = 30;
        private static Int32 FIRST_CASCADE_OFFSET_Y = 30;
        private static Int32 CASCADE_GROUP_OFFSET_X = 90;
        private static Int32 MAX_CASCADE_GROUPS = 2;
        /// <summary>
        /// A block wraps once x passes the work-area left plus (0.25 + 0.3 × block) of the width,
        /// or y passes the top plus 0.3 of the height; block 0 may reach 25% across, block 1 55%.
        /// </summary>
        private static Double CASCADE_FRACTION_X = 0.25;         // of total width
        private static Double CASCADE_FRACTION_Y = 0.3;          // of total height
        private static Double BLOCK_OFFSET_FRACTION_X = 0.3;     // of total width
        private static Int32 BLOCK_OFFSET_Y = -15;

        /// <summary>
        /// Indices passed to GetSystemMetrics for the caption height, sizing-frame height and edge
        /// height.
        /// </summary>
        private const Int32 SM_CYCAPTION = 4;
        private const Int32 SM_CYSIZEFRAME = 33;
        private const Int32 SM_CYEDGE = 46;

        /// <summary>
        /// Does nothing once initialized; otherwise zeroes both blocks' counters and puts the first
        /// position 30 units right of and below the work area's top-left corner.
        /// </summary>
        private void initialize()
        {
            if (!m_bInitialized)
            {
                m_PosIndex = 0;
                m_CurrentCascadeGroup = 0;
                for (Int32 i = 0; i < WINDOWBLOCKS; i++)
                {
                    m_CurrBlockIndex[i] = 0;
                    m_CurrBlockGroup[i] = 0;
                }
                m_CurrentPos.X = m_WorkArea.Left + FIRST_CASCADE_OFFSET_X;
                m_CurrentPos.Y = m_WorkArea.Top + FIRST_CASCADE_OFFSET_Y;
                m_bInitialized = true;
            }
        }

        internal static void arrangeWindowsInRect
            (System.Collections.Generic.List<System.Windows.Window> windows,
            Int32 startIndex, Int32 windowCount, System.Drawing.Rectangle rect,
            ArrangeOptions opts)
        {
            // The windowCount windows from windows[startIndex] on are laid out in rect shrunk by
            // OuterPadding on each side, with InnerPadding between cells.
            System.Drawing.Rectangle dRect = rect;
            dRect.Inflate(-opts.OuterPadding, -opts.OuterPadding);
            Boolean bLandscape = dRect.Width >= dRect.Height;
            // Grid from the square root: below 1.5 (one or two windows) one row; an exact square
            // stays square; otherwise cols = floor + 1 and rows rise to cols only if floor rows
            // cannot hold them. E.g. 5 gives root 2.24, cols 3, 3×2 = 6 ≥ 5 so rows 2; 7 gives
            // cols 3, 6 < 7 so rows 3; 4 gives 2×2.
            Double dbRowsColsRoot = Math.Sqrt(windowCount);
            Int32 rowsColsRootBase = (Int32)Math.Floor(dbRowsColsRoot);
            Int32 cols, rows, slop;
            Double dbRowsColsMantissa = dbRowsColsRoot - rowsColsRootBase;
            if (dbRowsColsRoot < 1.5)
            {
                rows = 1;
                cols = windowCount;
            }
            else
            {
                cols = rowsColsRootBase;
                rows = rowsColsRootBase;
                if (dbRowsColsMantissa > 0)
                {
                    cols = rowsColsRootBase + 1;
                    rows = (cols * rowsColsRootBase < windowCount) ? cols : rowsColsRootBase;
                }
            }
            // A tall rectangle swaps rows and cols so the grid's longer side follows the
            // rectangle's longer side.
            if (!bLandscape && rows != cols)
            {
                Int32 tmp = rows;
                rows = cols;
                cols = tmp;
            }

            Int32 deltaHeight, deltaWidth;
            deltaHeight = rows - 1;
            deltaWidth = cols - 1;

            Int32 spacer;
            Int32 newWidth, newHeight;
            spacer = opts.InnerPadding;
            // Integer cell size after taking out the spacers between cells; leftover pixels stay
            // unused at the right and bottom.
            newWidth = (dRect.Width - (spacer * deltaWidth)) / cols;
            newHeight = (dRect.Height - (spacer * deltaHeight)) / rows;
            // Every move is queued on one deferred-position handle and applied when
            // EndDeferWindowPos runs in the finally, even if a window throws partway.
            void* hdwp = Module1.BeginDeferWindowPos(windowCount);
            // Cells the windows do not fill, e.g. 1 for 5 windows in 3×2 or 2 for 7 in 3×3; they
            // are absorbed by stretching windows.
            Int32 numExtraBlocks = rows * cols - windowCount;
            try
            {
                Int32 crtIndex = startIndex;
                // Landscape fills column by column, each top to bottom.
                if (bLandscape)
                {
                    Int32 xRet = dRect.Left, col;
                    for (col = 0; col < cols; col++)
                    {
                        Int32 yCrt = dRect.Top;
                        Boolean bFiller = false;
                        Int32 row;
                        // Stops once windowCount windows are placed, even partway down a column.
                        for (row = 0; row < rows
                        && (crtIndex - startIndex) < windowCount; row++)
                        {
                            Window crtWindow = windows[crtIndex];
                            crtWindow.WindowState = WindowState.Normal;
                            crtWindow.Visibility = Visibility.Visible;
                            AnalysisView.setManualWPFSizing(crtWindow);
                            Int32 heightNow = newHeight;
                            // Second window of a pair sharing three cells: it also takes 1.5 cells
                            // plus half a spacer, so the two plus one spacer cover three cells and
                            // their two spacers.
                            if (bFiller)
                            {
                                heightNow = (newHeight * 3 / 2) + spacer /2;
                                bFiller = false;
                            }
                            else
                            {
                                // While extra cells remain and this is not the last row, the
                                // window absorbs the next cell: with three or more rows left it
                                // and the next window split three cells, with two left it takes
                                // both, and ++row skips the absorbed cell. E.g. 7 windows in 3×3
                                // put two windows in each of columns 0 and 1 and three in column
                                // 2; 5 in 3×2 put one double-height window in column 0 and two in
                                // each other column.
                                if (row < rows - 1 && numExtraBlocks > 0)
                                {
                                    if (row < rows -2)
                                    {
                                        heightNow = (newHeight * 3 / 2) + spacer / 2;
                                        bFiller = true;
                                    }
                                    else
                                    {
                                        heightNow = newHeight * 2 + spacer;
                                    }
                                    numExtraBlocks--;
                                    ++row;
                                }
                            }
                            IntPtr hWnd = new WindowInteropHelper(crtWindow).Handle;
                            // Native move without a z-order change or activation; the WPF
                            // properties below are set too so WPF's own values agree with the
                            // native position.
                            Module1.DeferWindowPos(hdwp, (void*)hWnd, 0,
                                xRet, yCrt, newWidth, heightNow,
                                (UInt32)(MW_SWP.MW_NOZORDER | MW_SWP.MW_NOACTIVATE));
                            // The rect is in device pixels; WPF sizes are device-independent.
                            crtWindow.Left = xRet * WindowMgr.DPI_X_Unscale;
                            crtWindow.Top = yCrt * WindowMgr.DPI_Y_Unscale;
                            crtWindow.Width = newWidth * WindowMgr.DPI_X_Unscale;
                            crtWindow.Height = heightNow * WindowMgr.DPI_Y_Unscale;
                            yCrt += (spacer + heightNow);
                            crtIndex++;
                        }
                        xRet += (spacer + newWidth);
                    }
                }
                else
                {
                    // Portrait mirrors the landscape case row by row, left to right, stretching
                    // widths instead of heights.
                    Int32 yRet = dRect.Top;
                    for (Int32 row = 0; row < rows; row++)
                    {
                        Int32 xCrt = dRect.Left;
                        Boolean bFiller = false;
                        Int32 col;
                        for (col = 0; col < cols
                        && (crtIndex - startIndex) < windowCount; col++)
                        {
                            Window crtWindow = windows[crtIndex];
                            crtWindow.WindowState = WindowState.Normal;
                            crtWindow.Visibility = Visibility.Visible;
                            AnalysisView.setManualWPFSizing(crtWindow);
                            Int32 widthNow = newWidth;
                            if (bFiller)
                            {
                                widthNow = (newWidth * 3 / 2) + spacer / 2;
                                bFiller = false;
                            }
                            else
                            {
                                if (col < cols - 1 && numExtraBlocks > 0)
                                {
                                    if (col < cols - 2)
                                    {
                                        widthNow = (newWidth * 3 / 2) + spacer / 2;
                                        bFiller = true;
                                    }
                                    else
                                    {
                                        widthNow = newWidth * 2 + spacer;
                                    }
                                    numExtraBlocks--;
                                    ++col;
                                }
                            }
                            IntPtr hWnd = new WindowInteropHelper(crtWindow).Handle;
                            Module1.DeferWindowPos(hdwp, (void*)hWnd, 0,
                                xCrt, yRet, widthNow, newHeight,
                                (UInt32)(MW_SWP.MW_NOZORDER | MW_SWP.MW_NOACTIVATE));
                            crtWindow.Left = xCrt * WindowMgr.DPI_X_Unscale;
                            crtWindow.Top = yRet * WindowMgr.DPI_Y_Unscale;
                            crtWindow.Width = widthNow * WindowMgr.DPI_X_Unscale;
                            crtWindow.Height = newHeight * WindowMgr.DPI_Y_Unscale;
                            xCrt += (spacer + widthNow);
                            crtIndex++;
                        }
                        yRet += (spacer + newHeight);
                    }
                }
            }
            finally
            {
                // Ends the batch so the queued moves take effect.
                Module1.EndDeferWindowPos(hdwp);
            }
        }

        public WindowPositioner(
            Rect workArea,   // work area of monitor (m_WorkArea)
            Boolean bIsPrimary)     // TRUE if primary monitor
        {
            // Only records the work area and the cascade step; the block arrays are allocated here
            // but zeroed on the first Current or moveNext.
            m_WorkArea = workArea;
            m_bIsPrimary = bIsPrimary;
            m_CurrentCascadeGroup = 0;
            int cxyFrame = Module1.GetSystemMetrics(SM_CYEDGE) + Module1.GetSystemMetrics(SM_CYSIZEFRAME);
            Double cxFrame = Module1.GetSystemMetrics(SM_CYCAPTION) + cxyFrame;
            Size bm = new Size(cxFrame, cxFrame);
            m_NextPosOffset = bm;
            m_CurrBlockIndex = new int[WINDOWBLOCKS];
            m_CurrBlockGroup = new int[WINDOWBLOCKS];
            m_bInitialized = false;
        }

        public Rect WorkArea
        {
            get { return m_WorkArea; }
        }

        public Boolean IsPrimary
        {
            get { return m_bIsPrimary; }
        }

        /// <summary>
        /// Initializes on first read, so before any moveNext it gives the first spot; reading it
        /// never advances.
        /// </summary>
        public Point Current
        {
            get
            {
                initialize();
                return m_CurrentPos;
            }
        }

        /// <summary>
        /// The first call after construction or reset only initializes, leaving Current at the
        /// first spot; later calls advance.
        /// </summary>
        public void moveNext()
        {
            if (!m_bInitialized)
            { initialize(); }
            else
            {
                // The next index picks the block by parity and that block's step count grows by
                // one. E.g. for an area at 0,0 of 1000×800 with step 30, the first advance is
                // block 1 step 1 at x = 30+30+300 = 360, y = 30+30−15 = 45; the next is block 0
                // step 1 at 60,60.
                Int32 crtPosIndex = m_PosIndex + 1;
                Int32 crtBlockIndex = crtPosIndex % WINDOWBLOCKS;
                m_CurrBlockIndex[crtBlockIndex] += 1;
                Double dblockrow = crtBlockIndex;
                Double blockShiftX = m_WorkArea.Width * BLOCK_OFFSET_FRACTION_X * dblockrow;
                Double blockShiftY = BLOCK_OFFSET_Y * crtBlockIndex;
                Double crtIndexShiftX = m_NextPosOffset.Width * m_CurrBlockIndex[crtBlockIndex];
                Double xCrt = m_WorkArea.X + FIRST_CASCADE_OFFSET_X + crtIndexShiftX;
                m_CurrentPos.X = (m_CurrBlockGroup[crtBlockIndex] * CASCADE_GROUP_OFFSET_X) + xCrt + blockShiftX;
                Double crtIndexShiftY = m_NextPosOffset.Height * m_CurrBlockIndex[crtBlockIndex];
                m_CurrentPos.Y = m_WorkArea.Y + FIRST_CASCADE_OFFSET_Y + crtIndexShiftY + blockShiftY;
                Double secondaryBlockShift = BLOCK_OFFSET_FRACTION_X * dblockrow;
                Double maxXFrac = CASCADE_FRACTION_X + secondaryBlockShift;
                Double maxWidthBlock = m_WorkArea.Width * maxXFrac;
                Double maxX = m_WorkArea.X + maxWidthBlock;
                Double maxHeightBlock = m_WorkArea.Height * CASCADE_FRACTION_Y;
                Double maxY = m_WorkArea.Y + maxHeightBlock;
                // Past a limit the block moves to its other group and restarts at step 0; e.g.
                // block 0 with step 30 reaches y = 270 > 240 at step 8 and, from group 0, restarts
                // at x = 90+30 = 120, y = 30. Groups cycle 0, 1, 0, so a third wrap reuses group
                // 0's spots.
                if (m_CurrentPos.X > maxX || m_CurrentPos.Y > maxY)
                {
                    m_CurrBlockGroup[crtBlockIndex] = (m_CurrBlockGroup[crtBlockIndex] + 1) % MAX_CASCADE_GROUPS;
                    m_CurrBlockIndex[crtBlockIndex] = 0;
                    Double crtIndexShiftRX = m_NextPosOffset.Width * m_CurrBlockIndex[crtBlockIndex];
                    Double xCrtR = m_WorkArea.X + FIRST_CASCADE_OFFSET_X + crtIndexShiftRX;
                    m_CurrentPos.X = m_CurrBlockGroup[crtBlockIndex] * CASCADE_GROUP_OFFSET_X + xCrtR + blockShiftX;
                    Double crtIndexShiftRY = m_NextPosOffset.Height * m_CurrBlockIndex[crtBlockIndex];
                    m_CurrentPos.Y = m_WorkArea.Y + FIRST_CASCADE_OFFSET_Y + crtIndexShiftRY + blockShiftY;
                }
                // Advanced only after the position is final.
                m_PosIndex = crtPosIndex;
            }
        }

        /// <summary>
        /// Only clears the flag; counters and position are reset by the next initialize.
        /// </summary>
        public void reset()
        {
            m_bInitialized = false;
        }

        /// <summary>
        /// Fixed spot one cascade step in from the first position, independent of the cascade
        /// state; e.g. with step 30, the work-area left + 60 and top + 60.
        /// </summary>
        public Point DefaultDialogPos
        {
            get
            {
                Point ptDefault = new Point();
                Double xCrt = m_WorkArea.X + FIRST_CASCADE_OFFSET_X;
                ptDefault.X = m_NextPosOffset.Width + xCrt;
                Double yCrt = m_WorkArea.Y + FIRST_CASCADE_OFFSET_Y;
                ptDefault.Y = m_NextPosOffset.Height + yCrt;
                return ptDefault;
            }
        }

        protected void Dispose(Boolean disposing) {
        }
        /// <summary>
        /// Nothing held here needs releasing; Dispose only suppresses finalization.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
