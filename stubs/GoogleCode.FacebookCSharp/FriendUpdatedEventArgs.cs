// Stands in for the GoogleCode.FacebookCSharp library: news of a friend.
using System;

namespace GoogleCode.FacebookCSharp
{
    public class FriendUpdatedEventArgs : EventArgs
    {
        public FriendUpdatedEventArgs(FriendInformation friend)
        {
            this.Friend = friend;
        }

        public FriendInformation Friend { get; private set; }
    }
}
