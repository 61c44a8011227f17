using System;
using System.Drawing;
using System.Windows.Forms;
using GoogleCode.FacebookCSharp;

namespace Valnerel
{
    /// <summary>
    /// The friend list: one row a friend, the picture beside the name, the selected row
    /// highlighted. It scrolls when it holds more rows than fit.
    /// </summary>
    public class MyListView : ScrollableControl
    {
        /// <summary>
        /// The picture's side, the size of the form's imageList1.
        /// </summary>
        private const int PictureSize = 50;
        private const int RowHeight = PictureSize + 4;
        private FriendInformation[] items = new FriendInformation[0];
        /// <summary>
        /// The row under the last mouse press, or -1 where it hit no row.
        /// </summary>
        private int pressedRow = -1;

        public MyListView()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.AutoScroll = true;
            this.SelectedIndex = -1;
        }

        public int SelectedIndex { get; set; }

        public FriendInformation[] Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value ?? new FriendInformation[0];
                this.AutoScrollMinSize = new Size(0, this.items.Length * RowHeight);
            }
        }

        /// <summary>
        /// Repaints the whole list now.
        /// </summary>
        public void ppaint()
        {
            this.Refresh();
        }

        /// <summary>
        /// Scrolls the least that brings the row into view.
        /// </summary>
        public void EnsureVisible(int index)
        {
            int top = -this.AutoScrollPosition.Y;
            int rowTop = index * RowHeight;
            if (rowTop < top)
            {
                this.AutoScrollPosition = new Point(0, rowTop);
            }
            else if (rowTop + RowHeight > top + this.ClientSize.Height)
            {
                this.AutoScrollPosition = new Point(0, rowTop + RowHeight - this.ClientSize.Height);
            }
            this.Invalidate();
        }

        /// <summary>
        /// The keyboard's click on the selected row.
        /// </summary>
        public void clicked(KeyEventArgs e)
        {
            base.OnClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int row = (e.Y - this.AutoScrollPosition.Y) / RowHeight;
            this.pressedRow = e.Y >= 0 && row < this.items.Length ? row : -1;
            if (this.pressedRow >= 0)
            {
                this.SelectedIndex = this.pressedRow;
                this.Invalidate();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A click opens a friend's chat only after a press on a row.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (this.pressedRow >= 0)
            {
                base.OnClick(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.BackColor);
            using (Brush text = new SolidBrush(this.ForeColor))
            using (StringFormat middle = new StringFormat())
            {
                middle.LineAlignment = StringAlignment.Center;
                for (int i = 0; i < this.items.Length; i++)
                {
                    Rectangle row = new Rectangle(0, this.AutoScrollPosition.Y + i * RowHeight, this.ClientSize.Width, RowHeight);
                    if (!row.IntersectsWith(e.ClipRectangle))
                    {
                        continue;
                    }
                    bool selected = i == this.SelectedIndex;
                    if (selected)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, row);
                    }
                    Rectangle picture = new Rectangle(2, row.Y + 2, PictureSize, PictureSize);
                    if (this.items[i].Picture != null)
                    {
                        e.Graphics.DrawImage(this.items[i].Picture, picture);
                    }
                    Rectangle name = new Rectangle(picture.Right + 6, row.Y, row.Width - picture.Right - 6, RowHeight);
                    e.Graphics.DrawString(this.items[i].Name, this.Font, selected ? SystemBrushes.HighlightText : text, name, middle);
                }
            }
            base.OnPaint(e);
        }
    }
}
