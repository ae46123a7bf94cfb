/*
 * One highlighted calendar day with its date, colours, bold flag and tooltip; a new item starts as
 * white text on DeepSkyBlue.
 */
using System.Drawing;

namespace CalendarGrid
{
    public class CalendarGridItem
    {
        public Color BackColor;
        public bool Bold;
        public System.DateTime Date;
        public Color ForeColor;
        public string ToolTipText = "";

        public CalendarGridItem(System.DateTime dt)
        {
            Date = dt;
            BackColor = Color.DeepSkyBlue;
            ForeColor = Color.White;
        }
    }
}
