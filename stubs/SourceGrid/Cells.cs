// Stand-in for SourceGrid's cells and views (no registry serves SourceGrid): only the members that
// CalendarGrid uses.
using System.Drawing;

namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        MiddleLeft,
        MiddleCenter
    }
}

namespace SourceGrid.Cells
{
    /// <summary>
    /// A grid cell: its value is shown as text in its view's look; it covers RowSpan rows and
    /// ColumnSpan columns from its own position.
    /// </summary>
    public class Cell
    {
        public Cell(object value)
        {
            Value = value;
            RowSpan = 1;
            ColumnSpan = 1;
        }

        public object Value { get; set; }
        public Views.Cell View { get; set; }
        public string ToolTipText { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }

        public override string ToString()
        {
            return Value == null ? "" : Value.ToString();
        }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// How a cell looks; a null Font means the grid's font.
    /// </summary>
    public class Cell
    {
        public Cell()
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
        }

        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; }
    }
}
