/*
 * Draws a month calendar in a SourceGrid covering every month from the earliest to the latest
 * added item, and highlights the days that carry an item. AddCalendarItem keeps the items sorted
 * by date. LoadCalendar rebuilds the whole grid from that list, and it runs again on every resize.
 * Each month fills a block of rows: header rows for year, month name and optional week numbers,
 * then seven weekday rows, with one column per week of the month. A new block starts below once a
 * row holds as many months as fit the current width. DateTimeFormatInfo supplies the names, the
 * first day of the week and the week numbers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SourceGrid.Cells;
using System.Globalization;

namespace CalendarGrid
{
    public class CalendarGrid : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Kept in ascending Date order by AddCalendarItem. It stays null until the first item is
        /// added, and while it is null LoadCalendar draws nothing.
        /// </summary>
        private List<CalendarGridItem> _arrItems;
        /// <summary>
        /// Earliest and latest item dates, recomputed by each LoadCalendar; they bound the months
        /// drawn.
        /// </summary>
        private DateTime _dtMax;
        private DateTime _dtMin;
        private readonly SourceGrid.Cells.Views.Cell _viewDayHeader;
        private readonly SourceGrid.Cells.Views.Cell _viewDayNoDay;
        private readonly SourceGrid.Cells.Views.Cell _viewDayNormal;
        /// <summary>
        /// Besides week numbers, this view styles the corner, year and month header cells, and its
        /// bold font is reused for items marked Bold.
        /// </summary>
        private readonly SourceGrid.Cells.Views.Cell _viewWeekNr;
        private DateTimeFormatInfo _dateTimeFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
        
        private System.ComponentModel.IContainer components;
        private SourceGrid.Grid grid;
        /// <summary>
        /// Month blocks per row, recomputed from the grid width on each load; it is -1 before the
        /// first load.
        /// </summary>
        private int _nMonthsPerRow = -1;

        /// <summary>
        /// Sets up the child grid and the shared views; nothing is drawn until items exist and
        /// LoadCalendar runs.
        /// </summary>
        public CalendarGrid()
        {
            InitializeComponent();

            // MaxSpan is static, so this limit applies to every SourceGrid grid in the process;
            // year and month header cells grow one column at a time and can span many week
            // columns.
            SourceGrid.Grid.MaxSpan = 600;

            ShowWeeks = true;

            // The views are built after InitializeComponent because their fonts derive from
            // grid.Font.
            _viewDayHeader = new SourceGrid.Cells.Views.Cell
                                 {
                                     BackColor = SystemColors.Control,
                                     Font = new Font(grid.Font, FontStyle.Regular),
                                     TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft
                                 };
            _viewDayNormal = new SourceGrid.Cells.Views.Cell
                                 {
                                     Font = new Font(grid.Font, FontStyle.Regular),
                                     TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter
                                 };
            _viewDayNoDay = new SourceGrid.Cells.Views.Cell
                                {
                                    BackColor = Color.White
                                };
            _viewWeekNr = new SourceGrid.Cells.Views.Cell
                              {
                                  BackColor = SystemColors.Control,
                                  Font = new Font(grid.Font, FontStyle.Bold),
                                  TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter
                              };

        }

        /// <summary>
        /// When true, each month block gets a third header row holding week numbers; a change shows
        /// only after the next LoadCalendar.
        /// </summary>
        public bool ShowWeeks { get; set; }

        /// <summary>
        /// A new value is used from the next LoadCalendar, for weekday and month names, week layout
        /// and week numbers; a null value makes a load with items throw.
        /// </summary>
        public DateTimeFormatInfo DateTimeFormatInfo
        {
            get { return _dateTimeFormatInfo;}
            set { _dateTimeFormatInfo = value;}
        }
        private void CalendarGrid_Resize(object sender, EventArgs e)
        {
            LoadCalendar();
        }

        /// <summary>
        /// Week 1 is the first week with at least four days in the new year, with weeks starting on
        /// the format's FirstDayOfWeek.
        /// </summary>
        private int GetWeekOfYear(DateTime dateTime)
        {
            return _dateTimeFormatInfo.Calendar.GetWeekOfYear(dateTime,CalendarWeekRule.FirstFourDayWeek,_dateTimeFormatInfo.FirstDayOfWeek);
        }

        /// <summary>
        /// Zero-based position of the date in a week starting on FirstDayOfWeek, from 0 to 6. With
        /// Monday first (1), a Wednesday (3) gives 3-1=2 and a Sunday (0) gives 7-(1-0)=6.
        /// </summary>
        private int GetDayOfWeek(DateTime dateTime)
        {
            int nCurrent = (int)dateTime.DayOfWeek; // 0 == Sunday
            int nFirstDayOfWeek = (int) _dateTimeFormatInfo.FirstDayOfWeek; // 0 == Sunday

            if (nCurrent >= nFirstDayOfWeek)
            {
                return nCurrent - nFirstDayOfWeek;
            }
            else
            {
                return 7 - (nFirstDayOfWeek - nCurrent);
            }

        }

        /// <summary>
        /// Rebuilds from scratch: finds the item date range, widens it to whole months, then walks
        /// day by day, writing one column per week and inserting columns and row blocks as needed.
        /// </summary>
        public void LoadCalendar()
        {
            // A list that is empty but not null passes this check. The min and max then stay at
            // DateTime.MaxValue and MinValue, the start lands after the end, and the grid is only
            // redimensioned, with no month drawn.
            if (_arrItems == null || _arrItems.Count < 0)
            {
                return;
            }

            // A grid 545 wide gives (545-65)/160 = 3 months per row; anything narrower than 225
            // gives 0 and is raised to 1.
            _nMonthsPerRow = (grid.Width - 65) / 160;
            if (_nMonthsPerRow < 1)
            {
                _nMonthsPerRow = 1;
            }


            _dtMin = DateTime.MaxValue;
            _dtMax = DateTime.MinValue;

            foreach (var o in _arrItems)
            {
                if (o.Date < _dtMin)
                {
                    _dtMin = o.Date;
                }
                if (o.Date > _dtMax)
                {
                    _dtMax = o.Date;
                }
            }

            // The start drops the time of day and lands on the 1st of the earliest month. The end
            // steps past the latest month and back one day, so a latest item on the 14th of a
            // 30-day month ends the range on the 30th.
            System.DateTime dtStarting = new DateTime(_dtMin.Year, _dtMin.Month, 1);
            System.DateTime dtEnding = _dtMax;
            while (dtEnding.Month == _dtMax.Month)
            {
                dtEnding = dtEnding.AddDays(1);
            }
            dtEnding = dtEnding.AddDays(-1);


            // Header rows per block, 2 or 3; a block is these plus seven weekday rows.
            int nRowHeightAdditional = 2;
            if (ShowWeeks)
            {
                nRowHeightAdditional ++;
            }
            // Cuts the grid back to one block and one column; the loop below adds the rest.
            grid.Redim(7 + nRowHeightAdditional, 1);

            // Listed Monday first; the labels are placed from FirstDayOfWeek on, as GetDayOfWeek
            // places the days.
            string[] arrDayNames = {
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Monday),
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Tuesday),
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Wednesday),
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Thursday),
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Friday),
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Saturday),
                                       _dateTimeFormatInfo.GetDayName(DayOfWeek.Sunday)
                                   };

            // nMonth and nYear are the month and year whose headers the current column is under.
            // nRow is the block and nCol the week column. nItemPos is the next item to match,
            // which works because the list is sorted.
            DateTime dtCurrent = dtStarting;
            int nMonth = -1;
            int nYear = -1;

            int nItemPos = 0;

            int nMonthCount = 0;
            int nCol = 0;
            int nRow = 0;

            // Each pass fills one column. A week split by a month end takes two columns, each
            // padded with blank cells.
            while (dtCurrent <= dtEnding)
            {
                nCol++;
                // Columns are only added here, 30 wide; later blocks reuse the columns made by
                // earlier ones.
                if (nCol >= grid.ColumnsCount)
                {
                    grid.Columns.Insert(grid.ColumnsCount);
                    grid.Columns[grid.ColumnsCount - 1].Width = 30;
                }

                int nDayOfWeek = 0;

                // A column whose first date is in a new month opens that month. A continuing week
                // instead widens the month and year header cells to its left by one column.
                if (dtCurrent.Month != nMonth)
                {
                    // With 3 months per row, the 4th month sees nMonthCount 3 and opens a block
                    // below. nYear is reset so that block repeats the year header.
                    if (nMonthCount > 0 && (nMonthCount % _nMonthsPerRow) == 0)
                    {
                        // new vertical group of months
                        nRow ++;
                        grid.Rows.InsertRange(nRow * (7 + nRowHeightAdditional), 7 + nRowHeightAdditional);
                        nCol = 1;
                        nYear = -1;
                    }

                    nMonth = dtCurrent.Month;
                    nMonthCount ++;
                    // Column 1 begins each block, so the corner cell and weekday labels go into
                    // column 0 of that block.
                    if (nCol == 1)
                    {
                        // add the days of week headers
                        grid[nRow * (7 + nRowHeightAdditional), 0] = new Cell("")
                                                                                {
                                                                                    View = _viewWeekNr
                                                                                };
                        grid[nRow * (7 + nRowHeightAdditional), 0].RowSpan = nRowHeightAdditional;
                        for (int nColDay = 0; nColDay < arrDayNames.Length; nColDay++)
                        {
                            // The index maps into the Monday-first array: Monday first (1) gives
                            // (1+0+6)%7=0, which is Monday; Sunday first (0) gives 6, which is
                            // Sunday.
                            grid[nRow * (7 + nRowHeightAdditional) + nColDay + nRowHeightAdditional, 0] = new Cell(arrDayNames[((int)_dateTimeFormatInfo.FirstDayOfWeek + nColDay + 6) % 7])
                                                                                                              {
                                                                                                                  View = _viewDayHeader
                                                                                                              };
                        }
                    }

                    // The year header sits in the top header row, the month name below it; for
                    // later months of the same year the existing cell on the left grows instead.
                    if(dtCurrent.Year != nYear)
                    {
                        grid[nRow * (7 + nRowHeightAdditional), nCol] = new Cell(dtCurrent.Year)
                                                                                                              {
                                                                                                                  View = _viewWeekNr
                                                                                                              };
                        nYear = dtCurrent.Year;
                    }
                    else
                    {
                        ((Cell) grid[nRow*(7 + nRowHeightAdditional), nCol - 1])
                            .ColumnSpan++;
                    }
                    grid[nRow * (7 + nRowHeightAdditional) + 1, nCol] = new Cell(dtCurrent.ToString("MMMM", _dateTimeFormatInfo))
                                                                                                          {
                                                                                                              View = _viewWeekNr
                                                                                                          };
                    // Blanks the weekday rows before the month's first day and leaves nDayOfWeek
                    // at that day's position. A month beginning on a Wednesday with Monday first
                    // blanks rows 0 and 1.
                    for (nDayOfWeek = 0; nDayOfWeek < GetDayOfWeek(dtCurrent); nDayOfWeek++)
                    {
                        grid[nRow * (7 + nRowHeightAdditional) + nDayOfWeek + nRowHeightAdditional, nCol] = new Cell("")
                                                                                                                    {
                                                                                                                        View = _viewDayNoDay
                                                                                                                    };
                    }
                } else
                {
                    ((Cell) grid[nRow*(7 + nRowHeightAdditional) + 1, nCol - 1]).ColumnSpan++;
                    ((Cell) grid[nRow*(7 + nRowHeightAdditional), nCol - 1]).ColumnSpan++;
                }

                if (ShowWeeks)
                {
                    // The week number comes from the first date written into this column.
                    grid[nRow * (7 + nRowHeightAdditional) + nRowHeightAdditional - 1, nCol] = new Cell(GetWeekOfYear(dtCurrent))
                                                                                                          {
                                                                                                              View = _viewWeekNr
                                                                                                          };
                }

                // dtCurrent advances only while it is in the column's month. After the month ends,
                // the remaining rows become blanks and the next pass opens the new month on that
                // same date.
                while (nDayOfWeek < 7)
                {
                    if (dtCurrent.Month == nMonth)
                    {
                        // Compared by day, so an item whose Date carries a time of day matches too;
                        // of two items on one date only the first is shown.
                        if ((nItemPos < _arrItems.Count) && (dtCurrent == _arrItems[nItemPos].Date.Date))
                        {
                            CalendarGridItem item = _arrItems[nItemPos];
                            // Each matched item gets its own view because the colours differ per
                            // item; a font is set only for Bold items.
                            SourceGrid.Cells.Views.Cell viewNormal = new SourceGrid.Cells.Views.Cell
                                                  {
                                                      TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter,
                                                      BackColor = item.BackColor,
                                                      ForeColor = item.ForeColor
                                                  };
                            if (item.Bold)
                            {
                                viewNormal.Font = _viewWeekNr.Font;
                            }

                            grid[nRow * (7 + nRowHeightAdditional) + nDayOfWeek + nRowHeightAdditional, nCol] =
                                                                                                                new Cell(
                                                                                                                    dtCurrent.
                                                                                                                        Day)
                                                                                                                    {
                                                                                                                        ToolTipText
                                                                                                                            =
                                                                                                                            item
                                                                                                                            .
                                                                                                                            ToolTipText,
                                                                                                                        View
                                                                                                                            =
                                                                                                                            viewNormal
                                                                                                                    };
                            // Skips all items of this day so that nItemPos rests on the next later
                            // date.
                            while (nItemPos < _arrItems.Count && _arrItems[nItemPos].Date.Date == dtCurrent)
                                nItemPos ++;
                        }
                        else
                        {
                            // vanilla
                            grid[nRow * (7 + nRowHeightAdditional) + nDayOfWeek + nRowHeightAdditional, nCol] =
                                                                                                                new Cell(
                                                                                                                    dtCurrent.
                                                                                                                        Day)
                                                                                                                    {
                                                                                                                        View
                                                                                                                            =
                                                                                                                            _viewDayNormal
                                                                                                                    };
                        }
                        dtCurrent = dtCurrent.AddDays(1);
                    }
                    else
                    {
                        // no day of month
                        grid[nRow*(7 + nRowHeightAdditional) + nDayOfWeek + nRowHeightAdditional, nCol] =
                                                                                                          new Cell("")
                                                                                                              {
                                                                                                                  View =
                                                                                                                      _viewDayNoDay
                                                                                                              };
                    }
                    nDayOfWeek++;
                }

            }
        
        }


        /// <summary>
        /// Inserts before the first item with a strictly later Date, or appends, so items with
        /// equal Date keep the order they were added in. Nothing is redrawn until LoadCalendar runs
        /// or the control resizes.
        /// </summary>
        public void AddCalendarItem(CalendarGridItem item) 
        {
            if (_arrItems == null)
            {
                _arrItems = new List<CalendarGridItem>();
            }
            int nPos = 0;
            for (; nPos < _arrItems.Count; nPos++)
            {
                var w = _arrItems[nPos];
                if (w.Date > item.Date)
                {
                    _arrItems.Insert(nPos, item);
                    return;
                }
            }

            if (nPos == _arrItems.Count)
            {
                _arrItems.Add(item);
            }

        }

        /// <summary>
        /// Nothing is redrawn here. The list stays non-null, so the next load takes the empty path;
        /// before any add this is a no-op.
        /// </summary>
        public void Clear()
        {
            if (_arrItems != null)
                _arrItems.Clear();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid = new SourceGrid.Grid();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AutoStretchColumnsToFitWidth = false;
            this.grid.AutoStretchRowsToFitHeight = false;
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this.grid.SelectionMode = SourceGrid.GridSelectionMode.Cell;
            this.grid.Size = new System.Drawing.Size(150, 150);
            this.grid.TabIndex = 0;
            this.grid.TabStop = true;
            this.grid.ToolTipText = "";
            // 
            // CalendarGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "CalendarGrid";
            this.ResumeLayout(false);
            this.Resize += new EventHandler(CalendarGrid_Resize);
        }

        #endregion
    }
}
