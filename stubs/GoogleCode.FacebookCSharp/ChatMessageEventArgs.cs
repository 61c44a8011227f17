// Stands in for the GoogleCode.FacebookCSharp library: a message received from a friend.
using System;

namespace GoogleCode.FacebookCSharp
{
    public class ChatMessageEventArgs : EventArgs
    {
        public ChatMessageEventArgs(FriendInformation friend, string text)
        {
            this.Friend = friend;
            this.Text = text;
        }

        public FriendInformation Friend { get; private set; }

        public string Text { get; private set; }
    }
}
