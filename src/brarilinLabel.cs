using System;
using System.Drawing;
using System.Windows.Forms;
using GoogleCode.FacebookCSharp;

namespace Valnerel
{
    /// <summary>
    /// A header label. Without a Friend it paints its Text as a Label does; with one it paints the
    /// friend's picture and name, in white for the black chat header.
    /// </summary>
    public class brarilinLabel : Label
    {
        public brarilinLabel()
        {
        }

        public brarilinLabel(FriendInformation friend)
        {
            this.Friend = friend;
        }

        /// <summary>
        /// The friend shown. A new one shows after Refresh().
        /// </summary>
        public FriendInformation Friend { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Friend == null)
            {
                base.OnPaint(e);
                return;
            }
            int side = Math.Min(50, this.ClientSize.Height - 4);
            Rectangle picture = new Rectangle(2, 2, side, side);
            if (this.Friend.Picture != null)
            {
                e.Graphics.DrawImage(this.Friend.Picture, picture);
            }
            using (StringFormat middle = new StringFormat())
            using (Font bold = new Font(this.Font, FontStyle.Bold))
            {
                middle.LineAlignment = StringAlignment.Center;
                Rectangle name = new Rectangle(picture.Right + 6, 0, this.ClientSize.Width - picture.Right - 6, this.ClientSize.Height);
                e.Graphics.DrawString(this.Friend.Name, bold, Brushes.White, name, middle);
            }
        }
    }
}
