using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Omronhostlink
{
    // What the three design screens share: their layout, the number checks and closing the host's Form.
    static class DesignLayout
    {
        const int Gap = 6;
        const int RowHeight = 28;

        public static Label Caption(string text)
        {
            return new Label { Text = text, AutoSize = true };
        }

        // Places the cells on the screen row by row from top, each column as wide as its widest
        // cell, and gives back the top of the next row.
        public static int Grid(UserControl screen, int top, int columns, params Control[] cells)
        {
            int[] left = new int[columns + 1];
            left[0] = Gap;
            for (int c = 0; c < columns; c++)
            {
                int width = 0;
                for (int i = c; i < cells.Length; i += columns)
                    width = Math.Max(width, cells[i] is Label ? cells[i].PreferredSize.Width : cells[i].Width);
                left[c + 1] = left[c] + width + Gap;
            }
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i].Location = new Point(left[i % columns], top + i / columns * RowHeight + 3);
                screen.Controls.Add(cells[i]);
            }
            screen.Width = Math.Max(screen.Width, left[columns]);
            return top + (cells.Length + columns - 1) / columns * RowHeight;
        }

        // Puts the OK button below the rows, and under it the label that tells why an entry is
        // refused, with room for three lines.
        public static void Finish(UserControl screen, int top, Label error, Button ok)
        {
            ok.Text = "OK";
            ok.Location = new Point(Gap, top + 3);
            error.AutoSize = true;
            error.MaximumSize = new Size(screen.Width - 2 * Gap, 0);
            error.Location = new Point(Gap, top + RowHeight + 3);
            screen.Controls.Add(ok);
            screen.Controls.Add(error);
            screen.Height = error.Top + 3 * RowHeight;
        }

        public static bool IsInt(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }

        // Read converts block starts and counts with Convert.ToInt16.
        public static bool IsShort(string text)
        {
            short value;
            return short.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }

        public static void Close(Control screen)
        {
            Form form = screen.FindForm();
            if (form != null)
            {
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
        }
    }
}
