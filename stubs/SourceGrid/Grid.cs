// Stand-in for SourceGrid's Grid control (no registry serves SourceGrid): only the members that
// CalendarGrid uses. It lays the cells out in rows and columns with their spans, paints them,
// shows their tooltips and scrolls when the grid is larger than the control.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid.Cells;

namespace SourceGrid
{
    public enum CellOptimizeMode
    {
        ForRows
    }

    public enum GridSelectionMode
    {
        Cell
    }

    public class ColumnInfo
    {
        private readonly Grid _grid;
        private int _width = Grid.DefaultColumnWidth;

        internal ColumnInfo(Grid grid)
        {
            _grid = grid;
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; _grid.Relayout(); }
        }
    }

    public class ColumnInfoCollection
    {
        private readonly Grid _grid;
        private readonly List<ColumnInfo> _columns = new List<ColumnInfo>();

        internal ColumnInfoCollection(Grid grid)
        {
            _grid = grid;
        }

        public int Count { get { return _columns.Count; } }

        public ColumnInfo this[int index] { get { return _columns[index]; } }

        /// <summary>
        /// Inserts an empty column; the cells from that column on move one to the right.
        /// </summary>
        public void Insert(int index)
        {
            _columns.Insert(index, new ColumnInfo(_grid));
            foreach (List<Cell> row in _grid.CellRows)
                row.Insert(index, null);
            _grid.Relayout();
        }

        internal void Redim(int count)
        {
            _columns.Clear();
            for (int i = 0; i < count; i++)
                _columns.Add(new ColumnInfo(_grid));
        }
    }

    public class RowInfoCollection
    {
        private readonly Grid _grid;

        internal RowInfoCollection(Grid grid)
        {
            _grid = grid;
        }

        public int Count { get { return _grid.CellRows.Count; } }

        /// <summary>
        /// Inserts count empty rows at index; the rows from there on move down.
        /// </summary>
        public void InsertRange(int index, int count)
        {
            for (int i = 0; i < count; i++)
                _grid.CellRows.Insert(index, new List<Cell>(new Cell[_grid.ColumnsCount]));
            _grid.Relayout();
        }
    }

    public class Grid : Control
    {
        internal const int DefaultColumnWidth = 50;
        /// <summary>
        /// Every row here is a fixed RowHeight of 20 pixels tall, and nothing can change it, unlike
        /// SourceGrid, whose rows each carry their own Height.
        /// </summary>
        private const int RowHeight = 20;

        internal readonly List<List<Cell>> CellRows = new List<List<Cell>>();
        private readonly ToolTip _toolTip = new ToolTip();
        private Cell _cellUnderMouse;
        private int _scrollX, _scrollY;
        private readonly HScrollBar _hScroll = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
        private readonly VScrollBar _vScroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };

        public Grid()
        {
            Columns = new ColumnInfoCollection(this);
            Rows = new RowInfoCollection(this);
            DoubleBuffered = true;
            Controls.Add(_hScroll);
            Controls.Add(_vScroll);
            _hScroll.Scroll += (s, e) => { _scrollX = _hScroll.Value; Invalidate(); };
            _vScroll.Scroll += (s, e) => { _scrollY = _vScroll.Value; Invalidate(); };
        }

        /// <summary>
        /// How far back the indexer looks for a cell whose span covers a position.
        /// </summary>
        public static int MaxSpan { get; set; }

        /// <summary>
        /// In this stub these four settings are only stored; layout, painting and mouse handling
        /// never read them. In SourceGrid the two AutoStretch flags stretch columns and rows to
        /// fill the control, and SelectionMode governs selection, which this stub does not have.
        /// </summary>
        public bool AutoStretchColumnsToFitWidth { get; set; }
        public bool AutoStretchRowsToFitHeight { get; set; }
        public CellOptimizeMode OptimizeMode { get; set; }
        public GridSelectionMode SelectionMode { get; set; }
        public string ToolTipText { get; set; }

        public ColumnInfoCollection Columns { get; private set; }
        public RowInfoCollection Rows { get; private set; }

        public int ColumnsCount { get { return Columns.Count; } }

        /// <summary>
        /// The cell at a position, or the cell whose span covers it (looking back at most MaxSpan
        /// rows and columns).
        /// </summary>
        public Cell this[int row, int column]
        {
            get
            {
                for (int r = row; r >= 0 && r >= row - MaxSpan; r--)
                    for (int c = column; c >= 0 && c >= column - MaxSpan; c--)
                    {
                        Cell cell = CellRows[r][c];
                        if (cell != null && r + cell.RowSpan > row && c + cell.ColumnSpan > column)
                            return cell;
                    }
                return null;
            }
            set { CellRows[row][column] = value; Invalidate(); }
        }

        /// <summary>
        /// Sets the grid to the given size with every cell empty.
        /// </summary>
        public void Redim(int rows, int columns)
        {
            Columns.Redim(columns);
            CellRows.Clear();
            for (int i = 0; i < rows; i++)
                CellRows.Add(new List<Cell>(new Cell[columns]));
            Relayout();
        }

        /// <summary>
        /// The area that the cell stored at a position covers with its spans, in grid coordinates.
        /// </summary>
        public Rectangle GetCellRectangle(int row, int column)
        {
            Cell cell = CellRows[row][column];
            int x = 0, width = 0;
            for (int c = 0; c < column + cell.ColumnSpan && c < ColumnsCount; c++)
            {
                if (c < column) x += Columns[c].Width;
                else width += Columns[c].Width;
            }
            int rows = System.Math.Min(cell.RowSpan, CellRows.Count - row);
            return new Rectangle(x, row * RowHeight, width, rows * RowHeight);
        }

        internal void Relayout()
        {
            int width = 0;
            for (int c = 0; c < ColumnsCount; c++)
                width += Columns[c].Width;
            int height = CellRows.Count * RowHeight;
            SetScrollBar(_hScroll, width, ClientSize.Width - (_vScroll.Visible ? _vScroll.Width : 0), ref _scrollX);
            SetScrollBar(_vScroll, height, ClientSize.Height - (_hScroll.Visible ? _hScroll.Height : 0), ref _scrollY);
            Invalidate();
        }

        private static void SetScrollBar(ScrollBar bar, int total, int visible, ref int offset)
        {
            bar.Visible = total > visible && visible > 0;
            if (!bar.Visible)
            {
                offset = 0;
                return;
            }
            bar.Maximum = total;
            bar.LargeChange = visible;
            bar.SmallChange = RowHeight;
            offset = System.Math.Min(offset, total - visible);
            bar.Value = offset;
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            Relayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            for (int r = 0; r < CellRows.Count; r++)
                for (int c = 0; c < ColumnsCount; c++)
                    if (CellRows[r][c] != null)
                        PaintCell(e.Graphics, CellRows[r][c], GetCellRectangle(r, c));
        }

        private void PaintCell(Graphics graphics, Cell cell, Rectangle rect)
        {
            rect.Offset(-_scrollX, -_scrollY);
            Cells.Views.Cell view = cell.View ?? new Cells.Views.Cell();
            using (var brush = new SolidBrush(view.BackColor))
                graphics.FillRectangle(brush, rect);
            graphics.DrawRectangle(SystemPens.ControlLight, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                (view.TextAlignment == DevAge.Drawing.ContentAlignment.MiddleCenter ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
            TextRenderer.DrawText(graphics, cell.ToString(), view.Font ?? Font, rect, view.ForeColor, flags);
        }

        /// <summary>
        /// The cell that covers a point of the control, or null.
        /// </summary>
        public Cell CellAt(Point point)
        {
            int row = (point.Y + _scrollY) / RowHeight, x = point.X + _scrollX;
            for (int c = 0; c < ColumnsCount && row < CellRows.Count; x -= Columns[c].Width, c++)
                if (x < Columns[c].Width)
                    return this[row, c];
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cell cell = CellAt(e.Location);
            if (cell == _cellUnderMouse)
                return;
            _cellUnderMouse = cell;
            _toolTip.SetToolTip(this, cell != null && !string.IsNullOrEmpty(cell.ToolTipText) ? cell.ToolTipText : ToolTipText);
        }
    }
}
