// Stands in for the GoogleCode.FacebookCSharp library: one friend of the signed-in account.
using System.Drawing;

namespace GoogleCode.FacebookCSharp
{
    public class FriendInformation
    {
        public string UserID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The friend's picture file as the store names it, or "" where there is none.
        /// </summary>
        public string PictureURL { get; set; }

        /// <summary>
        /// The picture, once the program has fetched it.
        /// </summary>
        public Image Picture { get; set; }

        /// <summary>
        /// The messages from this friend not yet read. Each one received adds one.
        /// </summary>
        public int msgCount { get; set; }
    }
}
